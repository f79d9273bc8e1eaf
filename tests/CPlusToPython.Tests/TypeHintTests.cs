/*
 * Tests how declared C++ types map to Python default values and typing hints, and which typing
 * names each hint needs. Archetypes registered through ClassNameExtensions decide the result for
 * user types such as Color and Handler.
 */
using CPlusToPythonLogic;
using Xunit;

public class TypeHintTests
{
    [Theory]
    [InlineData("unsigned long", "0")]
    [InlineData("const std::string&", "\"\"")]
    [InlineData("char*", "\"\"")]
    [InlineData("bool", "False")]
    [InlineData("char", "'\\0'")]
    [InlineData("Color", "0")]
    [InlineData("Widget", "None")]
    public void DefaultValueFollowsTheDeclaredType(string type, string expected)
    {
        // Registering Color gives it the default 0, whereas the unregistered Widget gets None.
        // const std::string& and char* both default to an empty string literal.
        ClassNameExtensions.AddArchetype(new Archetype("Color", 0, TypeCategory.Undetermined, true));
        Assert.Equal(expected, RandomClassNameExtensions.RandomDefaultValueFromType(type));
    }

    [Theory]
    [InlineData("list", "int", "", false, "List[int]", "List")]
    [InlineData("dict", "str, list<Widget>", "", false, "Dict[str, List[Widget]]", "Dict List")]
    [InlineData("Widget", "", "", false, "Optional[Widget]", "Optional")]
    [InlineData("int", "", "[]", false, "Optional[List[int]]", "List Optional")]
    [InlineData("Handler", "", "", false, "Optional[Callable]", "Callable Optional")]
    [InlineData("optional", "Widget", "", false, "Optional[Widget]", "Optional")]
    public void PythonTypeHintAndTheTypingNamesItNeeds(string type, string simpleType, string arrays, bool inArgumentList, string expected, string typing)
    {
        // Handler is registered as a function pointer type, which turns its hint into
        // Optional[Callable].
        ClassNameExtensions.AddArchetype(new Archetype("Handler", 0, TypeCategory.FunctionPointerType, false));
        var locations = new LocationsToConvert();
        Assert.Equal(expected, RandomClassNameExtensions.RandomPythonType(type, simpleType, arrays, locations, inArgumentList));
        var used = locations.CheckListOrDictOTAParts;
        // The typing names are joined in the fixed order Dict, List, Callable, Optional, not in
        // their order within the hint. For example, int with [] gives Optional[List[int]] and
        // "List Optional".
        string names = (used.UsesDict ? "Dict " : "") + (used.UsesList ? "List " : "") + (used.UsesCallable ? "Callable " : "") + (used.UsesOptional ? "Optional" : "");
        Assert.Equal(typing, names.Trim());
    }
}
