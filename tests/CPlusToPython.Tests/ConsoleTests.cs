using System.Net;
using System.Net.Sockets;
using CPlusToPythonConsole;
using Xunit;

/// <summary>
/// Parallel runs are off because these tests swap Console.In and Console.Out and change shared
/// static settings (Options, AvailableProjects.Settings), so concurrent tests would mix their
/// output and settings.
/// </summary>
[CollectionDefinition("Console", DisableParallelization = true)]
public class ConsoleCollection { }

[Collection("Console")]
public class ConsoleTests
{
    /// <summary>
    /// Several tests expect this class to come out as "class Point" with "def __init__(self, x".
    /// </summary>
    private const string SampleClass = "class Point\n{\npublic:\n    int x;\n    Point(int x)\n    {\n        this->x = x;\n    }\n};\n";

    private static string NewFolder()
    {
        // The Guid in "N" form gives each call its own folder, so tests never see each other's
        // files.
        string dir = Path.Combine(Path.GetTempPath(), "cpp2py_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// Feeds the input lines to the console loop and returns everything it printed.
    /// </summary>
    private static async Task<string> RunLoop(string input)
    {
        TextReader oldIn = Console.In;
        TextWriter oldOut = Console.Out;
        var output = new StringWriter();
        try
        {
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            await ConsoleCommon.ConsoleLoop();
        }
        finally
        {
            // The streams are restored in finally so a loop that throws does not leave later tests
            // writing into a dead StringWriter.
            Console.SetIn(oldIn);
            Console.SetOut(oldOut);
        }

        return output.ToString();
    }

    [Fact]
    public async Task StartRefusesInTheFreeEdition()
    {
        TextWriter oldOut = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            // With a source and a target given, the free edition refuses to start and says so in a
            // message containing "Free Edition".
            Assert.False(await ConsoleCommon.InitializeConsoleApp(["a.cpp", "a.py"]));
        }
        finally
        {
            Console.SetOut(oldOut);
        }

        Assert.Contains("Free Edition", output.ToString());
    }

    [Fact]
    public async Task OneFileIsConvertedAndSaved()
    {
        string dir = NewFolder();
        string source = Path.Combine(dir, "point.cpp");
        string target = Path.Combine(dir, "point.py");
        File.WriteAllText(source, SampleClass);

        await CPlusToPythonConsole.Program.PerformCommandLineConversion([source, target]);

        string python = File.ReadAllText(target);
        Assert.Contains("class Point", python);
        Assert.Contains("def __init__(self, x", python);
    }

    [Fact]
    public async Task PointersReferencesCopiesAndLambdasAreConverted()
    {
        string dir = NewFolder();
        string source = Path.Combine(dir, "pointers.cpp");
        string target = Path.Combine(dir, "pointers.py");
        File.WriteAllText(source, "struct Node { int value; Node* next; };\nvoid inc(int& x) { x++; }\nint main()\n{\n    int* p = new int(5);\n    *p = 7;\n    int y = *p + 1;\n"
            + "    inc(y);\n    delete p;\n    Node a;\n    Node b = a;\n    auto add = [](int u, int v) { return u + v; };\n    return add(2, 3) + y;\n}\n");

        await CPlusToPythonConsole.Program.PerformCommandLineConversion([source, target]);

        // Line endings are normalized so the multi-line expectations below hold with either
        // newline convention.
        string python = File.ReadAllText(target).Replace("\r\n", "\n");
        Assert.Contains("def inc(x):\n    x.arg_value += 1\n", python);
        // The int& argument y is wrapped in temp_ref_y, passed, and read back after the call;
        // delete becomes an assignment of None.
        Assert.Contains("    p = RefObject(int(5))\n    p.arg_value = 7\n    y = p.arg_value + 1\n    temp_ref_y = RefObject(y)\n    inc(temp_ref_y)\n    y = temp_ref_y.arg_value\n    p = None\n", python);
        Assert.Contains("copy constructor should be created:\n    b = Node(a)\n    add = lambda u, v : u + v\n", python);
        Assert.Contains("class RefObject:", python);
    }

    [Fact]
    public async Task FolderIsConvertedWithItsTreeAndTheDefinesOnce()
    {
        string source = NewFolder();
        string target = NewFolder();
        Directory.CreateDirectory(Path.Combine(source, "geometry"));
        File.WriteAllText(Path.Combine(source, "geometry", "shapes.h"), "#pragma once\n" + SampleClass);
        File.WriteAllText(Path.Combine(source, "geometry", "point.cpp"), "#include \"shapes.h\"\n#define FACTOR 2\nint twice(int a)\n{\n    return a * FACTOR;\n}\n");
        File.WriteAllText(Path.Combine(source, "main.cpp"), "int main()\n{\n    return 0;\n}\n");

        await CPlusToPythonConsole.Program.PerformCommandLineConversion([source, target]);

        string point = File.ReadAllText(Path.Combine(target, "geometry", "point.py"));
        Assert.Contains("class Point", point); // the header goes into the first source file that includes it
        Assert.Contains("def twice(a", point);
        // Defines are gathered into a single DefineConstants.py at the target root, never into the
        // converted source files.
        Assert.DoesNotContain("class DefineConstants", point + File.ReadAllText(Path.Combine(target, "main.py")));
        Assert.Contains("FACTOR = 2", File.ReadAllText(Path.Combine(target, "DefineConstants.py")));
    }

    // the files left out in the desktop's file selection: not converted; a header among them is still read
    [Fact]
    public async Task FolderLeavesOutTheFilesOmittedInTheDesktop()
    {
        string source = NewFolder();
        string target = NewFolder();
        File.WriteAllText(Path.Combine(source, "shapes.h"), SampleClass);
        File.WriteAllText(Path.Combine(source, "main.cpp"), "#include \"shapes.h\"\nint main()\n{\n    Point p(1);\n    return 0;\n}\n");
        File.WriteAllText(Path.Combine(source, "old.cpp"), "int old()\n{\n    return 1;\n}\n");
        // The omission is recorded per source folder; shapes.h is omitted but still read, so
        // main.cpp knows Point without getting its class definition.
        PreferencesHandling.SetFilesToOmit(source, [Path.Combine(source, "old.cpp"), Path.Combine(source, "shapes.h")]);

        await CPlusToPythonConsole.Program.PerformCommandLineConversion([source, target]);

        // Only main.py is written, because old.cpp and shapes.h are both omitted.
        Assert.Equal(["main.py"], Directory.GetFiles(target).Select(Path.GetFileName));
        string main = File.ReadAllText(Path.Combine(target, "main.py"));
        Assert.DoesNotContain("class Point", main);
        Assert.Contains("p = Point(1)", main);
    }

    // an include guard around all of a file's code is dropped; other conditionals stay, with their note
    [Theory]
    [InlineData("#ifndef FOO_H\n#define FOO_H\nint x;\n#endif\n", false)]
    [InlineData("#if !defined(FOO_H)\n#define FOO_H 1\nint x;\n#endif\n// end\n", false)]
    [InlineData("#ifndef FOO_H\n#define FOO_H\nint x;\n#endif\nint y;\n", true)]
    [InlineData("#ifndef FOO_H\n#define BAR_H\nint x;\n#endif\n", true)]
    public async Task IncludeGuardOfAHeaderIsDropped(string header, bool kept)
    {
        string dir = NewFolder();
        File.WriteAllText(Path.Combine(dir, "foo.h"), header);

        await CPlusToPythonConsole.Program.PerformCommandLineConversion([Path.Combine(dir, "foo.h"), Path.Combine(dir, "foo.py")]);

        string python = File.ReadAllText(Path.Combine(dir, "foo.py"));
        Assert.Contains("x = 0", python);
        // "#if" survives only when the guard does not wrap the whole file: a trailing comment
        // still counts as wrapped, while trailing code or a mismatched #define keeps the
        // conditional.
        Assert.Equal(kept, python.Contains("#if"));
    }

    [Fact]
    public void OptionsFileIsLoadedAndAMissingOneRefused()
    {
        string dir = NewFolder();
        string file = Path.Combine(dir, "saved.opt");
        // The flag is shared static state, so it is flipped before saving and reset before
        // importing; the import alone must bring the flipped value back, and finally restores the
        // original for other tests.
        bool original = Options.GeneralSettings.KeepConsoleOpen;
        try
        {
            Options.GeneralSettings.KeepConsoleOpen = !original;
            OptionsFileManager.SaveOptions(file);
            Options.GeneralSettings.KeepConsoleOpen = original;

            Assert.True(OptionsFileManager.ImportOptions(file));
            Assert.Equal(!original, Options.GeneralSettings.KeepConsoleOpen);
            Assert.False(OptionsFileManager.ImportOptions(Path.Combine(dir, "missing.opt")));
        }
        finally
        {
            Options.GeneralSettings.KeepConsoleOpen = original;
        }
    }

    [Fact]
    public async Task HelpListsTheCommandsAndExamples()
    {
        string output = await RunLoop("help\nexit\n");

        Assert.Contains("Available commands:", output);
        Assert.Contains("version or v", output);
    }

    [Fact]
    public async Task VersionShowsTheFetchedLatestVersion()
    {
        // Port 0 lets the system pick a free port, read back just below.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var server = Task.Run(async () =>
        {
            using TcpClient client = await listener.AcceptTcpClientAsync();
            using NetworkStream stream = client.GetStream();
            var reader = new StreamReader(stream);
            // The request headers are read up to the blank line before replying; Content-Length 6
            // matches the six bytes of "99.0.0".
            while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
            byte[] reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 6\r\nConnection: close\r\n\r\n99.0.0");
            await stream.WriteAsync(reply);
        });
        // The configured address is saved and restored in finally so the loopback address does not
        // outlive this test.
        string saved = AvailableProjects.Settings.GetSetting(_g2253.AddressSettingKey, "");
        try
        {
            AvailableProjects.Settings.SetSetting(_g2253.AddressSettingKey, $"http://127.0.0.1:{port}/latest-version.txt");
            await _g2253._g2269();
            await _g2253.Copyright_LorriVik_g2271();
            await _g2253._g2272();
            // The listener accepts a single connection; awaiting the server makes sure it was
            // accepted and answered before the address is restored.
            await server;
        }
        finally
        {
            AvailableProjects.Settings.SetSetting(_g2253.AddressSettingKey, saved);
            listener.Stop();
        }

        // The version command runs after the fetch, so it shows the fetched 99.0.0 beside the
        // current version.
        string output = await RunLoop("version\n");

        Assert.Contains(AppCore.CurrentVersion + " (latest version: 99.0.0)", output);
    }
}
