namespace ZendeLor
{
    /// <summary>
    /// A download held in memory. The players only expose it; no member is used yet.
    /// </summary>
    public class TDDownloadMemory
    {
    }
}
