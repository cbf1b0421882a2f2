namespace Z_SYNC
{
    /// <summary>
    /// The editor's tabs; the applied one is saved with the channels.
    /// </summary>
    public enum LedModeType
    {
        Pattern,
        Custom,
        Chroma
    }
}
