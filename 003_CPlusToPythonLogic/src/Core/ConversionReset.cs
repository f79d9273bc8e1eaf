// Start of a new conversion: clears what the previous conversion left behind.
internal static class ConversionReset
{
    public static void ClearPreviousConversion()
    {
        AppCore.Reset();
        ConversionState.IsSnippet = false;
        ConversionProgress.ClearPending();
        Options.Imports.Clear();
        ConversionState.Current = new ConversionState.FileState();
        DefineConstantManager.ResetAll();
        CPlusToPythonLogic.OrphanedMethodImplementations.ClearMethodImplementations();
        GlobalScopeVariables.Clear();
        SourcePreparation.ClearDeclspecProperties();
        UserMemberRegistry.Instance.Clear();
        HelperClassRegistry.ResetAll();
        SymbolTable.Current = new SymbolTable();
        PythonEnumResolver.Clear();
        CPlusToPythonLogic.TypeScopeTracker.CurrentInstance.Initialize(true);
        UserDefinitions.Clear();
        DictionariesAndSets.AllClassNames.Clear();
        DeclarationRegistry.Reset();
        CPlusToPythonLogic.HelperFunctions.BCLFunctions.CInputOutputFunctions.ResetClassData();
        DeclarationConverter.DeclaredTypes.Clear();
    }
}
