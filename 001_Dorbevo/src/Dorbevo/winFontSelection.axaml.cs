/*
 * Offers the system font family names, sorted and without duplicates, with the given font and size
 * preselected. OK exposes the chosen name and size and sets DialogOutcome to OK. Otherwise the
 * outcome stays Cancel and the Selected properties keep their defaults.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;

namespace Dorbevo;

// Chooses the font family and size of a code box (kept by SourceFontChange).
partial class winFontSelection : Window, IDialogOutcome
{
    public DialogOutcome DialogOutcome { get; private set; } = DialogOutcome.Cancel;
    public string SelectedFontName { get; private set; }
    public float SelectedFontSize { get; private set; }

    public winFontSelection()
    {
        InitializeComponent();
    }

    public winFontSelection( string title, string fontName, float fontSize ) : this()
    {
        Title = title;
        List<string> names = FontManager.Current.SystemFonts.Select( f => f.Name ).Distinct().OrderBy( n => n ).ToList();
        // A font that is not installed here is still offered, at the top, so the current setting
        // can be kept.
        if (!names.Contains( fontName ))
        {
            names.Insert( 0, fontName );
        }
        cboFontName.ItemsSource = names;
        cboFontName.SelectedItem = fontName;
        numFontSize.Value = (decimal)fontSize;
    }

    void cmdOK_Click( object sender, RoutedEventArgs e )
    {
        // SelectedItem as string gives null when no item is selected.
        SelectedFontName = cboFontName.SelectedItem as string;
        // An empty size box gives 14.
        SelectedFontSize = (float)(numFontSize.Value ?? 14);
        DialogOutcome = DialogOutcome.OK;
        Close();
    }

    void cmdCancel_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }
}
