using System.Collections.Generic;
using System.IO;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;

namespace Dorbevo;

// Shows an original file beside the converted file of the same name; the two panes scroll independently.
partial class winCompareNonSynced : Window
{
    private readonly List<string> _originalFiles = new List<string>();
    private readonly List<string> _convertedFiles = new List<string>();

    public winCompareNonSynced()
    {
        InitializeComponent();
    }

    public winCompareNonSynced( List<string> originalFiles, List<string> convertedFiles ) : this()
    {
        _originalFiles = originalFiles;
        _convertedFiles = convertedFiles;
        List<string> names = new List<string>();
        foreach (string file in originalFiles)
        {
            names.Add( Path.GetFileName( file ) );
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
        if (_originalFiles.Count > 0)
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
        if (index < 0)
        {
            return;
        }

        string original = _originalFiles[index];
        Copyright_LorriVik_g2693._g2702( original, out string text );
        lblOriginal.Content = original;
        txtOriginal.Text = text;

        string converted = _convertedFiles.Find( f => string.Equals( Path.GetFileNameWithoutExtension( f ), Path.GetFileNameWithoutExtension( original ), System.StringComparison.OrdinalIgnoreCase ) );
        if (converted != null)
        {
            Copyright_LorriVik_g2693._g2702( converted, out text );
            lblConverted.Content = converted;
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
