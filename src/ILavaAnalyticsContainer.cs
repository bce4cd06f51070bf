namespace Fennelia.Analytics
{
    /// <summary>
    /// Base representation for events and attributes containers.
    /// </summary>
    public interface ILavaAnalyticsContainer
    {
        /// <summary>
        /// Unique Identifier for the container.
        /// </summary>
        string key { get; }
    }
}
