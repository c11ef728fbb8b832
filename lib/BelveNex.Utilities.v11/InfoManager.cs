using System;
using System.IO;

namespace BelveNex.Utilities.v11
{
    /// <summary>
    /// Where the servers keep their files.
    /// </summary>
    public static class InfoManager
    {
        /// <summary>
        /// The folder of the servers' database and configuration files, with no trailing separator.
        /// </summary>
        public static string ServerDatabaseFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                    "BelveNex", "BPA Server", "Database");
            }
        }
    }
}
