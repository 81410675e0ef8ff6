namespace picker
{
    /// <summary>
    /// The kind of icon a file row shows; OTHERS is a normal file.
    /// </summary>
    public enum IconType
    {
        OTHERS
    }
}
