namespace TeltaLor.Data
{
    /// <summary>
    /// A data store kept in the secure blob cache.
    /// </summary>
    public interface ISecureDataStore : IDataStore
    {
    }
}
