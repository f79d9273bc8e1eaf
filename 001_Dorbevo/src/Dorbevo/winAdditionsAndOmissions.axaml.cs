/*
 * Dialog for two option strings: the preprocessor symbols the conversion treats as defined, and
 * the symbols whose #if blocks are copied unconverted. It loads both from Options.GeneralSettings
 * when it opens and writes them back to Options only on OK.
 */
using Avalonia.Interactivity;

namespace Dorbevo;

// Edits the preprocessor symbols that add or omit conditional code.
partial class winAdditionsAndOmissions : OptionsWindow
{
    public winAdditionsAndOmissions()
    {
        InitializeComponent();
        txtPreprocessorSymbols.Text = Options.GeneralSettings.PreprocessorSymbols;
        txtCopyWithoutConversionSymbols.Text = Options.GeneralSettings.CopyWithoutConversionSymbols;
    }

    void cmdOK_Click( object sender, RoutedEventArgs e )
    {
        // A null box text becomes "" and surrounding spaces are trimmed, so a box holding only
        // spaces stores an empty string.
        Options.preprocessorSymbols = (txtPreprocessorSymbols.Text ?? "").Trim();
        Options.copyWithoutConversionSymbols = (txtCopyWithoutConversionSymbols.Text ?? "").Trim();
        CloseWithOK();
    }

    void cmdCancel_Click( object sender, RoutedEventArgs e )
    {
        // Closes without writing anything to Options, so both values keep what they held before
        // the dialog opened.
        Close();
    }

    async void cmdHelp_Click( object sender, RoutedEventArgs e )
    {
        await new winHelp( Title, "• Preprocessor symbols defined for the conversion: code in #if/#ifdef blocks is kept or omitted as if these symbols were defined." +
            "\n\n• Preprocessor symbols whose code is copied without conversion: the code of #if blocks testing these symbols is copied into the output as it is." ).ShowDialog( this );
    }
}
