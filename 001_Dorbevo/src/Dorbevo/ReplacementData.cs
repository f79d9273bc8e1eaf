using System.Collections.Generic;
using CPlusToPythonLogic;

namespace Dorbevo
{
    internal static class ReplacementData
    {
        // the free function replacements kept in the options (saved with them)
        public static void SaveFreeFunctionReplacementList( List<FunctionReplacementData> replacements )
        {
            _g1912._g1962.Clear();
            _g1912._g1962.AddRange( replacements );
        }
    }

    // help texts of the options dialogs
    internal static class _Help
    {
        public static string CSHARP_TO_PYTHON_LIBRARY_FREE_FUNCTION_REPLACEMENTS => HelpLinks.LibraryFreeFunctionReplacements;
    }

    internal static class HelpLinks
    {
        public static string LibraryFreeFunctionReplacements => AppCore.CurrentProductName + " is primarily a syntax converter, ignoring most calls to C/C++ library 'free' functions (library functions which don't belong to a class or struct). However, you can specify your own custom replacements for these free function calls. These replacements will occur at the end of the conversion process. You specify the new method name, the expected number of arguments, and whether to transform the function call to an instance method call (using one of the arguments as the instance variable), or a static method call (where you specify a class name in addition to the new method name).";
    }
}
