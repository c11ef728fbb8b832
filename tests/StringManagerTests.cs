/*
 * Parses each formed connection string back with DbConnectionStringBuilder and checks that every
 * value comes back unchanged.
 */
using System.Data.Common;

using BelveNex.Utilities.v11;
using Xunit;

namespace BelveNex.BPAServer.ConfigEditor.Tests
{
    public class StringManagerTests
    {
        [Theory]
        [InlineData(ServerDatabaseType.SQLServer, "BPA")]
        [InlineData(ServerDatabaseType.SQLServerExpress, "BPA")]
        [InlineData(ServerDatabaseType.IBMDB2, null)]
        public void FormedStringReadsBackAsPassed(ServerDatabaseType type, string expectedDatabase)
        {
            // The password holds a semicolon, an equals sign and both kinds of quote, so it reads
            // back intact only if the builder quoted it.
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder
            {
                ConnectionString = StringManager.GetFormedConnectionString((int)type, @"host\SQLEXPRESS", "BPA", "admin", "p;w='d\"")
            };

            object database;
            // TryGetValue leaves database null when the key is absent, which is what happens for
            // DB2.
            builder.TryGetValue("Initial Catalog", out database);
            Assert.Equal(new object[] { @"host\SQLEXPRESS", expectedDatabase, "admin", "p;w='d\"" },
                         new object[] { builder["Data Source"], database, builder["User ID"], builder["Password"] });
            // Only DB2 strings carry a Provider key.
            Assert.Equal(type == ServerDatabaseType.IBMDB2, builder.ContainsKey("Provider"));
        }
    }
}
