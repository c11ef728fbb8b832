using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;

using BelveNex.Constructs.v11;

namespace BelveNex.BPAServer.Migration.v11
{
    /// <summary>
    /// Works with the servers' data stores.
    /// </summary>
    public static class MigrationManager
    {
        /// <summary>
        /// Opens a connection to the data store and closes it again.
        /// </summary>
        /// <param name="showMessage">Whether to tell the user whether the connection succeeded</param>
        /// <returns>Whether the connection opened</returns>
        public static bool TestDataStoreConnection(DataStoreType dataStore, string connectionString, bool showMessage)
        {
            try
            {
                // The local database (the Data Link dialog's string) and DB2 (the IBMDADB2 string) go through OLE DB.
                using (DbConnection connection = dataStore == DataStoreType.MsAccess || dataStore == DataStoreType.Db2
                                                     ? (DbConnection)new OleDbConnection(connectionString)
                                                     : new SqlConnection(connectionString))
                {
                    connection.Open();
                }
            }
            catch (Exception ex)
            {
                if (showMessage)
                    MessageBox.Show("The connection failed." + Environment.NewLine + ex.Message, "Test connection",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (showMessage)
                MessageBox.Show("The connection succeeded.", "Test connection", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }
    }
}
