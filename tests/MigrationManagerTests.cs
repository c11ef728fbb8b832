/*
 * Checks that TestDataStoreConnection reports a failed SQL Server connection as false rather than
 * throwing.
 */
using BelveNex.BPAServer.Migration.v11;
using BelveNex.Constructs.v11;
using Xunit;

namespace BelveNex.BPAServer.ConfigEditor.Tests
{
    public class MigrationManagerTests
    {
        /// <summary>
        /// The first case targets port 1 with a three-second timeout, so Open fails quickly. The
        /// second is malformed and fails inside the try block.
        /// </summary>
        [Theory]
        [InlineData("Data Source=127.0.0.1,1;Initial Catalog=BPA;User ID=sa;Password=x;Connect Timeout=3")]
        [InlineData("Data Source=127.0.0.1;Initial Catalog")]
        public void AFailedConnectionReturnsFalse(string connectionString)
        {
            // Passing false keeps message boxes from blocking the test.
            Assert.False(MigrationManager.TestDataStoreConnection(DataStoreType.SqlServer2008, connectionString, false));
        }
    }
}
