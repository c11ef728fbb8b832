using System.Data.Common;

namespace BelveNex.BPAServer.ConfigEditor
{
    /// <summary>
    /// The database connection of a section: the accepted connection string and the parts of it that the
    /// configuration panel shows.
    /// </summary>
    public class DataStoreProperties
    {
        private string password;

        public DataStoreProperties(string connectionString)
        {
            NewConnectionString = connectionString;
        }

        /// <summary>
        /// The connection string that OK or Apply saves.
        /// </summary>
        public string NewConnectionString { get; set; }

        public string Server { get { return Read("Data Source"); } }

        public string Database { get { return Read("Initial Catalog"); } }

        public string UserName { get { return Read("User ID"); } }

        /// <summary>
        /// The connection string's password until one is typed.
        /// </summary>
        public string Password
        {
            get { return password ?? Read("Password"); }
            set { password = value; }
        }

        /// <summary>
        /// Reads a key that StringManager writes from NewConnectionString.
        /// </summary>
        private string Read(string key)
        {
            object value;
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = NewConnectionString };
            return builder.TryGetValue(key, out value) ? (string)value : string.Empty;
        }
    }
}
