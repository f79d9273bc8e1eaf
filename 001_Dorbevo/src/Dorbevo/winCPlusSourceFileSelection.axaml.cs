/*
 * Shows the source folder as a tree of tickable files through FileAndFolderViewModel. The caller's
 * list serves as both the view model's starting state and the result: Continue rebuilds it in
 * place from the unticked nodes. The caller reads the list and ContinueConversion after the window
 * closes.
 */
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Interactivity;
using AvaloniaMVVM.ViewModels;

namespace Dorbevo;

// Chooses the files of a source folder to convert; the unticked ones become the folder's files to omit.
partial class winCPlusSourceFileSelection : Window
{
    private readonly List<string> _filesToOmit;
    private readonly FileAndFolderViewModel _viewModel;

    public bool ContinueConversion { get; private set; }

    public winCPlusSourceFileSelection()
    {
        InitializeComponent();
    }

    public winCPlusSourceFileSelection( string sourceFolder, List<string> filesToOmit ) : this()
    {
        _filesToOmit = filesToOmit;
        _viewModel = new FileAndFolderViewModel( sourceFolder, filesToOmit );
        treFiles.DataContext = _viewModel;
        Opened += ( sender, e ) =>
        {
            // The tree's item containers exist only once the window is shown, so the first root is
            // expanded in Opened.
            if (treFiles.ContainerFromIndex( 0 ) is TreeViewItem root)
            {
                root.IsExpanded = true;
            }
        };
    }

    /// <summary>
    /// A node counts as selected only if it and every ancestor are ticked. For example, a ticked
    /// file under an unticked folder is omitted, and both the folder and the file are added.
    /// </summary>
    private void CollectOmitted( IEnumerable<Node> nodes, bool parentSelected )
    {
        foreach (Node node in nodes)
        {
            bool selected = parentSelected && node._selected;
            if (!selected)
            {
                _filesToOmit.Add( node._fullPath );
            }
            if (node._subfoldersAndFiles != null)
            {
                CollectOmitted( node._subfoldersAndFiles, selected );
            }
        }
    }

    void cmdContinue_Click( object sender, RoutedEventArgs e )
    {
        // The list is cleared first so that entries from the earlier list do not remain. The roots
        // themselves are never added, only their descendants.
        _filesToOmit.Clear();
        foreach (Node root in _viewModel._items)
        {
            CollectOmitted( root._subfoldersAndFiles, true );
        }
        // ContinueConversion stays false when the window is cancelled or closed.
        ContinueConversion = true;
        Close();
    }

    void cmdCancel_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }
}
