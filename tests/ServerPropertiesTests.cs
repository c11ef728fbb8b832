/*
 * Loads the sample configuration files found beside the tests into constructs and checks what
 * ServerProperties shows. It also checks that ReloadDataStoreProperties discards an unsaved
 * connection string.
 */
using BelveNex.Constructs.v11;
using Xunit;

namespace BelveNex.BPAServer.ConfigEditor.Tests
{
    public class ServerPropertiesTests
    {
        [Fact]
        public void ShowsTheLoadedFileAndReloadsItsDatabase()
        {
            ManagementServerPropertiesConstruct construct = new ManagementServerPropertiesConstruct();
            construct.LoadFromXml("ManagementServer.config.xml");
            ServerProperties properties = new ServerProperties(construct);

            // 2 is the index of SqlServerExpress2005 in DataStoreType. ServerPort falls through to
            // ManagementServerPort because this construct is not an execution one.
            Assert.Equal(new object[] { 2, 8020, 8011, "localhost" },
                         new object[] { properties.DatabaseTypeIndex, properties.ServerPort, properties.InterServerPort, properties.ExecutionServerHost });
            Assert.Equal(new[] { @"localhost\SQLEXPRESS", "BPAManagement", "bpa" },
                         new[] { properties.DataBase.Server, properties.DataBase.Database, properties.DataBase.UserName });

            // Only the editor's copy changes; construct.ConnectionString is left as loaded, so the
            // reload restores the file's server.
            properties.DataBase.NewConnectionString = "Data Source=other";
            properties.ReloadDataStoreProperties();
            Assert.Equal(@"localhost\SQLEXPRESS", properties.DataBase.Server);
            Assert.Equal(construct.ConnectionString, properties.DataBase.NewConnectionString);
        }

        [Fact]
        public void ShowsTheExecutionServersOwnPort()
        {
            ExecutionServerPropertiesConstruct construct = new ExecutionServerPropertiesConstruct();
            construct.LoadFromXml("ExecutionServer.config.xml");
            ServerProperties properties = new ServerProperties(construct);

            // 1 is the index of SqlServer2008. Here ServerPort comes from ExecutionServerPort
            // through the as-cast in ServerProperties.
            Assert.Equal(new object[] { 1, 8010, 8011, "BPAExecution" },
                         new object[] { properties.DatabaseTypeIndex, properties.ServerPort, properties.InterServerPort, properties.DataBase.Database });
        }
    }
}
