/*
 * Drives the desktop window headlessly through its snippet, sample, folder, options, find and
 * compare paths, and checks the dialogs it opens and the text or files it writes. Each test first
 * shows a fresh main window and registers it as UserInterface.MainWindow, so the dialogs the
 * conversion code opens show up in that window's OwnedWindows, where the tests find, check and
 * close them. Conversions that can pause on the free-edition nag are not awaited at once: the UI
 * dispatcher is pumped and any owned window is closed until the task completes. Folder tests write
 * C++ sources into a temporary folder with a GUID in its name and delete that folder in finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Dorbevo;
using Xunit;

/// <summary>
/// Shares the collection that FinalPassTests defines with parallelisation disabled, so these tests
/// never run alongside others that touch the same static conversion state.
/// </summary>
[Collection( "Passes" )]
public class DesktopConversionTests
{
    /// <summary>
    /// The tests look for dialogs in this window's OwnedWindows, so the window is made
    /// UserInterface.MainWindow before it is shown.
    /// </summary>
    private static winMain ShowMainWindow()
    {
        winMain main = new winMain();
        UserInterface.MainWindow = main;
        main.Show();
        return main;
    }

    [AvaloniaFact]
    public async Task EmptySnippetIsRefusedWithItsMessage()
    {
        winMain main = ShowMainWindow();
        // Spaces, CR LF and a tab count as empty. The task is not awaited yet, because the message
        // box has to be found and closed while the call is still pending.
        Task<SnippetConverter.ConversionResult> conversion = SnippetConverter.ConvertSnippet( "  \r\n\t", "", "" );

        winMessageBoxSimple box = Assert.IsType<winMessageBoxSimple>( Assert.Single( main.OwnedWindows ) );
        Assert.Equal( "Enter some C++ code to convert.", box.Message );
        box.Close();

        // Once the box is closed, the task gives null, snippet conversion is enabled again and the
        // output box is still empty.
        Assert.Null( await conversion );
        Assert.True( main.SnippetConversionEnabled );
        Assert.Equal( "", main.OutputCode );
    }

    /// <summary>
    /// Each row names a sample and a fragment its Python must contain. The DefinesSample row
    /// expects the macro to be kept as a comment line.
    /// </summary>
    [AvaloniaTheory]
    [InlineData( Sample.ConstructorsAndDestructors, "def __init__(self" )]
    [InlineData( Sample.Inheritance, "class " )]
    [InlineData( Sample.Loops, "while " )]
    [InlineData( Sample.DefinesSample, "# ORIGINAL LINE: #define MAX_TEST(y, z)y>z?y:z" )]
    public async Task SampleConvertsIntoTheConvertedBox( Sample sample, string expected )
    {
        // Options are static, so they are reset here to keep earlier tests' changes out of the
        // sample output.
        OptionsStore.ResetToDefaults();
        winMain main = ShowMainWindow();
        Task conversion = SnippetConverter.ConvertSample( sample, true );
        // The conversion may stop on the nag window. Each round runs pending UI jobs, checks that
        // every owned window is the nag, closes it, and waits 10 ms before looking at the task
        // again.
        while (!conversion.IsCompleted)
        {
            Dispatcher.UIThread.RunJobs();
            foreach (Avalonia.Controls.Window window in main.OwnedWindows.ToList())
            {
                Assert.IsType<winFreeEditionNag>( window ); // shown once, after the first conversion
                window.Close();
            }
            await Task.Delay( 10 );
        }
        // Awaited once more so that an exception thrown by the conversion fails the test.
        await conversion;

        Assert.Contains( expected, main.OutputCode );
        Assert.True( main.SnippetConversionEnabled );
    }

    /// <summary>
    /// The same polling loop as in the sample test, made generic so that folder conversions can
    /// hand back their result. Any owned window other than the nag fails the test.
    /// </summary>
    private static async Task<T> CloseNagWhileWaiting<T>( winMain main, Task<T> task )
    {
        while (!task.IsCompleted)
        {
            Dispatcher.UIThread.RunJobs();
            foreach (Avalonia.Controls.Window window in main.OwnedWindows.ToList())
            {
                Assert.IsType<winFreeEditionNag>( window );
                window.Close();
            }
            await Task.Delay( 10 );
        }
        return await task;
    }

    [AvaloniaFact]
    public async Task FolderWithAHeaderAndTwoSourcesConvertsIntoItsTree()
    {
        OptionsStore.ResetToDefaults();
        // src holds the C++ input, including a sub folder, and out receives the Python.
        string root = Path.Combine( Path.GetTempPath(), "desktop_folder_" + System.Guid.NewGuid().ToString( "N" ) );
        string source = Path.Combine( root, "src" ), target = Path.Combine( root, "out" );
        Directory.CreateDirectory( Path.Combine( source, "sub" ) );
        // A header with a class and an inline constructor, a main.cpp that includes it, and
        // util.cpp one level down, which checks that the folder tree is reproduced.
        File.WriteAllText( Path.Combine( source, "shape.h" ), "class Shape\r\n{\r\npublic:\r\n    int sides;\r\n    Shape(int s) { sides = s; }\r\n};\r\n" );
        File.WriteAllText( Path.Combine( source, "main.cpp" ), "#include \"shape.h\"\r\n\r\nint main()\r\n{\r\n    Shape square(4);\r\n    return 0;\r\n}\r\n" );
        File.WriteAllText( Path.Combine( source, "sub", "util.cpp" ), "int twice(int x)\r\n{\r\n    return x * 2;\r\n}\r\n" );
        byte[] history = File.Exists( OutputPreferences.HistoryFile ) ? File.ReadAllBytes( OutputPreferences.HistoryFile ) : null; // the user's history stays as it was
        try
        {
            winMain main = ShowMainWindow();
            // ConvertFolderAsync gives true when the folder was converted. Its task goes through
            // CloseNagWhileWaiting because the nag can appear part way through.
            Assert.True( await CloseNagWhileWaiting( main, FolderConversion.ConvertFolderAsync( source, target, true, true ) ) );

            // Each source keeps its relative path with a .py extension: src/sub/util.cpp becomes
            // out/sub/util.py.
            Assert.Contains( "def main(", File.ReadAllText( Path.Combine( target, "main.py" ) ) );
            Assert.Contains( "def twice(x", File.ReadAllText( Path.Combine( target, "sub", "util.py" ) ) );
            // The conversion records a history entry whose first element is the source folder and
            // whose second is the target.
            Assert.Contains( OutputPreferences.HistoryEntries, entry => entry[0] == source && entry[1] == target );
            Assert.True( main.FolderConversionEnabled );
        }
        finally
        {
            Directory.Delete( root, true );
            // Puts back the saved bytes, or deletes the file when none existed before the test.
            if (history != null) File.WriteAllBytes( OutputPreferences.HistoryFile, history ); else File.Delete( OutputPreferences.HistoryFile );
        }
    }

    /// <summary>
    /// Compiles each .py file directly in the folder (not in subfolders) with python3 -m
    /// py_compile, and fails with the file name and stderr when the exit code is not 0. stderr is
    /// read to the end before WaitForExit so that a full pipe cannot block the child process.
    /// </summary>
    private static void AssertPythonCompiles( string folder )
    {
        foreach (string file in Directory.GetFiles( folder, "*.py" ))
        {
            using var python = System.Diagnostics.Process.Start( new System.Diagnostics.ProcessStartInfo( "python3", "-m py_compile \"" + file + "\"" ) { RedirectStandardError = true } );
            string error = python.StandardError.ReadToEnd();
            python.WaitForExit();
            Assert.True( python.ExitCode == 0, file + ": " + error );
        }
    }

    // both programs' folder conversions: the header's class once, whole, in its source file's Python
    [AvaloniaFact]
    public async Task HeaderAndItsSourceFileConvertTheSameInBothPrograms()
    {
        OptionsStore.ResetToDefaults();
        string root = Path.Combine( Path.GetTempPath(), "desktop_headers_" + System.Guid.NewGuid().ToString( "N" ) );
        string source = Path.Combine( root, "src" ), desktop = Path.Combine( root, "desktop" ), console = Path.Combine( root, "console" );
        Directory.CreateDirectory( source );
        // The header has an include guard and only declarations. The methods are defined in
        // shapes.cpp, which also defines PI as a macro.
        File.WriteAllText( Path.Combine( source, "shapes.h" ), "#ifndef SHAPES_H\n#define SHAPES_H\nclass Circle\n{\npublic:\n    Circle(float r);\n    float area();\nprivate:\n    float radius;\n};\n#endif\n" );
        File.WriteAllText( Path.Combine( source, "shapes.cpp" ), "#include \"shapes.h\"\n#define PI 3.14159\nCircle::Circle(float r) { radius = r; }\nfloat Circle::area() { return PI * radius * radius; }\n" );
        File.WriteAllText( Path.Combine( source, "main.cpp" ), "#include <iostream>\n#include \"shapes.h\"\nint main()\n{\n    Circle c(2.0f);\n    std::cout << c.area() << std::endl;\n    return 0;\n}\n" );
        try
        {
            winMain main = ShowMainWindow();
            Assert.True( await CloseNagWhileWaiting( main, FolderConversion.ConvertFolderAsync( source, desktop, true, true ) ) );
            // The console program converts the same source folder, taking the source and target
            // folders as its two arguments.
            await CPlusToPythonConsole.Program.PerformCommandLineConversion( [source, console] );

            // Only top-level file names are compared, sorted, and there must be exactly these
            // three.
            string[] files = Directory.GetFiles( desktop ).Select( Path.GetFileName ).Order().ToArray();
            Assert.Equal( new[] { "DefineConstants.py", "main.py", "shapes.py" }, files );
            // Every file must have the same text in the desktop output and in the console output.
            Assert.All( files, file => Assert.Equal( File.ReadAllText( Path.Combine( desktop, file ) ), File.ReadAllText( Path.Combine( console, file ) ) ) );
            string shapes = File.ReadAllText( Path.Combine( desktop, "shapes.py" ) ), mainPython = File.ReadAllText( Path.Combine( desktop, "main.py" ) );
            Assert.Contains( "class Circle:", shapes );
            Assert.Contains( "    def __init__(self, r):", shapes );
            Assert.Contains( "    def area(self):", shapes );
            // The guard macro must not leak into the output, and main.py must use the class
            // without repeating it. The 2.0f literal loses its suffix.
            Assert.DoesNotContain( "SHAPES_H", shapes );
            Assert.DoesNotContain( "Process Only", mainPython );
            Assert.DoesNotContain( "class Circle", mainPython );
            Assert.Contains( "c = Circle(2.0)", mainPython );
            // Needs python3 on the PATH.
            AssertPythonCompiles( desktop );
        }
        finally
        {
            Directory.Delete( root, true );
        }
    }

    [AvaloniaFact]
    public void OptionsMenuOpensEachOptionsPage()
    {
        winMain main = ShowMainWindow();
        // The Options menu builds its items through ItemsSource, and there must be exactly 10 of
        // them.
        List<MenuItem> items = main.FindControl<MenuItem>( "mnuOptions" ).ItemsSource.Cast<MenuItem>().ToList();
        Assert.Equal( 10, items.Count );
        // A header without its trailing dots, for example "Naming Conventions..." becoming "Naming
        // Conventions", is the name GetOptionsWindow is given, and every one must yield a window.
        Assert.All( items, item => Assert.NotNull( UserInterface.GetOptionsWindow( ((string)item.Header).TrimEnd( '.' ) ) ) );
    }

    [AvaloniaFact]
    public void FindNextAsksForATermUntilOneIsGivenThenFindsTheNextMatch()
    {
        winMain main = ShowMainWindow();
        main.OutputCode = "total = 1\r\ntotal += 2";
        Button findNext = main.FindControl<Button>( "cmdFindNext" );
        // With no search term yet, Find Next opens the Find dialog.
        findNext.RaiseEvent( new RoutedEventArgs( Button.ClickEvent ) );
        Assert.IsType<winFind>( Assert.Single( main.OwnedWindows ) ).Close(); // closed without a term: asked again
        findNext.RaiseEvent( new RoutedEventArgs( Button.ClickEvent ) );
        winFind find = Assert.IsType<winFind>( Assert.Single( main.OwnedWindows ) );
        find.FindControl<TextBox>( "txtTerm" ).Text = "total";
        // After the dialog's Find Next, the selection starts at 11, the length of "total = 1\r\n",
        // which is the second "total".
        find.FindControl<Button>( "cmdFindNext" ).RaiseEvent( new RoutedEventArgs( Button.ClickEvent ) );
        find.Close();

        TextBox converted = main.FindControl<TextBox>( "txtConverted" );
        Assert.Equal( "total = 1\r\n".Length, converted.SelectionStart );
        // The term is remembered now, so Find Next opens no dialog. There is no later match, so
        // the search goes back to position 0.
        findNext.RaiseEvent( new RoutedEventArgs( Button.ClickEvent ) );
        Assert.Empty( main.OwnedWindows );
        Assert.Equal( 0, converted.SelectionStart ); // from the end the search starts again at the top
    }

    [AvaloniaFact]
    public async Task CompareShowsEachOriginalFileBesideItsConvertedFile()
    {
        string root = Path.Combine( Path.GetTempPath(), "desktop_compare_" + System.Guid.NewGuid().ToString( "N" ) );
        Directory.CreateDirectory( Path.Combine( root, "src" ) );
        Directory.CreateDirectory( Path.Combine( root, "out" ) );
        // One source file and one converted file with the same base name, which is how the compare
        // window pairs them.
        File.WriteAllText( Path.Combine( root, "src", "count.cpp" ), "int count = 0;" );
        File.WriteAllText( Path.Combine( root, "out", "count.py" ), "count = 0" );
        try
        {
            winMain main = ShowMainWindow();
            // Not awaited yet: the compare window has to be inspected while it is open.
            Task compare = UserInput.CompareFolders( Path.Combine( root, "src" ), Path.Combine( root, "out" ) );
            winCompareNonSynced window = Assert.IsType<winCompareNonSynced>( Assert.Single( main.OwnedWindows ) );
            // Runs pending UI jobs so the two text boxes are filled before they are read.
            Dispatcher.UIThread.RunJobs();
            Assert.Equal( "int count = 0;", window.FindControl<TextBox>( "txtOriginal" ).Text );
            Assert.Equal( "count = 0", window.FindControl<TextBox>( "txtConverted" ).Text );
            window.Close();
            await compare;
        }
        finally
        {
            Directory.Delete( root, true );
        }
    }

    [AvaloniaFact]
    public async Task FolderWithoutSourceFilesIsRefusedWithItsMessage()
    {
        string source = Path.Combine( Path.GetTempPath(), "desktop_empty_" + System.Guid.NewGuid().ToString( "N" ) );
        Directory.CreateDirectory( source );
        try
        {
            winMain main = ShowMainWindow();
            // The folder exists but has no C++ files. The message box is open right after the
            // call, and once it is closed the task gives false.
            Task<bool> conversion = FolderConversion.ConvertFolderAsync( source, source + "_out", true, true );

            winMessageBoxSimple box = Assert.IsType<winMessageBoxSimple>( Assert.Single( main.OwnedWindows ) );
            Assert.Equal( "No C++ source files were found in the folder specified.", box.Message );
            box.Close();
            Assert.False( await conversion );
        }
        finally
        {
            Directory.Delete( source, true );
        }
    }
}
