/*
 * Rewrites C++ source text so that standard-library types, function-like macros, brace
 * initializers, enum keywords and reserved names take a form the target chosen through
 * TargetLanguage can use. Most helpers take one line by ref and chain text substitutions built on
 * string extensions such as Find, FindClosingBracket and ReplaceWord. ConvertBackSlashes instead
 * works on the whole line list, merging continuation lines before any per-line work. Every
 * scanning loop checks AppCore.EscapePressed and returns at once, so a cancelled run can leave a
 * line partly rewritten. AddIfConstant is the only helper that reports back: it records macros
 * through WaitingLines and returns a flag.
 */
#region

using CSharpToPythonLogic;
using Regex = System.Text.RegularExpressions.Regex;

#endregion

namespace CPlusToPythonLogic;

public static partial class PreFunctions
{
    /// <summary>
    /// Maps C++ standard types to target-language names. Each block picks a replacement for the
    /// current target, skips the type when that is empty, and replaces the std:: form. When
    /// isUsingStd is set, it also replaces bare names that IsCodePartOf and IsPartOfType do not
    /// report as part of a longer identifier or type. Later blocks assume earlier ones ran, since
    /// they all work on the same line.
    /// </summary>
    private static void UpdateTypes(ref string line)
    {
        // This flag controls every unqualified-name pass below, including the bare pair<,
        // function< and complex< rewrites that add std:: so the qualified handlers catch them.
        var isUsingStd = CodeHelper.IsUsingNamespace("");
        if (isUsingStd)
        {
            line = line.ReplaceWord("pair<", "std::pair<", true, true);
        }

        //handle any
        string anyStr;
        // Python and C# share "object". Any other target leaves std::any untouched, because the
        // empty string skips the block.
        if (TargetLanguage.IsCSharp || TargetLanguage.IsPython)
        {
            anyStr = "object";
        }
        else if (TargetLanguage.IsJava)
        {
            anyStr = "Object";
        }
        else
        {
            anyStr = "";
        }

        if (anyStr.Length > 0)
        {
            line = line.ReplaceWord("std::any", anyStr, true, true);
            if (isUsingStd)
            {
                var index = -1;
                // Each search restarts one past the last hit, so a replacement that no longer
                // matches the whole word is not found again.
                while ((index = line.Find("any", index + 1, true)) > -1)
                {
                    // Cancelling returns from the whole method, so none of the later type mappings
                    // run on this line.
                    if (AppCore.EscapePressed) return;
                    if (line.IsCodePartOf(index) == false && line.IsPartOfType(index, "any", false) == false)
                    {
                        line = line.Remove(index, "any".Length).Insert(index, anyStr);
                    }
                }
            }
        }

        string dotNetStr;

        //handle type_info
        if (TargetLanguage.IsJava)
        {
            dotNetStr = "java.lang.Class";
        }
        else if (TargetLanguage.IsCSharp)
        {
            dotNetStr = "System.Type";
        }
        else
        {
            dotNetStr = "";
        }

        if (dotNetStr.Length > 0)
        {
            line = line.ReplaceWord("std::type_info", dotNetStr, true, true);
            if (isUsingStd)
            {
                var index = -1;
                while ((index = line.Find("type_info", index + 1, true)) > -1)
                {
                    if (AppCore.EscapePressed) return;
                    if (line.IsCodePartOf(index) == false && line.IsPartOfType(index, "type_info", false) == false)
                    {
                        line = line.Remove(index, "type_info".Length).Insert(index, dotNetStr);
                    }
                }
            }
        }

        //handle exceptions
        if (TargetLanguage.IsJava)
        {
            dotNetStr = "RuntimeException";
        }
        else if (TargetLanguage.IsCSharp)
        {
            dotNetStr = "System.Exception";
        }
        else if (TargetLanguage.IsPython)
        {
            dotNetStr = "Exception";
        }
        else
        {
            dotNetStr = "";
        }

        // The same dotNetStr variable is reused for each exception type, and each if/else chain
        // assigns it on every branch, so no value leaks from one block into the next.
        if (dotNetStr.Length > 0)
        {
            line = line.ReplaceWord("std::exception", dotNetStr, true, true);
            if (isUsingStd)
            {
                var index = -1;
                while ((index = line.Find("exception", index + 1, true)) > -1)
                {
                    if (AppCore.EscapePressed) return;
                    if (line.IsCodePartOf(index) == false && line.IsPartOfType(index, "exception", false) == false)
                    {
                        line = line.Remove(index, "exception".Length).Insert(index, dotNetStr);
                    }
                }
            }
        }

        //handle runtime_error
        if (TargetLanguage.IsJava)
        {
            dotNetStr = "RuntimeException";
        }
        else if (TargetLanguage.IsCSharp)
        {
            dotNetStr = "System.Exception";
        }
        else if (TargetLanguage.IsPython)
        {
            dotNetStr = "RuntimeError";
        }
        else
        {
            dotNetStr = "";
        }

        if (dotNetStr.Length > 0)
        {
            line = line.ReplaceWord("std::runtime_error", dotNetStr, true, true);
            if (isUsingStd)
            {
                var index = -1;
                while ((index = line.Find("runtime_error", index + 1, true)) > -1)
                {
                    if (AppCore.EscapePressed) return;
                    if (line.IsCodePartOf(index) == false && line.IsPartOfType(index, "runtime_error", false) == false)
                    {
                        line = line.Remove(index, "runtime_error".Length).Insert(index, dotNetStr);
                    }
                }
            }
        }

        //handle invalid_argument
        if (TargetLanguage.IsJava)
        {
            dotNetStr = "IllegalArgumentException";
        }
        else if (TargetLanguage.IsCSharp)
        {
            dotNetStr = "System.ArgumentException";
        }
        else if (TargetLanguage.IsPython)
        {
            dotNetStr = "ValueError";
        }
        else
        {
            dotNetStr = "";
        }

        if (dotNetStr.Length > 0)
        {
            line = line.ReplaceWord("std::invalid_argument", dotNetStr, true, true);
            if (isUsingStd)
            {
                var index = -1;
                while ((index = line.Find("invalid_argument", index + 1, true)) > -1)
                {
                    if (AppCore.EscapePressed) return;
                    if (line.IsCodePartOf(index) == false &&
                        line.IsPartOfType(index, "invalid_argument", false) == false)
                    {
                        line = line.Remove(index, "invalid_argument".Length).Insert(index, dotNetStr);
                    }
                }
            }
        }

        //handle out_of_range
        if (TargetLanguage.IsJava)
        {
            dotNetStr = "ArrayIndexOutOfBoundsException";
        }
        else if (TargetLanguage.IsCSharp)
        {
            dotNetStr = "System.IndexOutOfRangeException";
        }
        else if (TargetLanguage.IsPython)
        {
            dotNetStr = "IndexError";
        }
        else
        {
            dotNetStr = "";
        }

        if (dotNetStr.Length > 0)
        {
            line = line.ReplaceWord("std::out_of_range", dotNetStr, true, true);
            if (isUsingStd)
            {
                var index = -1;
                while ((index = line.Find("out_of_range", index + 1, true)) > -1)
                {
                    if (AppCore.EscapePressed) return;
                    if (line.IsCodePartOf(index) == false && line.IsPartOfType(index, "out_of_range", false) == false)
                    {
                        line = line.Remove(index, "out_of_range".Length).Insert(index, dotNetStr);
                    }
                }
            }
        }

        //handle overflow_error
        if (TargetLanguage.IsCSharp)
        {
            dotNetStr = "System.OverflowException";
        }
        else if (TargetLanguage.IsPython)
        {
            dotNetStr = "OverflowError";
        }
        else
        {
            dotNetStr = "";
        }

        if (dotNetStr.Length > 0)
        {
            line = line.ReplaceWord("std::overflow_error", dotNetStr, true, true);
            if (isUsingStd)
            {
                var index = -1;
                while ((index = line.Find("overflow_error", index + 1, true)) > -1)
                {
                    if (AppCore.EscapePressed) return;
                    if (line.IsCodePartOf(index) == false && line.IsPartOfType(index, "overflow_error", false) == false)
                    {
                        line = line.Remove(index, "overflow_error".Length).Insert(index, dotNetStr);
                    }
                }
            }
        }

        //handle std::function
        if (TargetLanguage.IsCSharp && line.StartsWithWord(0, "typedef", true, true) == false &&
            line.StartsWithWord(0, "using", true, true) == false)
        {
            if (isUsingStd)
            {
                line = line.ReplaceWord("function<", "std::function<", true, true);
            }

            var index = -1;
            while ((index = line.Find("std::function<", index + 1, true)) > -1)
            {
                if (AppCore.EscapePressed) return;

                var startGenerics = line.IndexOf('<', index);
                var endGenerics = line.FindClosingAngleBracket(startGenerics);
                // The conversion needs a signature ending in ')' right before the closing '>'.
                // Generics without a parenthesised parameter list are left as they are.
                if (endGenerics > -1 && line.PreviousCharAt(endGenerics - 1) == ')')
                {
                    var paramEnd = line.LastIndexOf(')', endGenerics - 1);
                    var paramStart = line.FindOpeningBracket(paramEnd);
                    if (paramStart > -1)
                    {
                        var paramTypes = line.GetTextBetween(paramStart, paramEnd);
                        // The return type is the text between '<' and the '(' of the parameter
                        // list. For "<int(int, double)>" that is "int", and paramTypes is "int,
                        // double".
                        var returnType = line.Substring(startGenerics + 1, paramStart - startGenerics - 1).Trim();
                        if (returnType == AppSpecific.CSharpStrings.VoidKeyword)
                        {
                            // A parameter list that is empty or holds only the void keyword means
                            // no arguments, so it becomes Action or Func with the return type
                            // only.
                            if (paramTypes.Length == 0 || paramTypes == AppSpecific.CSharpStrings.VoidKeyword)
                            {
                                line = line.Remove(index, 1 + endGenerics - index).Insert(index, "System.Action");
                            }
                            else
                            {
                                line = line.Remove(index, 1 + endGenerics - index)
                                    .Insert(index, "System.Action<" + paramTypes + ">");
                            }
                        }
                        else
                        {
                            if (paramTypes.Length == 0 || paramTypes == AppSpecific.CSharpStrings.VoidKeyword)
                            {
                                line = line.Remove(index, 1 + endGenerics - index)
                                    .Insert(index, "System.Func<" + returnType + ">");
                            }
                            else
                            {
                                // Func puts the parameter types first and the return type last,
                                // the reverse of the C++ order.
                                line = line.Remove(index, 1 + endGenerics - index)
                                    .Insert(index, "System.Func<" + paramTypes + ", " + returnType + ">");
                            }
                        }
                    }
                }
            }
        }

        //handle std::complex
        if (TargetLanguage.IsCSharp)
        {
            if (isUsingStd)
            {
                line = line.ReplaceWord("complex<", "std::complex<", true, true);
            }

            var index = -1;
            while ((index = line.Find("std::complex<", index + 1, true)) > -1)
            {
                if (AppCore.EscapePressed) return;

                var startGenerics = line.IndexOf('<', index);
                var endGenerics = line.FindClosingAngleBracket(startGenerics);
                // Every std::complex instance becomes System.Numerics.Complex whatever its element
                // type, so complex<float> and complex<double> both map to the same type.
                if (endGenerics > -1)
                {
                    line = line.Remove(index, 1 + endGenerics - index).Insert(index, "System.Numerics.Complex");
                }
            }
        }

        //handle std::array
        line = line.ReplaceWord("std::array", "array", true, true);
        var startArr = -1;
        while ((startArr = line.Find("array<", startArr + 1, true)) > -1)
        {
            if (AppCore.EscapePressed) return;

            var startGenerics = line.IndexOf('<', startArr);
            var endGenerics = line.FindClosingAngleBracket(startGenerics);
            var generics = line.GetTextBetween(startGenerics, endGenerics);
            if (generics.Length > 0)
            {
                var typeValues = generics.SplitTopLevel(',', false);
                // Only the two-argument form <T, N> is rewritten. The generics are cut to <T>, so
                // typeValues[1] is the only place the size N is still held for the steps below.
                if (typeValues.Count == 2)
                {
                    line = line.Remove(startGenerics, 1 + endGenerics - startGenerics).Insert(startGenerics,
                        "<" + typeValues[0].Trim() + ">");
                    // These rewrites apply only when the statement starts with array (nothing but
                    // whitespace before it) and ends with ';', which makes it a standalone
                    // declaration.
                    if (line.EndsWith(';') && string.IsNullOrWhiteSpace(line.Substring(0, startArr)))
                    {
                        // For a double-brace initializer, one pair of braces is removed. Example:
                        // "array<int> a = {{1,2,3}};" has its last '}' and the matching outer '{'
                        // removed, giving "array<int> a = {1,2,3};".
                        if (line.TrimCode().EndsWithText("}});") || line.TrimCode().EndsWithText("}};"))
                        {
                            var initializerEnd = line.LastIndexOf('}');
                            var initializerStart = line.FindOpeningBracket(initializerEnd);
                            if (initializerStart > 0)
                            {
                                // The closing brace is removed before the opening one so that
                                // initializerStart still points to the right place.
                                line = line.Remove(initializerEnd, 1);
                                line = line.Remove(initializerStart, 1);
                                if (line[initializerStart] == ' ')
                                {
                                    line = line.Remove(initializerStart, 1);
                                }
                            }
                        }
                        else if (line.TrimCode().EndsWithText(");"))
                        {
                            var equals = line.IndexOf('=', startArr);
                            // This matches only when the right-hand side is exactly array<T,N>();
                            // with no spaces around the comma. Example: "array<int> a =
                            // array<int,5>();" becomes "array<int> a = " +
                            // Keywords.TypeDeclaration + " std::vector<int>(5);".
                            if (equals > -1 && line.IsPartOfParentheses(equals, BracketType.Round) == false &&
                                line.Substring(equals + 1).TrimStart().TrimCode() ==
                                "array<" + typeValues[0].Trim() + "," + typeValues[1].Trim() + ">();")
                            {
                                line = line.Substring(0, equals).TrimEnd() + " = " + Keywords.TypeDeclaration +
                                       " std::vector<" + typeValues[0].Trim() + ">(" + typeValues[1].Trim() + ");";
                            }
                        }
                        else if (line.TrimCode().EndsWithText("};") == false)
                        {
                            var equals = line.IndexOf('=', startArr);
                            // A declaration with no initializer gets a sized vector appended.
                            // Example: "array<int,5> a;" gets " = " + Keywords.TypeDeclaration + "
                            // std::vector<int>(5);" in place of its ';'. An '=' inside round
                            // brackets does not count as an initializer.
                            if (equals == -1 || line.IsPartOfParentheses(equals, BracketType.Round))
                            {
                                line = line.TrimEnd(';', ' ') + " = " + Keywords.TypeDeclaration + " std::vector<" +
                                       typeValues[0].Trim() + ">(" + typeValues[1].Trim() + ");";
                            }
                        }
                    }

                    // The rename happens for every two-argument match, whatever the line shape.
                    // Because "std::vector" no longer contains "array<", the next search does not
                    // find this spot again.
                    line = line.Remove(startArr, "array".Length).Insert(startArr, "std::vector");
                }
            }
        }


        StringFunctions.ConvertStrLen(ref line, isUsingStd);
        // Iterator names contain "::", so lines without ':' skip this step. The string iterator
        // types map to System.CharEnumerator only for C#.
        if (line.IndexOf(':') > -1 && TargetLanguage.IsCSharp)
        {
            line = line.Replace("std::string::iterator", "System.CharEnumerator", leftBoundary: true,
                    rightBoundary: true)
                .Replace("string::iterator", "System.CharEnumerator", leftBoundary: true, rightBoundary: true)
                .Replace("std::string::const_iterator", "System.CharEnumerator", leftBoundary: true,
                    rightBoundary: true)
                .Replace("string::const_iterator", "System.CharEnumerator", leftBoundary: true,
                    rightBoundary: true);
        }

        line = line.ReplaceWord("std::string::size_type", VarDllType.Int.GetName(), true, true);
        if (isUsingStd)
        {
            line = line.ReplaceWord("string::size_type", VarDllType.Int.GetName(), true, true);
        }
    }

    /// <summary>
    /// Handles a function-like macro named fnName. It returns true when the macro was stored
    /// through waitingLines, or was ignored on purpose under the options shown, and false when
    /// nothing applied. Example: for "SQR(x) ((x)*(x))", paramsClause is "x" and macroValue is
    /// "((x)*(x))". That value contains "x", so hasVariable is set and the macro is stored.
    /// </summary>
    public static bool AddIfConstant(string line, string fnName, WaitingLines waitingLines, bool isNotMethod,
        int enclosingClassIndex, bool isCommented)
    {
        var findFn = line.FindPosition(fnName, 0, true);
        var addLine = false;
        // The name must be followed directly by '('. Otherwise it is not a function-like use and
        // false is returned.
        if (findFn + fnName.Length < line.Length && line.CharAt(findFn + fnName.Length) == '(')
        {
            var findStart = line.IndexOf('(');
            var findEnd = line.FindClosingBracket(findStart);
            if (findEnd > -1)
            {
                // findStart is the first '(' in the whole line. The method goes on when that
                // bracket follows the name, or when text remains after the matching ')'.
                if (findStart == findFn + fnName.Length || findEnd + 1 < line.Length)
                {
                    if (isCommented || Options.Current.CompilableCode)
                    {
                        var macroValue = line.Substring(findEnd + 1).Trim();
                        var hasVariable = false;
                        var paramsClause = line.GetContentBetween(findStart, findEnd);
                        List<string>? paramsList;
                        var isVariadicParameters = false;
                        if (string.IsNullOrWhiteSpace(paramsClause) == false)
                        {
                            var splitParams = paramsClause.SplitTopLevel(',', false);
                            paramsList = new List<string>();
                            for (var index = 0; index < splitParams.Count; index++)
                            {
                                splitParams[index] = splitParams[index].Trim();
                                if (splitParams[index] == "...")
                                {
                                    isVariadicParameters = true;
                                }
                                else if (macroValue.Contains(splitParams[index]))
                                {
                                    hasVariable = true;
                                }

                                paramsList.Add(splitParams[index]);
                            }
                        }
                        else
                        {
                            paramsList = null;
                        }

                        // An empty body is stored with no substitution text.
                        if (macroValue.Length == 0)
                        {
                            waitingLines?.AddWaitingConstant(fnName, paramsList, macroValue,
                                isVariadicParameters, isNotMethod, enclosingClassIndex, false);
                            addLine = true;
                        }
                        else if (hasVariable || isVariadicParameters || paramsList == null)
                        {
                            macroValue = macroValue.ReplaceWord(fnName,
                                fnName + "ConverterTempFlag_", true, true);
                            waitingLines?.AddWaitingConstant(fnName, paramsList, macroValue,
                                isVariadicParameters, isNotMethod, enclosingClassIndex, false);
                            addLine = true;
                        }
                    }
                    else
                    {
                        // When the line is not commented and the output need not compile, the
                        // macro is dropped. A note is added only if macro-constant conversion is
                        // enabled. The line still counts as handled.
                        if (Options.Current.ConvertMacroConstants)
                        {
                            ApproximationComments.AddApproximationComment(Strings.DefineMacroIgnored);
                        }

                        addLine = true;
                    }
                }
            }
        }

        return addLine;
    }

    /// <summary>
    /// Turns C++ brace initializers into parenthesised forms. The first pass removes the
    /// InitializerTypeSpecified marker and wraps the brace group that follows it, so marker+"{1,2}"
    /// becomes "({1,2})".
    /// </summary>
    private static void ConvertArrays(ref string line)
    {
        //handle braceInitializer
        var findType = -1;
        while ((findType = line.IndexOfText(InitializerTypeSpecified, findType + 1)) > -1)
        {
            if (AppCore.EscapePressed) return;
            var startInitializer = findType + InitializerTypeSpecified.Length;
            if (startInitializer < line.Length && line.CharAt(startInitializer) == '{')
            {
                var startInitializerIndex = line.IndexOf('{', startInitializer);
                var endInitializerIndex = line.FindClosingBracket(startInitializerIndex);
                if (endInitializerIndex > -1)
                {
                    // The closing ')' goes in before the opening '(' so that startInitializerIndex
                    // still points to the brace.
                    line = line.Insert(endInitializerIndex + 1, ")");
                    line = line.Insert(startInitializerIndex, "(");
                    line = line.Remove(findType, InitializerTypeSpecified.Length);
                }
            }
        }


        //create arrays
        var index = -1;
        while ((index = line.FindPosition('{', index + 1)) > -1)
        {
            if (AppCore.EscapePressed) return;
            var previousChar = line.PreviousCharAt(index - 1);
            var generics = previousChar == '>';
            // A brace right after '>' is a generic initializer. A brace right after an identifier
            // character counts only inside round brackets, such as a constructor argument.
            var noSpace = generics is false && (previousChar.IsLetter() || char.IsDigit(previousChar) ||
                                                previousChar == '_');
            if (generics || (noSpace && line.IsPartOfParentheses(index, BracketType.Round)))
            {
                // If the line holds the word struct anywhere, all further brace conversion on that
                // line stops.
                if (line.Find("struct", 0, true) > -1)
                {
                    break; // don't convert inside structs
                }

                var endBrace = line.FindClosingBracket(index);
                if (endBrace > -1)
                {
                    var trimmedLine = line.Substring(0, index).TrimEnd().TrimCode();
                    // When a nested generic type ending in ">>" has a single brace level, the
                    // braces become parentheses. For example, "List<List<int>>{a}" becomes
                    // "List<List<int>>(a)".
                    if (generics && line.CharAt(index + 1) != '{' && trimmedLine.EndsWithText(">>"))
                    {
                        //cast to a generic List containing sub List
                        line = line.ReplaceAt(index, '(').ReplaceAt(endBrace, ')');
                    }
                    else
                    {
                        var followingText = line.GetFollowingText(index, ReadMode.None);
                        // Otherwise the braces stay and are wrapped, so "vector<int>{1,2}" becomes
                        // "vector<int>({1,2})", unless the following text starts with '.'. After
                        // the wrap, the character before '{' is the new '(', so the next search
                        // does not treat this brace again.
                        if (followingText.Length <= 0 || followingText.StartsWith('.') == false)
                        {
                            line = line.Insert(endBrace + 1, ")").Insert(index, "(");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces the first whole-word EnumKeyword in the line with "internal" for C# or "public" for
    /// Java. Any other target returns without change.
    /// </summary>
    private static void SetAsSystemType(ref string line)
    {
        string systemString;
        if (TargetLanguage.IsCSharp)
        {
            systemString = "internal";
        }
        else if (TargetLanguage.IsJava)
        {
            systemString = "public";
        }
        else
        {
            return;
        }

        var findTypeDef = line.Find(AppSpecific.CSharpStrings.EnumKeyword, 0, true);
        if (findTypeDef > -1)
        {
            var endIndex = findTypeDef + AppSpecific.CSharpStrings.EnumKeyword.Length;
            // The keyword is skipped when it is directly followed by ':' or preceded by ':' or
            // ','. That keeps uses inside base or qualifier lists from being replaced.
            if (endIndex < line.Length && line.CharAt(endIndex) != ':')
            {
                var noEnumBefore = false;
                if (findTypeDef == 0)
                {
                    noEnumBefore = true;
                }
                else
                {
                    var previousChar = line.PreviousCharAt(findTypeDef - 1);
                    if (previousChar != ':' && previousChar != ',')
                    {
                        noEnumBefore = true;
                    }
                }

                if (noEnumBefore)
                {
                    line = line.Remove(findTypeDef, AppSpecific.CSharpStrings.EnumKeyword.Length)
                        .Insert(findTypeDef, systemString);
                }
            }
        }
    }

    /// <summary>
    /// Joins each line ending in a backslash with the lines after it. The backslash is cut and the
    /// next line's text is appended. Each consumed line is overwritten with "ignore", so the list
    /// keeps its length and indexes. Example: ["#define A 1 \\", "+ 2"] becomes ["#define A 1 + 2",
    /// "ignore"].
    /// </summary>
    private static void ConvertBackSlashes(List<string> fileLines)
    {
        var lineIndex = -1;
        while (lineIndex < fileLines.Count - 1)
        {
            if (AppCore.EscapePressed) return;
            lineIndex += 1;
            if (fileLines[lineIndex].IsCharAt(fileLines[lineIndex].Length - 1, '\\', true))
            {
                var futureIndex = lineIndex;
                // The loop keeps joining while the merged line still ends in a backslash. A
                // backslash on the last line of the list has nothing to join, so it is kept.
                while (futureIndex + 1 < fileLines.Count &&
                       fileLines[lineIndex].IsCharAt(fileLines[lineIndex].Length - 1, '\\', true))
                {
                    var backSlashIndex = fileLines[lineIndex].LastIndexOf('\\');
                    futureIndex += 1;
                    // When a quote sits before the backslash, the pieces are joined with " + ", so
                    // adjacent string literals become a concatenation rather than touching text.
                    if (fileLines[lineIndex].PreviousCharAt(backSlashIndex - 1) == '"')
                    {
                        fileLines[lineIndex] = fileLines[lineIndex].Substring(0, backSlashIndex) + " + " +
                                               fileLines[futureIndex];
                    }
                    else
                    {
                        fileLines[lineIndex] = fileLines[lineIndex].Substring(0, backSlashIndex) +
                                               fileLines[futureIndex];
                    }

                    fileLines[futureIndex] = "ignore";
                }
            }
        }
    }

    /// <summary>
    /// Gives reserved names a C#-style '@' prefix. First, __identifier(name) is unwrapped to name,
    /// with '@' added only when Keywords reports name as a reserved keyword or class name. Then
    /// every word in _reservedKeywords is prefixed.
    /// </summary>
    private static void CheckForReservedKeywords(ref string line)
    {
        //check for reserved names
        if (line.IndexOf('_') > -1)
        {
            //need this so identifies don't mess things up
            var index = -1;
            while ((index = line.FindPosition("__identifier", index + 1, true)) > -1)
            {
                if (AppCore.EscapePressed) return;
                if (line.CharAt(index + "__identifier".Length) == '(')
                {
                    var startIndex = line.IndexOf('(', index);
                    var endIndex = line.FindClosingBracket(startIndex);
                    if (endIndex > -1)
                    {
                        var result = line.GetTextBetween(startIndex, endIndex);
                        // Only a non-empty single argument is unwrapped. Calls with several
                        // top-level arguments are left as they are.
                        if (result.Length > 0 && result.SplitTopLevel(',', false).Count == 1)
                        {
                            // The brackets are removed from right to left, and then the
                            // __identifier word, so each earlier index stays valid. TrimStart then
                            // drops any space between the removed word and the name.
                            line = line.Remove(endIndex, 1);
                            line = line.Remove(startIndex, 1);
                            line = line.Remove(index, "__identifier".Length);
                            if (Keywords.IsReservedKeyword(result) ||
                                Keywords.IsReservedClassNameKeyword(result))
                            {
                                line = line.Substring(0, index) + "@" + line.Substring(index).TrimStart();
                            }
                        }
                    }
                }
            }
        }


        foreach (var reservedWord in _reservedKeywords)
        {
            // When the target is C#, "string" is not prefixed even if it appears in the reserved
            // list.
            if (TargetLanguage.IsCSharp == false || reservedWord != "string")
            {
                line = line.Replace(reservedWord, "@" + reservedWord, leftBoundary: true, rightBoundary: true);
            }
        }
    }
}
