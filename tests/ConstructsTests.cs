/*
 * Round-trips both configuration constructs through XmlSerializer in a temporary file, and checks
 * that loading a malformed file throws. xUnit creates a new instance for each test, so each test
 * gets its own file from GetTempFileName, and Dispose deletes it.
 */
using System;
using System.IO;

using BelveNex.Constructs.v11;
using Xunit;

namespace BelveNex.BPAServer.ConfigEditor.Tests
{
    public class ConstructsTests : IDisposable
    {
        private readonly string path = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(path);
        }

        [Fact]
        public void SavedConstructsLoadWithEveryValue()
        {
            // Every value differs from the others, so a value loaded into the wrong property fails
            // the comparison.
            new ExecutionServerPropertiesConstruct
            {
                DataStore = DataStoreType.Db2, ConnectionString = "Provider=IBMDADB2;Data Source=BPA", ExecutionServerPort = 8010, InterServerPort = 8011
            }.SaveToXml(path);
            ExecutionServerPropertiesConstruct execution = new ExecutionServerPropertiesConstruct();
            // LoadFromXml copies each public property from the deserialized object by reflection,
            // so this fresh instance ends up holding the saved values.
            execution.LoadFromXml(path);
            Assert.Equal(new object[] { DataStoreType.Db2, "Provider=IBMDADB2;Data Source=BPA", 8010, 8011 },
                         new object[] { execution.DataStore, execution.ConnectionString, execution.ExecutionServerPort, execution.InterServerPort });

            // SaveToXml uses File.Create, which truncates the same path, so this file replaces the
            // execution server's content.
            new ManagementServerPropertiesConstruct
            {
                DataStore = DataStoreType.SqlServerExpress2005, ConnectionString = "Data Source=db", ManagementServerPort = 8020, InterServerPort = 8021, ExecutionServerHost = "exec"
            }.SaveToXml(path);
            ManagementServerPropertiesConstruct management = new ManagementServerPropertiesConstruct();
            management.LoadFromXml(path);
            Assert.Equal(new object[] { DataStoreType.SqlServerExpress2005, "Data Source=db", 8020, 8021, "exec" },
                         new object[] { management.DataStore, management.ConnectionString, management.ManagementServerPort, management.InterServerPort, management.ExecutionServerHost });
        }

        [Fact]
        public void LoadingAMalformedFileThrows()
        {
            // The XML stops inside an open element. XmlSerializer reports this as an
            // InvalidOperationException wrapping the parse error, and ThrowsAny accepts that type
            // or any type derived from it.
            File.WriteAllText(path, "<ExecutionServerPropertiesConstruct><ExecutionServerPort>");
            Assert.ThrowsAny<InvalidOperationException>(() => new ExecutionServerPropertiesConstruct().LoadFromXml(path));
        }
    }
}
