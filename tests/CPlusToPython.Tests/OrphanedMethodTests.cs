/*
 * Checks where method implementations defined outside their class body end up: moved into a class
 * declared later in the same text, or left after the code with a note when the class was already
 * written. The folder tests run the command-line conversion on a header, a source file that
 * defines its methods and a main file, and vary where the defining file sits and whether found
 * includes are processed.
 */
using Xunit;

// method implementations that stand apart from their class's declaration (OrphanedMethodImplementations)
[Collection("Console")]
public class OrphanedMethodTests
{
    private const string CircleHeader = "class Circle\n{\npublic:\n    Circle(float r);\n    float area();\nprivate:\n    float radius;\n};\n";
    private const string CircleSource = "#include \"circle.h\"\nCircle::Circle(float r) { radius = r; }\nfloat Circle::area() { return radius * radius; }\n";
    private const string MainSource = "#include \"circle.h\"\nint main()\n{\n    Circle c(2.0f);\n    return 0;\n}\n";

    // the folder's files, the source file that defines the methods in a folder of its own (converted after the files above it)
    private static async Task<string> ConvertFolder(string definingFolder)
    {
        // A new GUID per call gives each run its own source folder, and the target is a sibling
        // named after it with a _py suffix, so it lies outside the source.
        string source = Path.Combine(Path.GetTempPath(), "orphans_" + Guid.NewGuid().ToString("N")), target = source + "_py";
        Directory.CreateDirectory(Path.Combine(source, definingFolder));
        File.WriteAllText(Path.Combine(source, "circle.h"), CircleHeader);
        File.WriteAllText(Path.Combine(source, definingFolder, "shapes.cpp"), CircleSource);
        File.WriteAllText(Path.Combine(source, "main.cpp"), MainSource);
        await CPlusToPythonConsole.Program.PerformCommandLineConversion([source, target]);
        return target;
    }

    [Fact]
    public void ImplementationsBeforeTheirClassMoveIntoIt()
    {
        string python = Converted.Python("Circle::Circle(float r) { radius = r; }\r\nint Circle::twice(int n) { return n * 2; }\r\nclass Circle\r\n{\r\npublic:\r\n    Circle(float r);\r\n    static int twice(int n);\r\nprivate:\r\n    float radius;\r\n};\r\n");

        Assert.Contains("class Circle:\r\n    def __init__(self, r):", python);
        Assert.Contains("    @staticmethod\r\n    def twice(n):\r\n        return n * 2", python);
        // No qualified Circle. names may remain once both implementations are inside the class.
        Assert.DoesNotContain("Circle.", python);
    }

    [Fact]
    public void ImplementationsOfAClassOnlyReadFollowTheCodeWithTheirNote()
    {
        // The marker comments wrap the header, so the class is read but not written, and the
        // implementation stays outside it with a note quoting its declaration.
        string python = Converted.Python("//Dorbevo Process Only Start\r\n" + CircleHeader + "//Dorbevo Process Only End\r\nfloat Circle::area()\r\n{\r\n    return 1;\r\n}\r\n");

        Assert.DoesNotContain("class Circle", python);
        Assert.Contains("declaration of the following method implementation was not found:\r\n    float area()", python);
    }

    // the header, read only by the source files (option "process found #include files" off), is converted last, with the methods
    [Fact]
    public async Task ImplementationsInAnotherFileMoveIntoTheClassConvertedAfterThem()
    {
        // The option is static, so it is restored in the finally block even if an assertion fails.
        Options.processFoundIncludeFiles = false;
        try
        {
            string target = await ConvertFolder(".");

            string circle = File.ReadAllText(Path.Combine(target, "circle.py"));
            Assert.Contains("class Circle:\r\n    def __init__(self, r):", circle);
            Assert.Contains("    def area(self):\r\n        return self.", circle);
            Assert.DoesNotContain("class Circle", File.ReadAllText(Path.Combine(target, "main.py")));
        }
        finally
        {
            Options.processFoundIncludeFiles = true;
        }
    }

    [Fact]
    public async Task ImplementationsOfAClassConvertedBeforeThemFollowItsFileWithTheirNote()
    {
        // Placing shapes.cpp in a subfolder makes it convert after main.cpp, which has already
        // written the class, so area can no longer move into it.
        string target = await ConvertFolder("shapes");

        string main = File.ReadAllText(Path.Combine(target, "main.py"));
        Assert.Contains("class Circle:", main);
        Assert.Contains("declaration of the following method implementation was not found:\r\n    float area()", main);
    }
}
