using System.Windows.Controls;

namespace picker
{
    /// <summary>
    /// Placeholder child that gives a not yet loaded tree item its expander; the first expand
    /// replaces it with the real subfolders.
    /// </summary>
    public class DummyTreeViewItem : TreeViewItem
    {
    }
}
