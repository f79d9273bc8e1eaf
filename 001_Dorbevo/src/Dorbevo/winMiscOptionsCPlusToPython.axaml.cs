/*
 * Loads the shared Options settings into the dialog's checkboxes and text box when the window
 * opens, and writes them back only when OK is clicked. Cancel closes without touching Options, so
 * DialogOutcome keeps its default of Cancel, while OK sets it to OK before closing so the caller
 * can tell how the dialog ended. The Python type-hint checkbox controls whether the nested
 * Optional-limit checkbox is enabled, both when loading and when the user toggles it. Help opens a
 * modal window explaining each option.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Dorbevo;

// This class has methods for responding to the button clicks of the Miscellaneous Options dialog box displayed from the main window.
partial class winMiscOptions : Window, IDialogOutcome
{
    /// <summary>
    /// Defaults to Cancel so any close other than OK, including Cancel or the window frame, reports
    /// Cancel; only cmdOK_Click changes it.
    /// </summary>
    public DialogOutcome DialogOutcome { get; private set; } = DialogOutcome.Cancel;

    public winMiscOptions()
    {
        InitializeComponent();

        // In the designer the constructor stops here, so the previewer shows the XAML defaults and
        // Options is never read.
        if (Avalonia.Controls.Design.IsDesignMode == true)
            return;

        // The title is also passed to the help window as its heading.
        Title = "Miscellaneous Options";

        chkIncludeTypeHints.IsChecked = Options.Python.IncludeTypeHints;
        // When type hints are off, the nested checkbox is disabled and keeps its XAML state
        // instead of the stored value; the stored value survives because cmdOK_Click writes it
        // only when hints are on.
        if (Options.Python.IncludeTypeHints == true)
            chkLimitOptionalTypeHintsToOuterLevel.IsChecked = Options.Python.LimitOptionalTypeHintsToOuterLevel;
        else
            chkLimitOptionalTypeHintsToOuterLevel.IsEnabled = false;

        // Each control loaded here has a matching write in cmdOK_Click, so a new option needs a
        // line in both places.
        chkCopyNonCodeFiles.IsChecked = Options.General.CopyNonCodeFiles;

        chkExpandMacrosInline.IsChecked = Options.CPlusPlus.ExpandMacrosInline;
        chkIncludeCommentedDefineMacro.IsChecked = Options.CPlusPlus.IncludeCommentedDefineMacro;

        chkDetectCopyAssignmentOrConstruction.IsChecked = Options.CPlusPlus.DetectCopyAssignmentOrConstruction;

        chkTrueFalseMacrosToBoolLiterals.IsChecked = Options.CPlusPlus.TrueFalseMacrosToBoolLiterals;
        chkConvertBOOLTypedefToBool.IsChecked = Options.CPlusPlus.ConvertBOOLTypedefToBool;
        chkConvertCharacterPointersToStrings.IsChecked = Options.CPlusPlus.ConvertCharacterPointersToStrings;
        chkConvertCharacterArraysToStrings.IsChecked = Options.CPlusPlus.ConvertCharacterArraysToStrings;
        chkAssumeUsingNamespaceStdForSnippets.IsChecked = Options.CPlusPlus.AssumeUsingNamespaceStdForSnippets;

        chkMatchCase.IsChecked = Options.Python.SwitchToMatchCase;

        chkKeepConsoleOpenForCommandLineConversions.IsChecked = Options.General.KeepConsoleOpenForCommandLineConversions;

        txtFileExtensions.Text = Options.CPlusPlus.FileExtensions;
    }

    void cmdCancel_Click(object sender, RoutedEventArgs e)
    {
        // Nothing is written back, so edits made in the dialog are discarded.
        Close();
    }

    void cmdOK_Click(object sender, RoutedEventArgs e)
    {
        // Each write reads the checkbox's nullable IsChecked through .Value and copies it straight
        // into the matching Options member.
        Options.Python.IncludeTypeHints = chkIncludeTypeHints.IsChecked.Value;
        // With hints off, the Optional-limit setting is left as it was. For example, if it was
        // saved as false and hints are switched off, it is still false when hints are turned back
        // on in a later session.
        if (chkIncludeTypeHints.IsChecked.Value == true)
            Options.Python.LimitOptionalTypeHintsToOuterLevel = chkLimitOptionalTypeHintsToOuterLevel.IsChecked.Value;

        Options.General.CopyNonCodeFiles = chkCopyNonCodeFiles.IsChecked.Value;

        Options.CPlusPlus.ExpandMacrosInline = chkExpandMacrosInline.IsChecked.Value;
        Options.CPlusPlus.IncludeCommentedDefineMacro = chkIncludeCommentedDefineMacro.IsChecked.Value;

        Options.CPlusPlus.DetectCopyAssignmentOrConstruction = chkDetectCopyAssignmentOrConstruction.IsChecked.Value;

        Options.CPlusPlus.TrueFalseMacrosToBoolLiterals = chkTrueFalseMacrosToBoolLiterals.IsChecked.Value;
        Options.CPlusPlus.ConvertBOOLTypedefToBool = chkConvertBOOLTypedefToBool.IsChecked.Value;
        Options.CPlusPlus.ConvertCharacterPointersToStrings = chkConvertCharacterPointersToStrings.IsChecked.Value;
        Options.CPlusPlus.ConvertCharacterArraysToStrings = chkConvertCharacterArraysToStrings.IsChecked.Value;
        Options.CPlusPlus.AssumeUsingNamespaceStdForSnippets = chkAssumeUsingNamespaceStdForSnippets.IsChecked.Value;

        Options.Python.SwitchToMatchCase = chkMatchCase.IsChecked.Value;

        Options.General.KeepConsoleOpenForCommandLineConversions = chkKeepConsoleOpenForCommandLineConversions.IsChecked.Value;

        // Leading and trailing whitespace is removed before storing; the extension list is
        // otherwise kept exactly as typed.
        Options.CPlusPlus.FileExtensions = txtFileExtensions.Text.Trim();

        // Set before Close so the caller awaiting the dialog sees OK once it returns.
        DialogOutcome = DialogOutcome.OK;

        Close();
    }

    /// <summary>
    /// Awaiting ShowDialog(this) makes the help window modal over this dialog. The help text lists
    /// the options in the same order as the controls.
    /// </summary>
    public async void cmdHelp_Click(object sender, RoutedEventArgs e)
    {
        await new winHelp(Title, "• Include type hints: By default, the converter does not insert type hints, but you can change this. Note that type hints have no runtime effect on Python code. If you select this option, the converter limits the use of the 'Optional' type hint to just the outer level, but you can choose to remove this limitation." +
            "\n\n• Copy non-code files in folder conversions: By default, the converter does not copy non-code files in folder conversions. If you select this option, all non-code files are copied to the target folder." +
            "\n\n• Expand #define function macros inline: Function-style macros are expanded inline by default, but you can choose to bypass this behavior. You would normally bypass this behavior if you plan to rewrite the macros as Python methods." +
            "\n\n• Include commented original #define macros in output: By default the converter leaves the commented original #define macros in the output, unless you turn off this option." +
            "\n\n• Detect copy assignment or construction: By default, C++ to Python Converter attempts detection of copy assignment and construction. Turn this option off if you would prefer not to have the converter do this." +
            "\n\n• Always convert TRUE/FALSE macros to True/False literals: By default, C++ to Python Converter converts the TRUE/FALSE macros to the True/False bool literals. If you always want TRUE/FALSE to convert to their actual C values 1 and 0, then uncheck this option." +
            "\n\n• Convert BOOL typedef to bool: By default, C++ to Python Converter converts the BOOL typedef to bool, but you can choose to convert this typedef to int, which is the equivalent to the original C typedef." +
            "\n\n• Convert char, wchar_t, & char16_t pointers to strings: By default, the converter converts character pointers to strings. We don't convert char32_t since there is no equivalent in Python to 32-bit characters." +
            "\n\n• Convert char, wchar_t, & char16_t arrays to strings: By default, the converter converts character arrays to strings. We don't convert char32_t since there is no equivalent in Python to 32-bit characters." +
            "\n\n• Assume 'using namespace std' for snippet conversions: By default, the converter assumes that the original C++ code has a 'using namespace std' statement for code snippet conversions, unless you uncheck this option." +
            "\n\n• Convert 'switch/case' to Python 3.10 'match/case': If you select this option, switch/case will convert to Python 3.10 match/case." +
            "\n\n• C/C++ file extensions: If you have C/C++ file extensions other than the default extensions, then add them here.").ShowDialog(this);
    }

    /// <summary>
    /// Enabling follows the hint checkbox. Turning hints on always checks the nested box, so
    /// unchecking hints and then checking them again resets the Optional limit to on, even if the
    /// user had cleared it.
    /// </summary>
    void chkIncludeTypeHints_CheckedChanged(object sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        chkLimitOptionalTypeHintsToOuterLevel.IsEnabled = chkIncludeTypeHints.IsChecked.Value;
        if (chkIncludeTypeHints.IsChecked.Value == true)
            chkLimitOptionalTypeHintsToOuterLevel.IsChecked = true;
    }
}
