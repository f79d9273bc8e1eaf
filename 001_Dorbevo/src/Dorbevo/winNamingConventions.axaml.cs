/*
 * Edits three rename tables from Options.Renamer: methods, fields and global variables, each on
 * its own tab. The constructor copies each dictionary into an ObservableCollection of NamePair
 * rows bound to the grid with the same index. Edits therefore touch only these rows. OK writes the
 * rows back into the dictionaries, while Cancel or closing the window leaves them unchanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Dorbevo;

// Edits the names given to converted methods, fields and global variables (Options.Renamer).
partial class winNamingConventions : OptionsWindow
{
    public sealed class NamePair
    {
        public string Name { get; set; } = "";
        public string NewName { get; set; } = "";
    }

    /// <summary>
    /// In _lists, _grids and _names, index 0 is methods, 1 fields and 2 globals. These indexes are
    /// also used as tab indexes.
    /// </summary>
    private readonly ObservableCollection<NamePair>[] _lists = new ObservableCollection<NamePair>[3];
    private readonly DataGrid[] _grids;
    private readonly Dictionary<string, string>[] _names = { Options.Renamer.MethodNames, Options.Renamer.FieldNames, Options.Renamer.GlobalVariableNames };

    /// <summary>
    /// -1 leaves the tab selected by the XAML.
    /// </summary>
    public winNamingConventions() : this( -1 )
    {
    }

    public winNamingConventions( int tabIndex )
    {
        InitializeComponent();
        _grids = new[] { grdMethods, grdFields, grdGlobals };
        for (int i = 0; i < 3; i++)
        {
            _lists[i] = new ObservableCollection<NamePair>();
            foreach (KeyValuePair<string, string> pair in _names[i])
            {
                _lists[i].Add( new NamePair { Name = pair.Key, NewName = pair.Value } );
            }
            _grids[i].ItemsSource = _lists[i];
        }
        // An index outside 0 to 2 leaves the default tab selected.
        if (tabIndex >= 0 && tabIndex < 3)
        {
            tabNames.SelectedIndex = tabIndex;
        }
    }

    /// <summary>
    /// Adds an empty row to the current tab's list, selects it and starts editing it.
    /// </summary>
    void cmdAdd_Click( object sender, RoutedEventArgs e )
    {
        int i = tabNames.SelectedIndex;
        NamePair pair = new NamePair();
        _lists[i].Add( pair );
        _grids[i].SelectedItem = pair;
        _grids[i].BeginEdit();
    }

    void cmdDelete_Click( object sender, RoutedEventArgs e )
    {
        int i = tabNames.SelectedIndex;
        if (_grids[i].SelectedItem is NamePair pair)
        {
            _lists[i].Remove( pair );
        }
    }

    void cmdOK_Click( object sender, RoutedEventArgs e )
    {
        for (int i = 0; i < 3; i++)
        {
            // Commits a pending cell edit, so the last typed value is included.
            _grids[i].CommitEdit();
            _names[i].Clear();
            foreach (NamePair pair in _lists[i])
            {
                // Rows with a blank name or new name after trimming are dropped. Among duplicate
                // names the last row wins: rows 'foo'→'a' and ' foo '→'b' leave foo→b.
                if (pair.Name.Trim().Length > 0 && pair.NewName.Trim().Length > 0)
                {
                    _names[i][pair.Name.Trim()] = pair.NewName.Trim();
                }
            }
        }
        CloseWithOK();
    }

    void cmdCancel_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }

    async void cmdHelp_Click( object sender, RoutedEventArgs e )
    {
        await new winHelp( Title, "Give a C++ method, field or global variable name and the name that the converted Python code uses for it." ).ShowDialog( this );
    }
}
