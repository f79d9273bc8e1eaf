/// <summary>
/// Converts one C++ source text to Python in a fixed order of passes. A cleanup pass and source
/// preparation come first, then declarations are registered for types, enums, methods and
/// variables, in that order, and then the main pass runs. Global-variable classes and define
/// constants are appended, a __main__ guard is added when a main method was found, and the final
/// pass runs. The passes share state through static registries that Convert resets at the start,
/// such as UserMemberRegistry and the typedef table in SymbolTable.Current.
/// </summary>
internal sealed class CppToPythonConverter
{
    private readonly bool _isSnippet;
    private readonly bool _useOptionals;
    private readonly string _fileName = "";
    private readonly string _sourceCode = "";
    public string ConvertedCode { get; private set; } = "";

    public CppToPythonConverter(string sourceCode, bool isSnippet,
        string fileName, bool useOptionals)
    {
        _sourceCode = sourceCode;
        _isSnippet = isSnippet;
        _fileName = fileName;
        _useOptionals = useOptionals;
    }

    public void Convert()
    {
        // The flag is set for the whole run and cleared in the finally block, also on cancellation
        // returns and exceptions.
        Copyright_LorriVik_g31._g39 = true;
        ConversionState.IsSnippet = _isSnippet;
        try {

        bool hasModule = false;
        // CleanupPassOne may change this copy by ref, and the changed value is what the method
        // registration receives.
        bool useOptionals = _useOptionals;
        UserMemberRegistry.Instance.Clear();
        // A fresh typedef table is installed in SymbolTable.Current, which MainPass later
        // receives, and it is also handed to the cleanup pass.
        TypedefReplacer globalVariables = SymbolTable.Current.Typedefs = new();
        Definitions.DefinitionsClass localVariables = new();

        string code = _sourceCode;
        // Empty source skips cleanup and registration, yet it still goes through the main and
        // final passes.
        if (code.Length > 0) {
            code = CleanupClass.CleanupPassOne(code, true, _isSnippet, _fileName, ref useOptionals, globalVariables,
                localVariables); if (AppCore.CancelFlag)
            {
                // Each cancellation check returns before ConvertedCode is assigned, so a cancelled
                // run leaves it as an empty string.
                return;
            }
            code = SourcePreparation.PrepareSourceCode(code, _fileName); if (AppCore.CancelFlag)
            {
                return;
            }
            // The module check runs on the prepared code, and its answer goes to all four
            // registrations.
            hasModule = DeclarationScanner.HasModuleStatement(code);
            DeclarationScanner.RegisterDeclarations(code, DeclarationScanKind.Types, hasModule, false, _fileName);
            if (AppCore.CancelFlag)
            {
                return;
            }
            DeclarationScanner.RegisterDeclarations(code, DeclarationScanKind.Enums, hasModule, false, _fileName);
            if (AppCore.CancelFlag)
            {
                return;
            }
            DeclarationScanner.RegisterDeclarations(code, DeclarationScanKind.Methods, hasModule, useOptionals, _fileName);
            if (AppCore.CancelFlag)
            {
                return;
            }
            DeclarationScanner.RegisterDeclarations(code, DeclarationScanKind.Variables, hasModule, false, _fileName);
            if (AppCore.CancelFlag)
            {
                return;
            }
        }

        // CONVERT CODE
        code = MainPass.Execute(code, false, false, true, false, _fileName, SymbolTable.Current, null,
            out bool hasMainMethod, out bool passArgsToMain);
        if (AppCore.CancelFlag)
        {
            return;
        }

        if (GlobalScopeVariables.HasGlobalVariables)
        {
            // Each globals file adds one class block; the blocks are separated by a blank line,
            // and the whole set follows the code after another blank line.
            string asmCode = "";
            foreach (string assembly in GlobalScopeVariables.GlobalVariableFiles)
            {
                if (asmCode.Length > 0)
                {
                    asmCode += "\r\n\r\n";
                }
                asmCode += GlobalScopeVariables.GlobalsClassCode(assembly);
            }
            code += "\r\n\r\n" + asmCode;
        }

        code += DefineConstantManager.DefineConstantsClassCode;

        // Add the main entry point if one was present
        if (hasMainMethod)
        {
            code = code.TrimEnd();
            code += "\r\n";
            code += "\r\nif __name__ == \"__main__\":";
            // With passArgsToMain the guard calls main([]), passing an empty list; otherwise it
            // calls main().
            if (passArgsToMain)
            {
                code += "\r\n" + OutputFormatting.IndentText + "main([])";
            }
            else
            {
                code += "\r\n" + OutputFormatting.IndentText + "main()";
            }
        }

        // The final pass sees the guard too, which is why the guard is looked up again in its
        // output.
        string result = FinalPass.Execute(code, _fileName, _isSnippet);
        if (AppCore.CancelFlag)
        {
            return;
        }

        // what follows the code (below) stands before the entry point's call, which needs it defined
        int entryPoint = hasMainMethod ? result.LastIndexOf("if __name__ == \"__main__\":") : -1;
        // The guard is cut off together with the text after its last occurrence and rejoined after
        // one blank line. When there is no main method, or the guard text is not found, entryPoint
        // is -1 and result is left whole.
        string entryPointCall = entryPoint > -1 ? "\r\n\r\n" + result.Substring(entryPoint) : "";
        result = entryPoint > -1 ? result.Substring(0, entryPoint).TrimEnd() : result;

        // method implementations whose class this conversion only read stand, with their note, after the code
        foreach (string container in CPlusToPythonLogic.OrphanedMethodImplementations.ContainersWithMethodImplementations)
        {
            CPlusToPythonLogic.OrphanedMethodImplementations.AppendMethodImplementations(ref result, container, "");
        }
        // Used helpers are appended after the orphaned implementations, and both end up ahead of
        // the guard.
        HelperClassRegistry.AppendUsedHelpers(ref result);
        ConvertedCode = result + entryPointCall;

        } finally { Copyright_LorriVik_g31._g39 = false; }
    }
}
