namespace BelveNex.Constructs.v11
{
    /// <summary>
    /// The settings of ManagementServer.config.xml.
    /// </summary>
    public class ManagementServerPropertiesConstruct : ServerPropertiesConstruct
    {
        public int ManagementServerPort { get; set; }
        public string ExecutionServerHost { get; set; }
    }
}
