/*
 * Edits the three comment prefixes, for notes, warnings and tasks, that the converter writes into
 * the converted code. The boxes are filled from Options.GeneralSettings, and on OK each prefix is
 * written back to Options.
 */
using Avalonia.Interactivity;

namespace Dorbevo;

// Edits the prefixes of the NOTE / WARNING / TASK comments written into the converted code.
partial class winMessageActivation : OptionsWindow
{
    public winMessageActivation()
    {
        InitializeComponent();
        txtNotePrefix.Text = Options.GeneralSettings.NoteCommentPrefix;
        txtWarningPrefix.Text = Options.GeneralSettings.WarningCommentPrefix;
        txtTaskPrefix.Text = Options.GeneralSettings.TaskCommentPrefix;
    }

    void cmdOK_Click( object sender, RoutedEventArgs e )
    {
        // A box left empty or holding only spaces keeps the current prefix. Any other text is
        // trimmed before it is stored.
        if (!string.IsNullOrWhiteSpace( txtNotePrefix.Text )) Options.notePrefix = txtNotePrefix.Text.Trim();
        if (!string.IsNullOrWhiteSpace( txtWarningPrefix.Text )) Options.warningPrefix = txtWarningPrefix.Text.Trim();
        if (!string.IsNullOrWhiteSpace( txtTaskPrefix.Text )) Options.taskPrefix = txtTaskPrefix.Text.Trim();
        CloseWithOK();
    }

    void cmdCancel_Click( object sender, RoutedEventArgs e )
    {
        // Closes without writing to Options, so all three prefixes keep their earlier values.
        Close();
    }

    async void cmdHelp_Click( object sender, RoutedEventArgs e )
    {
        await new winHelp( Title, "The converter marks what it could not convert, or what needs your attention, with comments starting with these prefixes. " +
            "The comments viewer of the Folder Converter tab lists the comments found with them." ).ShowDialog( this );
    }
}
