namespace BelveNex.Constructs.v11
{
    /// <summary>
    /// The database a server keeps its data in, in the order of the editor's database type combo boxes.
    /// </summary>
    public enum DataStoreType
    {
        MsAccess,
        SqlServer2008,
        SqlServerExpress2005,
        Db2
    }
}
