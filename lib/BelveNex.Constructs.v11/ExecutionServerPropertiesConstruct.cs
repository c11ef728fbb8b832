namespace BelveNex.Constructs.v11
{
    /// <summary>
    /// The settings of ExecutionServer.config.xml.
    /// </summary>
    public class ExecutionServerPropertiesConstruct : ServerPropertiesConstruct
    {
        public int ExecutionServerPort { get; set; }
    }
}
