/*
 * Builds a tree of nodes that mirrors a folder on disk, with a selection state for each entry. The
 * constructor makes a root node, and GetSubfoldersAndFiles recurses depth-first, listing
 * subfolders before files. An entry listed in excludedPaths starts unselected, and everything
 * beneath an excluded folder is created disabled.
 */
namespace AvaloniaMVVM.ViewModels
{
    public class FileAndFolderViewModel : ViewModelBase
    {
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.All, typeof(Node))]
        public FileAndFolderViewModel(string rootPath, System.Collections.Generic.List<string> excludedPaths)
        {
            Node node = new Node(rootPath, excludedPaths, true);
            node._subfoldersAndFiles = GetSubfoldersAndFiles(rootPath, excludedPaths);
            // The root is shown disabled even though it was built as enabled, so its _selected
            // still reflects only whether rootPath itself is excluded.
            node._enabled = false;
            _items = new System.Collections.ObjectModel.ObservableCollection<Node>();
            _items.Add(node);
        }

        private System.Collections.ObjectModel.ObservableCollection<Node> GetSubfoldersAndFiles(string folder, System.Collections.Generic.List<string> excludedPaths)
        {
            System.Collections.ObjectModel.ObservableCollection<Node> newNodes = new System.Collections.ObjectModel.ObservableCollection<Node>();
            // flag turns false if folder or any ancestor is in excludedPaths, walking up with
            // GetDirectoryName until it yields null or empty. Matching uses exact string equality,
            // so with C:\a excluded, C:\a\b gives false.
            bool flag = true;
            for (string p = folder; !string.IsNullOrEmpty(p); p = global::System.IO.Path.GetDirectoryName(p))
                if (excludedPaths.Contains(p)) flag = false;
            foreach (string text in global::System.IO.Directory.GetDirectories(folder, "*", global::System.IO.SearchOption.TopDirectoryOnly))
            {
                Node node = new Node(text, excludedPaths, flag);
                node._subfoldersAndFiles = GetSubfoldersAndFiles(text, excludedPaths);
                newNodes.Add(node);
            }
            foreach (string text2 in global::System.IO.Directory.GetFiles(folder))
            {
                newNodes.Add(new Node(text2, excludedPaths, flag));
            }
            return newNodes;
        }

        public System.Collections.ObjectModel.ObservableCollection<Node> _items { get; }
    }

    public class Node
    {
        public Node(string fullPath, System.Collections.Generic.List<string> excludedPaths, bool enabled)
        {
            _fullPath = fullPath;
            _nodeText = global::System.IO.Path.GetFileName(fullPath);
            _selected = enabled && !excludedPaths.Contains(fullPath);
            _enabled = enabled;
        }

        public System.Collections.ObjectModel.ObservableCollection<Node> _subfoldersAndFiles { get; set; }
        public string _nodeText { get; }
        public string _fullPath { get; }
        public bool _selected { get; set; }
        public bool _enabled { get; set; }
    }
}
