/*
 * Sets up the headless Avalonia application and a private settings folder for the run, then checks
 * the settings file, options export and import, and three options dialogs whose OK button must
 * change later conversions. A module initializer points XDG_CONFIG_HOME at a per-process temporary
 * folder before any test runs, and that folder is deleted when the process exits. Options are
 * static and shared with the other classes in the Passes collection, so tests that change them
 * reset to defaults at the start and again in finally.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Dorbevo;
using Xunit;

[assembly: AvaloniaTestApplication( typeof( DesktopTestApp ) )]

// The tests keep the program's settings (settings file, options, history) in a folder of their own, not the user's.
internal static class TestSettingsFolder
{
    /// <summary>
    /// ModuleInitializer runs this before any other code in the test assembly, so the variable is
    /// set before the settings folder is first looked up.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Use()
    {
        // The process id keeps concurrent test runs in separate folders.
        string folder = Path.Combine( Path.GetTempPath(), "dorbevo-tests-" + Environment.ProcessId );
        Environment.SetEnvironmentVariable( "XDG_CONFIG_HOME", folder );
        // Removes the folder and everything written into it once the test process ends.
        AppDomain.CurrentDomain.ProcessExit += ( sender, e ) => { if (Directory.Exists( folder )) Directory.Delete( folder, true ); };
    }
}

public class DesktopTestApp
{
    /// <summary>
    /// The headless platform lets windows be created, shown and clicked without a display.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UseHeadless( new AvaloniaHeadlessPlatformOptions() );
}

[Collection( "Passes" )]
public class DesktopTests
{
    /// <summary>
    /// Raises the Click routed event directly on the button, with no pointer input.
    /// </summary>
    private static void Click( Button button ) => button.RaiseEvent( new RoutedEventArgs( Button.ClickEvent ) );

    [Fact]
    public void SettingWrittenAndReadBackThroughTheSettingsFile()
    {
        // A fresh GUID key cannot meet a value left over from an earlier run.
        string key = "desktop_test_" + System.Guid.NewGuid().ToString( "N" );
        RegistryAccess.SetInt( key, 42 );
        RegistryAccess.SetBool( key + "_flag", true );
        Assert.Equal( 42, RegistryAccess.GetInt( key, 0 ) );
        Assert.True( RegistryAccess.GetBool( key + "_flag", false ) );
        // A key that was never written gives back the default, here 7.
        Assert.Equal( 7, RegistryAccess.GetInt( key + "_missing", 7 ) );
        // Values are stored as key=value lines in settings.txt in the settings folder.
        Assert.Contains( key + "=42", System.IO.File.ReadAllText( System.IO.Path.Combine( FileOperations.SettingsFolder, "settings.txt" ) ) );
    }

    [Fact]
    public void OptionsExportedAndImportedBackAreEqual()
    {
        OptionsStore.ResetToDefaults();
        // Sets one value in each kind of store (options, replacement lists, include folders,
        // names, indentation, include files), so the exported text covers all of them.
        Options.Python.SwitchToMatchCase = true;
        Options.CPlusPlus.FileExtensions = ".cpp;.h;.ipp";
        OptionsStore.StringReplacements.Add( new CustomStringReplacement( "printf", "print", true ) );
        OptionsStore.FunctionReplacements.Add( new CPlusToPythonLogic.FunctionReplacementData( "strlen", "", 1, 1, false, true, "len", "", 0 ) );
        OptionsStore.IncludeFolders.Add( "/usr/include/extra" );
        Options.Renamer.MethodNames["GetCount"] = "get_count";
        OutputFormatting.IndentText = "\t";
        ProjConsoleHandling.IncludeFilesToProcess.Add( "vector" );
        // The exported text is the reference. It must differ after a reset, which shows the values
        // above are part of it, and the import must restore it exactly.
        string exported = OptionsStore.OptionsText;
        string path = System.IO.Path.Combine( System.IO.Path.GetTempPath(), "desktop_test_" + System.Guid.NewGuid().ToString( "N" ) + OptionsFileManager.OptionsFileExtension );
        try
        {
            OptionsFileManager.SaveOptions( path );
            OptionsStore.ResetToDefaults();
            Assert.NotEqual( exported, OptionsStore.OptionsText );

            Assert.True( OptionsFileManager.ImportOptions( path ) );
            Assert.Equal( exported, OptionsStore.OptionsText );
            // Importing from the same name with a .dat extension, which was never written, gives
            // false.
            Assert.False( OptionsFileManager.ImportOptions( System.IO.Path.ChangeExtension( path, ".dat" ) ) );
        }
        finally
        {
            System.IO.File.Delete( path );
            OptionsStore.ResetToDefaults();
        }
    }

    [AvaloniaFact]
    public void MiscellaneousOptionsOkPathChangesTheConversion()
    {
        OptionsStore.ResetToDefaults();
        // A BOOL typedef and an uninitialised BOOL local. With defaults, the local gets no "c =
        // 0".
        string source = "typedef int BOOL;\r\nBOOL same(BOOL b)\r\n{\r\n    BOOL c;\r\n    return b;\r\n}\r\n";
        Assert.DoesNotContain( "c = 0", Converted.Python( source ) );

        winMiscOptions window = (winMiscOptions)UserInterface.GetOptionsWindow( "Miscellaneous Options" );
        window.Show();
        // Unchecking the box takes effect only through the OK path below.
        window.FindControl<CheckBox>( "chkConvertBOOLTypedefToBool" ).IsChecked = false;
        Click( window.FindControl<Button>( "cmdOK" ) );
        try
        {
            Assert.Equal( DialogOutcome.OK, window.DialogOutcome );
            Assert.False( Options.CPlusPlus.ConvertBOOLTypedefToBool );
            Assert.Contains( "c = 0", Converted.Python( source ) ); // the typedef, kept, is replaced in-line
        }
        finally
        {
            OptionsStore.ResetToDefaults();
        }
    }

    [AvaloniaFact]
    public void CustomStringReplacementAddedInItsDialogChangesTheConversion()
    {
        OptionsStore.ResetToDefaults();
        winCustomStringReplacements window = (winCustomStringReplacements)UserInterface.GetOptionsWindow( "Custom String Replacements" );
        window.Show();
        Click( window.FindControl<Button>( "cmdAdd" ) );
        // cmdAdd adds a row and selects it, and the test fills that row through its fields.
        CustomStringReplacement replacement = (CustomStringReplacement)window.FindControl<DataGrid>( "grdReplacements" ).SelectedItem;
        replacement._textToReplace = "total";
        replacement._replacementText = "grand_total";
        replacement._matchWholeWord = true;
        Click( window.FindControl<Button>( "cmdOK" ) );
        try
        {
            // Whole-word matching: "total" becomes grand_total on both lines, but "totals" is left
            // alone.
            string python = Converted.Python( "int total = 0;\r\nint totals = total + 1;\r\n" );
            Assert.Contains( "grand_total = 0", python );
            Assert.Contains( "totals = grand_total + 1", python );
        }
        finally
        {
            OptionsStore.ResetToDefaults();
        }
    }

    [AvaloniaFact]
    public void NameGivenInNamingConventionsChangesTheConversion()
    {
        OptionsStore.ResetToDefaults();
        winNamingConventions window = (winNamingConventions)UserInterface.GetOptionsWindow( "Naming Conventions" );
        window.Show();
        // Tab 1 holds the field grid. RunJobs lets the tab switch and the added row settle before
        // the selection is read.
        window.FindControl<TabControl>( "tabNames" ).SelectedIndex = 1;
        Avalonia.Threading.Dispatcher.UIThread.RunJobs();
        Click( window.FindControl<Button>( "cmdAdd" ) );
        Avalonia.Threading.Dispatcher.UIThread.RunJobs();
        winNamingConventions.NamePair pair = (winNamingConventions.NamePair)window.FindControl<DataGrid>( "grdFields" ).SelectedItem;
        (pair.Name, pair.NewName) = ("count", "total_count");
        Click( window.FindControl<Button>( "cmdOK" ) );
        try
        {
            string python = Converted.Python( "class Counter\r\n{\r\npublic:\r\n    int count;\r\n    int get() { return count; }\r\n};\r\n" );
            // The renamed field shows up both where it is initialised and where the method reads
            // it.
            Assert.Contains( "self.total_count = 0", python );
            Assert.Contains( "return self.total_count", python );
        }
        finally
        {
            OptionsStore.ResetToDefaults();
        }
    }
}
