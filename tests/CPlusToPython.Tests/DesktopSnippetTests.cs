using System.Linq;
using System.Threading.Tasks;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Dorbevo;
using Xunit;

[Collection( "Passes" )]
public class DesktopSnippetTests
{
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
        Task<SnippetConverter.ConversionResult> conversion = SnippetConverter.ConvertSnippet( "  \r\n\t", "", "" );

        winMessageBoxSimple box = Assert.IsType<winMessageBoxSimple>( Assert.Single( main.OwnedWindows ) );
        Assert.Equal( "Enter some C++ code to convert.", box.Message );
        box.Close();

        Assert.Null( await conversion );
        Assert.True( main.SnippetConversionEnabled );
        Assert.Equal( "", main.OutputCode );
    }

    [AvaloniaTheory]
    [InlineData( Sample.ConstructorsAndDestructors, "def __init__(self" )]
    [InlineData( Sample.Inheritance, "class " )]
    [InlineData( Sample.Loops, "while " )]
    public async Task SampleConvertsIntoTheConvertedBox( Sample sample, string expected )
    {
        _g1912.Copyright_LorriVik_g1944();
        winMain main = ShowMainWindow();
        Task conversion = SnippetConverter.ConvertSample( sample, true );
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
        await conversion;

        Assert.Contains( expected, main.OutputCode );
        Assert.True( main.SnippetConversionEnabled );
    }
}
