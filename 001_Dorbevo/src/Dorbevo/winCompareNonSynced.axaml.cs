/*
 * Lets the user pick an original file from a list and see it next to its converted counterpart.
 * The constructor pairs each original with a converted file by base name and fills the list.
 * Opening the window selects the first entry, which raises the selection handler that loads both
 * panes. The fonts are read from the saved compare fonts when the window is built, so a font
 * changed from the main menu takes effect the next time this window opens.
 */
using System.Collections.Generic;
using System.IO;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;

namespace Dorbevo;

// Shows an original file beside the converted file of the same name; the two panes scroll independently.
partial class winCompareNonSynced : Window
{
    // each original file paired with the converted file of the same name ("" when there is none)
    private readonly List<SourceCodeFile> _files = new List<SourceCodeFile>();

    public winCompareNonSynced()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The list entries and _files are filled in the same order, so a list index is also an index
    /// into _files.
    /// </summary>
    public winCompareNonSynced( List<string> originalFiles, List<string> convertedFiles ) : this()
    {
        List<string> names = new List<string>();
        foreach (string file in originalFiles)
        {
            // Finds the first converted file whose name without extension matches, ignoring case.
            // For example, "Shape.cpp" pairs with "shape.py". Both "Shape.h" and "Shape.cpp" would
            // pair with that same file, and Find returns null when no name matches.
            string converted = convertedFiles.Find( f => string.Equals( Path.GetFileNameWithoutExtension( f ), Path.GetFileNameWithoutExtension( file ), System.StringComparison.OrdinalIgnoreCase ) );
            _files.Add( new SourceCodeFile( file, converted ?? "" ) );
            names.Add( _files[_files.Count - 1].InputFileName );
        }
        lstFiles.ItemsSource = names;

        SourceFontChange.GetOriginalCodeFont( out string fontName, out float fontSize );
        txtOriginal.FontFamily = new FontFamily( fontName );
        txtOriginal.FontSize = fontSize;
        SourceFontChange.GetConvertedCodeFont( out fontName, out fontSize );
        txtConverted.FontFamily = new FontFamily( fontName );
        txtConverted.FontSize = fontSize;
    }

    protected override void OnOpened( System.EventArgs e )
    {
        base.OnOpened( e );
        UiAssistant.WindowSetup( this );
        // Setting the index raises lstFiles_SelectionChanged, which fills both panes. With no
        // files, the index stays at -1 and the panes stay empty.
        if (_files.Count > 0)
        {
            lstFiles.SelectedIndex = 0;
        }
    }

    protected override void OnClosing( WindowClosingEventArgs e )
    {
        base.OnClosing( e );
        UiAssistant.WindowClosing( this );
    }

    void lstFiles_SelectionChanged( object sender, SelectionChangedEventArgs e )
    {
        int index = lstFiles.SelectedIndex;
        // The index is -1 when the selection is cleared. Returning here keeps it from being used
        // to index _files.
        if (index < 0)
        {
            return;
        }

        SourceCodeFile file = _files[index];
        lblOriginal.Content = file.FullFilePath;
        txtOriginal.Text = file.CurrentText;

        // An empty OutputPath means no converted file matched. The pane then shows a placeholder
        // label and no text instead of reading a file.
        if (file.OutputPath.Length > 0)
        {
            FileOperations.ReadTextFile( file.OutputPath, out string text );
            lblConverted.Content = file.OutputPath;
            txtConverted.Text = text;
        }
        else
        {
            lblConverted.Content = "Converted code";
            txtConverted.Text = "";
        }
    }

    void cmdClose_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }
}
