// Stand-in for the ADODB COM library (there is no COM here): a connection that holds its connection string.
namespace ADODB
{
    public interface _Connection
    {
        string ConnectionString { get; set; }
    }

    public class ConnectionClass : _Connection
    {
        public string ConnectionString { get; set; }
    }
}
