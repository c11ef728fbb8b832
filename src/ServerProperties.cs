using BelveNex.Constructs.v11;

namespace BelveNex.BPAServer.ConfigEditor
{
    /// <summary>
    /// What a server's section shows of its configuration file.
    /// </summary>
    public class ServerProperties
    {
        private readonly ServerPropertiesConstruct construct;

        public ServerProperties(ServerPropertiesConstruct construct)
        {
            this.construct = construct;
            ReloadDataStoreProperties();
        }

        /// <summary>
        /// The database type as the index of the database type combo box.
        /// </summary>
        public int DatabaseTypeIndex { get { return (int)construct.DataStore; } }

        /// <summary>
        /// The execution or management server's own port.
        /// </summary>
        public int ServerPort
        {
            get
            {
                return (construct as ExecutionServerPropertiesConstruct)?.ExecutionServerPort
                       ?? ((ManagementServerPropertiesConstruct)construct).ManagementServerPort;
            }
        }

        public int InterServerPort { get { return construct.InterServerPort; } }

        /// <summary>
        /// The execution server's host, for the management server only.
        /// </summary>
        public string ExecutionServerHost
        {
            get { return (construct as ManagementServerPropertiesConstruct)?.ExecutionServerHost; }
        }

        public DataStoreProperties DataBase { get; private set; }

        /// <summary>
        /// Sets DataBase afresh from the configuration file's connection string, dropping what was not saved.
        /// </summary>
        public void ReloadDataStoreProperties()
        {
            DataBase = new DataStoreProperties(construct.ConnectionString);
        }
    }
}
