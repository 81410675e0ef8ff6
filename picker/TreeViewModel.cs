using System.Collections.Generic;

namespace picker
{
    /// <summary>
    /// A tree node as the window's HierarchicalDataTemplate shows it: its Name, with ChildNodes
    /// below it.
    /// </summary>
    public class TreeViewModel
    {
        public string Name { get; set; }
        public IList<TreeViewModel> ChildNodes { get; set; }
    }
}
