using System.Data.Common;

namespace BelveNex.Utilities.v11
{
    /// <summary>
    /// The databases that a connection string can be formed for.
    /// </summary>
    public enum ServerDatabaseType
    {
        SQLServer,
        SQLServerExpress,
        IBMDB2
    }

    /// <summary>
    /// Forms connection strings.
    /// </summary>
    public static class StringManager
    {
        /// <summary>
        /// Forms the connection string of a database: the SqlClient form for SQL Server and SQL Server Express,
        /// the OLE DB form for IBM DB2, whose server is the catalogued database alias and which takes no database.
        /// </summary>
        /// <param name="type">A ServerDatabaseType</param>
        public static string GetFormedConnectionString(int type, string server, string database, string userName, string password)
        {
            bool isDb2 = (ServerDatabaseType)type == ServerDatabaseType.IBMDB2;
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            if (isDb2)
                builder["Provider"] = "IBMDADB2";
            builder["Data Source"] = server;
            if (!isDb2)
                builder["Initial Catalog"] = database;
            builder["User ID"] = userName;
            builder["Password"] = password;
            return builder.ConnectionString;
        }
    }
}
