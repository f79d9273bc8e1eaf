using System.Collections.Generic;
using CPlusToPythonLogic;

namespace Dorbevo
{
    internal static class ReplacementData
    {
        // the free function replacements kept in the options (saved with them)
        public static void SaveFreeFunctionReplacementList( List<FunctionReplacementData> replacements )
        {
            // The stored list object is refilled, not replaced, so other references to it stay
            // valid. Passing OptionsStore.FunctionReplacements itself would clear it first and
            // leave it empty.
            OptionsStore.FunctionReplacements.Clear();
            OptionsStore.FunctionReplacements.AddRange( replacements );
        }
    }

    // help texts of the options dialogs
    internal static class _Help
    {
        public static string CSHARP_TO_PYTHON_LIBRARY_FREE_FUNCTION_REPLACEMENTS => HelpLinks.LibraryFreeFunctionReplacements;
    }

    internal static class HelpLinks
    {
        public static string LibraryFreeFunctionReplacements => CPlusToPythonLogic.HelperFunctions.ConversionMethodsReplacementFunctions.Description;
    }
}
