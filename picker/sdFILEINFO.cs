namespace picker
{
    /// <summary>
    /// One row of the file list: the file's name, its full path and the kind of icon it shows.
    /// </summary>
    public class sdFILEINFO
    {
        public string Name { get; set; }
        public string FullName { get; set; }
        public IconType IconType { get; set; }

        public sdFILEINFO(string name, string fullName, IconType iconType)
        {
            Name = name;
            FullName = fullName;
            IconType = iconType;
        }
    }
}
