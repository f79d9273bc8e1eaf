using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
/// <summary>
/// Static and holds no mutable state of its own; its results depend on the global state read from
/// UsingDirectives, UserDefinitions and AppCore, so those must be filled in before any line is
/// passed through here. Loops that scan a line check AppCore.IsCancelled and return at once,
/// leaving any edits already made to the ref line in place.
/// </summary>
internal static class StandardLibraryConverter
{
    /// <summary>
    /// Turns name.type() into type(name). start is the index of the first character of the name and
    /// end the index just past it, so the replaced span runs from start through the closing
    /// parenthesis of .type(). For the line "t = v.type()" with start 4 and end 5, the length is 5
    /// + 7 - 4 = 8, exactly "v.type()", giving "t = type(v)". start and end are not moved.
    /// </summary>
    public static void ConvertTypeMethod(ref string line, string name, ref int start, ref int end)
    {
        // The end < line.Length guard makes sure some text follows the name before the suffix is
        // tested.
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".type()", false, true))
        {
            line = StringUtils.ReplaceRange(line, start, end + ".type()".Length - start, "type(" + name + ")");
            return;
        }
    }
    /// <summary>
    /// Same shape as ConvertTypeMethod, but .hash_code() becomes the Python built-in hash(name);
    /// for "h = s.hash_code()" with start 4 and end 5 the span is 5 + 12 - 4 = 13 characters and
    /// the result is "h = hash(s)".
    /// </summary>
    public static void ConvertHashCodeMethod(ref string line, string name, ref int start, ref int end)
    {
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".hash_code()", false, true))
        {
            line = StringUtils.ReplaceRange(line, start, end + ".hash_code()".Length - start, "hash(" + name + ")");
            return;
        }
    }
    /// <summary>
    /// Converts C standard library calls found anywhere in the line and asks the ImportTracker for
    /// the time or random module whenever a rewrite needs one. The steps run in a fixed order:
    /// time, srand, rand, any_cast, then exit and the ato* family. Each of exit, atof, atoi, atol
    /// and atoll is skipped as a whole if the user defined a one-argument function of that name in
    /// std.
    /// </summary>
    public static void ConvertCStdLibFunctions(ref string line, ImportTracker imports)
    {
        // The IndexOfWord test comes first so the time import is requested only when the call is
        // really present; int() around time.time() turns Python's float seconds into a whole
        // number like the C return value.
        if (TextUtils.IndexOfWord(line, "time(NULL)", 0, true) > -1)
        {
            imports.RequireTimeModule();
            line = TextUtils.ReplaceWord(line, "time(NULL)", "int(time.time())", true, true);
        }
        // The random import is requested only when ReplaceFunction reports that a one-argument
        // srand call was renamed.
        if (CallConverter.ReplaceFunction(ref line, "srand", "random.seed", 1))
            imports.RequireRandomModule();
        if (TextUtils.IndexOfWord(line, "rand()", 0, true) > -1)
        {
            imports.RequireRandomModule();
            // int.MaxValue is 2147483647, so rand() becomes random.randint(0, 2147483647);
            // Python's randint includes both bounds.
            line = TextUtils.ReplaceWord(line, "rand()", "random.randint(0, " + int.MaxValue.ToString() + ")", true, true);
        }
        // When any_cast was brought in by a using directive it is qualified first, so the single
        // loop below handles both spellings.
        if (UsingDirectives.IsStdImported("any_cast"))
            line = TextUtils.ReplaceWord(line, "any_cast", "std::any_cast", true, true);
        // position starts at -1 so the first search begins at index 0; each later search starts
        // one past the last hit, so a rewritten call whose output no longer contains the pattern
        // is not visited again.
        int position = -1;
        while ((position = TextUtils.IndexOfWord(line, "std::any_cast<", position + 1, true)) > -1)
        {
            if (AppCore.IsCancelled)
                return;
            int angleStart = line.IndexOf('<', position);
            // A -1 from FindClosingAngleBracket means the template argument list is not closed on
            // this line, and the occurrence is skipped.
            int angleEnd = Brackets.FindClosingAngleBracket(line, angleStart);
            if (angleEnd > -1)
            {
                // Only the call form is converted; a std::any_cast<T> not followed by an opening
                // parenthesis is left alone.
                if (TextUtils.NextNonSpaceChar(line, angleEnd + 1) == '(')
                {
                    // The substring passed is the whole angle-bracket group including both
                    // brackets, which is 1 + angleEnd - angleStart characters long.
                    string typeName = TemplateUtils.GetTemplateArguments(line.Substring(angleStart, 1 + angleEnd - angleStart));
                    if (typeName.Length > 0)
                    {
                        int openParen = line.IndexOf('(', angleEnd + 1);
                        int closeParen = Brackets.FindClosingBracket(line, openParen);
                        if (closeParen > -1)
                        {
                            string argument = Brackets.GetInnerText(line, openParen, closeParen);
                            // The span from the start of std::any_cast through the call's closing
                            // parenthesis becomes a parenthesised type name followed by the
                            // argument text, so std::any_cast<T>(a) yields "(" + typeName + ")a";
                            // an empty argument list leaves the call unchanged.
                            if (argument.Length > 0)
                                line = StringUtils.ReplaceRange(line, position, 1 + closeParen - position, "(" + typeName + ")" + argument);
                        }
                    }
                }
            }
        }
        bool stdImported = UsingDirectives.IsStdImported("");
        // A user-defined exit taking one argument blocks every exit rewrite below, qualified or
        // not.
        if (!UserDefinitions.IsUserDefinedFunction("exit", "std", 1))
        {
            if (stdImported)
            {
                // The EXIT_FAILURE and EXIT_SUCCESS constants are matched together with the
                // "exit(" prefix, so only a constant that is the first argument of exit is turned
                // into 1 or 0; these replacements run while the call still has its C++ spelling.
                line = TextUtils.ReplaceWord(line, "exit(EXIT_FAILURE", "exit(1", true, true);
                line = TextUtils.ReplaceWord(line, "exit(EXIT_SUCCESS", "exit(0", true, true);
            }
            line = TextUtils.ReplaceWord(line, "std::exit(EXIT_FAILURE", "std::exit(1", true, true);
            line = TextUtils.ReplaceWord(line, "std::exit(EXIT_SUCCESS", "std::exit(0", true, true);
            // The bare exit rename needs the std import; the std:: form on the next call is
            // renamed in every case.
            if (stdImported)
                CallConverter.ReplaceFunction(ref line, "exit", "sys.exit", 1);
            CallConverter.ReplaceFunction(ref line, "std::exit", "sys.exit", 1);
        }
        // atof becomes Python float; the four checks below follow the same pattern, with each bare
        // name handled only under the std import and each std:: name in every case.
        if (!UserDefinitions.IsUserDefinedFunction("atof", "std", 1))
        {
            if (stdImported)
                CallConverter.ReplaceFunction(ref line, "atof", "float", 1);
            CallConverter.ReplaceFunction(ref line, "std::atof", "float", 1);
        }
        // atoi, atol and atoll all map to Python int, whose integers have no fixed width, so the
        // three C sizes need no distinction.
        if (!UserDefinitions.IsUserDefinedFunction("atoi", "std", 1))
        {
            if (stdImported)
                CallConverter.ReplaceFunction(ref line, "atoi", "int", 1);
            CallConverter.ReplaceFunction(ref line, "std::atoi", "int", 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("atol", "std", 1))
        {
            if (stdImported)
                CallConverter.ReplaceFunction(ref line, "atol", "int", 1);
            CallConverter.ReplaceFunction(ref line, "std::atol", "int", 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("atoll", "std", 1))
        {
            if (stdImported)
                CallConverter.ReplaceFunction(ref line, "atoll", "int", 1);
            CallConverter.ReplaceFunction(ref line, "std::atoll", "int", 1);
        }
    }
    /// <summary>
    /// Maps math constants and math functions to the Python math module or to built-ins. Unlike
    /// ConvertCStdLibFunctions it requests no import and converts bare names whatever the using
    /// directives say; the std import flag is used only for the numbers:: constants. Each function
    /// block is skipped if the user defined a function of that name and argument count, and
    /// otherwise renames the bare name and then the std:: name with the given argument count. The
    /// f-suffixed float versions map to the same Python functions as the double ones.
    /// </summary>
    public static void ConvertMathFunctions(ref string line)
    {
        bool stdImported = UsingDirectives.IsStdImported("");
        // The fully qualified std::numbers constants are replaced first, so the shorter numbers::
        // forms below only see text that had no std:: in front.
        line = TextUtils.ReplaceWord(line, "std::numbers::e", "math.e", true, true);
        line = TextUtils.ReplaceWord(line, "std::numbers::pi", "math.pi", true, true);
        if (stdImported)
        {
            line = TextUtils.ReplaceWord(line, "numbers::e", "math.e", true, true);
            line = TextUtils.ReplaceWord(line, "numbers::pi", "math.pi", true, true);
        }
        // M_E and M_PI each get an existence test before the replacement; NAN on the next step is
        // replaced without one.
        if (TextUtils.IndexOfWord(line, "M_E", 0, true) > -1)
            line = TextUtils.ReplaceWord(line, "M_E", "math.e", true, true);
        if (TextUtils.IndexOfWord(line, "M_PI", 0, true) > -1)
            line = TextUtils.ReplaceWord(line, "M_PI", "math.pi", true, true);
        line = TextUtils.ReplaceWord(line, "NAN", "math.nan", true, true);
        // abs stays the built-in abs rather than a math function; for the bare name the rename
        // leaves the text the same, so only std::abs changes visibly.
        if (!UserDefinitions.IsUserDefinedFunction("abs", 1))
        {
            string pythonName = "abs";
            CallConverter.ReplaceFunction(ref line, "abs", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::abs", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("acos", 1))
        {
            string pythonName = "math.acos";
            CallConverter.ReplaceFunction(ref line, "acos", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::acos", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("asin", 1))
        {
            string pythonName = "math.asin";
            CallConverter.ReplaceFunction(ref line, "asin", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::asin", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("atan", 1))
        {
            string pythonName = "math.atan";
            CallConverter.ReplaceFunction(ref line, "atan", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::atan", pythonName, 1);
        }
        // atan2 is the first two-argument function here; calls whose argument count differs from
        // the one given are not treated as this function.
        if (!UserDefinitions.IsUserDefinedFunction("atan2", 2))
        {
            string pythonName = "math.atan2";
            CallConverter.ReplaceFunction(ref line, "atan2", pythonName, 2);
            CallConverter.ReplaceFunction(ref line, "std::atan2", pythonName, 2);
        }
        if (!UserDefinitions.IsUserDefinedFunction("ceil", 1))
        {
            string pythonName = "math.ceil";
            CallConverter.ReplaceFunction(ref line, "ceil", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::ceil", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("cos", 1))
        {
            string pythonName = "math.cos";
            CallConverter.ReplaceFunction(ref line, "cos", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::cos", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("cosh", 1))
        {
            string pythonName = "math.cosh";
            CallConverter.ReplaceFunction(ref line, "cosh", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::cosh", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("exp", 1))
        {
            string pythonName = "math.exp";
            CallConverter.ReplaceFunction(ref line, "exp", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::exp", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("expm1", 1))
        {
            string pythonName = "math.expm1";
            CallConverter.ReplaceFunction(ref line, "expm1", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::expm1", pythonName, 1);
        }
        // fabs goes to the built-in abs as well, as do labs and fabsf further down.
        if (!UserDefinitions.IsUserDefinedFunction("fabs", 1))
        {
            string pythonName = "abs";
            CallConverter.ReplaceFunction(ref line, "fabs", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::fabs", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("floor", 1))
        {
            string pythonName = "math.floor";
            CallConverter.ReplaceFunction(ref line, "floor", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::floor", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("fmod", 2))
        {
            string pythonName = "math.fmod";
            CallConverter.ReplaceFunction(ref line, "fmod", pythonName, 2);
            CallConverter.ReplaceFunction(ref line, "std::fmod", pythonName, 2);
        }
        if (!UserDefinitions.IsUserDefinedFunction("hypot", 2))
        {
            string pythonName = "math.hypot";
            CallConverter.ReplaceFunction(ref line, "hypot", pythonName, 2);
            CallConverter.ReplaceFunction(ref line, "std::hypot", pythonName, 2);
        }
        // isfinite is handled by a hand-written loop rather than ReplaceFunction: the std:: prefix
        // is stripped first, then each isfinite( call with one non-empty top-level argument gets
        // math. put in front.
        if (!UserDefinitions.IsUserDefinedFunction("isfinite", 1))
        {
            line = TextUtils.ReplaceWord(line, "std::isfinite", "isfinite", true, true);
            int position = -1;
            while ((position = TextUtils.IndexOfWord(line, "isfinite(", position + 1, true)) > -1)
            {
                if (AppCore.IsCancelled)
                    return;
                int openParen = line.IndexOf('(', position);
                int closeParen = Brackets.FindClosingBracket(line, openParen);
                if (closeParen > -1)
                {
                    string argument = Brackets.GetInnerText(line, openParen, closeParen);
                    // ReplaceRange covers only the 8 characters of the name, so the argument list
                    // and parentheses stay exactly where they were.
                    if (argument.Length > 0 && TextUtils.SplitOutsideBrackets(argument, ',', false).Count == 1)
                        line = StringUtils.ReplaceRange(line, position, "isfinite".Length, "math.isfinite");
                }
            }
        }
        if (!UserDefinitions.IsUserDefinedFunction("isinf", 1))
        {
            string pythonName = "math.isinf";
            CallConverter.ReplaceFunction(ref line, "isinf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::isinf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("isnan", 1))
        {
            string pythonName = "math.isnan";
            CallConverter.ReplaceFunction(ref line, "isnan", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::isnan", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("labs", 1))
        {
            string pythonName = "abs";
            CallConverter.ReplaceFunction(ref line, "labs", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::labs", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("log", 1))
        {
            string pythonName = "math.log";
            CallConverter.ReplaceFunction(ref line, "log", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::log", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("log10", 1))
        {
            string pythonName = "math.log10";
            CallConverter.ReplaceFunction(ref line, "log10", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::log10", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("log1p", 1))
        {
            string pythonName = "math.log1p";
            CallConverter.ReplaceFunction(ref line, "log1p", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::log1p", pythonName, 1);
        }
        // __max and __min have no std:: spelling, so only the bare name is renamed to the built-in
        // max or min.
        if (!UserDefinitions.IsUserDefinedFunction("__max", 2))
        {
            string pythonName = "max";
            CallConverter.ReplaceFunction(ref line, "__max", pythonName, 2);
        }
        // max and min are converted only in their two-argument form.
        if (!UserDefinitions.IsUserDefinedFunction("max", 2))
        {
            string pythonName = "max";
            CallConverter.ReplaceFunction(ref line, "max", pythonName, 2);
            CallConverter.ReplaceFunction(ref line, "std::max", pythonName, 2);
        }
        if (!UserDefinitions.IsUserDefinedFunction("__min", 2))
        {
            string pythonName = "min";
            CallConverter.ReplaceFunction(ref line, "__min", pythonName, 2);
        }
        if (!UserDefinitions.IsUserDefinedFunction("min", 2))
        {
            string pythonName = "min";
            CallConverter.ReplaceFunction(ref line, "min", pythonName, 2);
            CallConverter.ReplaceFunction(ref line, "std::min", pythonName, 2);
        }
        if (!UserDefinitions.IsUserDefinedFunction("pow", 2))
        {
            string pythonName = "math.pow";
            CallConverter.ReplaceFunction(ref line, "pow", pythonName, 2);
            CallConverter.ReplaceFunction(ref line, "std::pow", pythonName, 2);
        }
        if (!UserDefinitions.IsUserDefinedFunction("remainder", 2))
        {
            string pythonName = "math.remainder";
            CallConverter.ReplaceFunction(ref line, "remainder", pythonName, 2);
            CallConverter.ReplaceFunction(ref line, "std::remainder", pythonName, 2);
        }
        // Python's built-in round keeps the name, so only the std:: prefix needs removing and no
        // call matching is done.
        if (!UserDefinitions.IsUserDefinedFunction("round", 1))
            line = TextUtils.ReplaceWord(line, "std::round", "round", true, true);
        // lround and llround are first stripped of std::, then each call whose closing parenthesis
        // is found has just its name changed to round; unmatched calls keep the C++ name.
        if (!UserDefinitions.IsUserDefinedFunction("lround", 1))
        {
            line = TextUtils.ReplaceWord(line, "std::lround", "lround", true, true);
            int position = -1;
            while ((position = TextUtils.IndexOfWord(line, "lround(", position + 1, true)) > -1)
            {
                if (AppCore.IsCancelled)
                    return;
                int openParen = line.IndexOf('(', position);
                if (Brackets.FindClosingBracket(line, openParen) > -1)
                    line = StringUtils.ReplaceRange(line, position, "lround".Length, "round");
            }
        }
        if (!UserDefinitions.IsUserDefinedFunction("llround", 1))
        {
            line = TextUtils.ReplaceWord(line, "std::llround", "llround", true, true);
            int position = -1;
            while ((position = TextUtils.IndexOfWord(line, "llround(", position + 1, true)) > -1)
            {
                if (AppCore.IsCancelled)
                    return;
                int openParen = line.IndexOf('(', position);
                if (Brackets.FindClosingBracket(line, openParen) > -1)
                    line = StringUtils.ReplaceRange(line, position, "llround".Length, "round");
            }
        }
        if (!UserDefinitions.IsUserDefinedFunction("sin", 1))
        {
            string pythonName = "math.sin";
            CallConverter.ReplaceFunction(ref line, "sin", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::sin", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("sinh", 1))
        {
            string pythonName = "math.sinh";
            CallConverter.ReplaceFunction(ref line, "sinh", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::sinh", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("sqrt", 1))
        {
            string pythonName = "math.sqrt";
            CallConverter.ReplaceFunction(ref line, "sqrt", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::sqrt", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("tan", 1))
        {
            string pythonName = "math.tan";
            CallConverter.ReplaceFunction(ref line, "tan", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::tan", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("tanh", 1))
        {
            string pythonName = "math.tanh";
            CallConverter.ReplaceFunction(ref line, "tanh", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::tanh", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("trunc", 1))
        {
            string pythonName = "math.trunc";
            CallConverter.ReplaceFunction(ref line, "trunc", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::trunc", pythonName, 1);
        }
        // From here on come the float versions of the functions above; each one maps to the same
        // Python function as its double counterpart, for example acosf to math.acos.
        if (!UserDefinitions.IsUserDefinedFunction("acosf", 1))
        {
            string pythonName = "math.acos";
            CallConverter.ReplaceFunction(ref line, "acosf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::acosf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("asinf", 1))
        {
            string pythonName = "math.asin";
            CallConverter.ReplaceFunction(ref line, "asinf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::asinf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("atanf", 1))
        {
            string pythonName = "math.atan";
            CallConverter.ReplaceFunction(ref line, "atanf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::atanf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("atan2f", 2))
        {
            string pythonName = "math.atan2";
            CallConverter.ReplaceFunction(ref line, "atan2f", pythonName, 2);
            CallConverter.ReplaceFunction(ref line, "std::atan2f", pythonName, 2);
        }
        if (!UserDefinitions.IsUserDefinedFunction("ceilf", 1))
        {
            string pythonName = "math.ceil";
            CallConverter.ReplaceFunction(ref line, "ceilf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::ceilf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("cosf", 1))
        {
            string pythonName = "math.cos";
            CallConverter.ReplaceFunction(ref line, "cosf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::cosf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("coshf", 1))
        {
            string pythonName = "math.cosh";
            CallConverter.ReplaceFunction(ref line, "coshf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::coshf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("expf", 1))
        {
            string pythonName = "math.exp";
            CallConverter.ReplaceFunction(ref line, "expf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::expf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("expm1f", 1))
        {
            string pythonName = "math.expm1";
            CallConverter.ReplaceFunction(ref line, "expm1f", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::expm1f", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("fabsf", 1))
        {
            string pythonName = "abs";
            CallConverter.ReplaceFunction(ref line, "fabsf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::fabsf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("floorf", 1))
        {
            string pythonName = "math.floor";
            CallConverter.ReplaceFunction(ref line, "floorf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::floorf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("fmodf", 2))
        {
            string pythonName = "math.fmod";
            CallConverter.ReplaceFunction(ref line, "fmodf", pythonName, 2);
            CallConverter.ReplaceFunction(ref line, "std::fmodf", pythonName, 2);
        }
        if (!UserDefinitions.IsUserDefinedFunction("hypotf", 2))
        {
            string pythonName = "math.hypot";
            CallConverter.ReplaceFunction(ref line, "hypotf", pythonName, 2);
            CallConverter.ReplaceFunction(ref line, "std::hypotf", pythonName, 2);
        }
        if (!UserDefinitions.IsUserDefinedFunction("logf", 1))
        {
            string pythonName = "math.log";
            CallConverter.ReplaceFunction(ref line, "logf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::logf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("log10f", 1))
        {
            string pythonName = "math.log10";
            CallConverter.ReplaceFunction(ref line, "log10f", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::log10f", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("log1pf", 1))
        {
            string pythonName = "math.log1p";
            CallConverter.ReplaceFunction(ref line, "log1pf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::log1pf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("powf", 2))
        {
            string pythonName = "math.pow";
            CallConverter.ReplaceFunction(ref line, "powf", pythonName, 2);
            CallConverter.ReplaceFunction(ref line, "std::powf", pythonName, 2);
        }
        if (!UserDefinitions.IsUserDefinedFunction("remainderf", 2))
        {
            string pythonName = "math.remainder";
            CallConverter.ReplaceFunction(ref line, "remainderf", pythonName, 2);
            CallConverter.ReplaceFunction(ref line, "std::remainderf", pythonName, 2);
        }
        // roundf is replaced by word without checking for a call or its arguments, unlike most
        // entries here.
        if (!UserDefinitions.IsUserDefinedFunction("roundf", 1))
        {
            line = TextUtils.ReplaceWord(line, "roundf", "round", true, true);
            line = TextUtils.ReplaceWord(line, "std::roundf", "round", true, true);
        }
        if (!UserDefinitions.IsUserDefinedFunction("sinf", 1))
        {
            string pythonName = "math.sin";
            CallConverter.ReplaceFunction(ref line, "sinf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::sinf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("sinhf", 1))
        {
            string pythonName = "math.sinh";
            CallConverter.ReplaceFunction(ref line, "sinhf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::sinhf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("sqrtf", 1))
        {
            string pythonName = "math.sqrt";
            CallConverter.ReplaceFunction(ref line, "sqrtf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::sqrtf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("tanf", 1))
        {
            string pythonName = "math.tan";
            CallConverter.ReplaceFunction(ref line, "tanf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::tanf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("tanhf", 1))
        {
            string pythonName = "math.tanh";
            CallConverter.ReplaceFunction(ref line, "tanhf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::tanhf", pythonName, 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("truncf", 1))
        {
            string pythonName = "math.trunc";
            CallConverter.ReplaceFunction(ref line, "truncf", pythonName, 1);
            CallConverter.ReplaceFunction(ref line, "std::truncf", pythonName, 1);
        }
    }
    /// <summary>
    /// Maps std::to_string, std::to_wstring and the sto* parsers to Python str, int and float. When
    /// the std namespace is imported each bare name is first qualified with std:: across the whole
    /// line, so one ReplaceFunction call on the qualified name then handles both spellings. Each
    /// function is skipped if the user defined a one-argument function of that name.
    /// </summary>
    public static void ConvertStringConversionFunctions(ref string line)
    {
        bool stdImported = UsingDirectives.IsStdImported("");
        if (!UserDefinitions.IsUserDefinedFunction("to_string", 1))
        {
            if (stdImported)
                line = TextUtils.ReplaceWord(line, "to_string", "std::to_string", true, true);
            // Both to_string and to_wstring map to str, since Python has a single string type.
            CallConverter.ReplaceFunction(ref line, "std::to_string", "str", 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("to_wstring", 1))
        {
            if (stdImported)
                line = TextUtils.ReplaceWord(line, "to_wstring", "std::to_wstring", true, true);
            CallConverter.ReplaceFunction(ref line, "std::to_wstring", "str", 1);
        }
        // All the integer parsers, signed or unsigned and of any width, become int; stof, stod and
        // stold become float.
        if (!UserDefinitions.IsUserDefinedFunction("stoi", 1))
        {
            if (stdImported)
                line = TextUtils.ReplaceWord(line, "stoi", "std::stoi", true, true);
            CallConverter.ReplaceFunction(ref line, "std::stoi", "int", 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("stol", 1))
        {
            if (stdImported)
                line = TextUtils.ReplaceWord(line, "stol", "std::stol", true, true);
            CallConverter.ReplaceFunction(ref line, "std::stol", "int", 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("stoll", 1))
        {
            if (stdImported)
                line = TextUtils.ReplaceWord(line, "stoll", "std::stoll", true, true);
            CallConverter.ReplaceFunction(ref line, "std::stoll", "int", 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("stoul", 1))
        {
            if (stdImported)
                line = TextUtils.ReplaceWord(line, "stoul", "std::stoul", true, true);
            CallConverter.ReplaceFunction(ref line, "std::stoul", "int", 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("stoull", 1))
        {
            if (stdImported)
                line = TextUtils.ReplaceWord(line, "stoull", "std::stoull", true, true);
            CallConverter.ReplaceFunction(ref line, "std::stoull", "int", 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("stof", 1))
        {
            if (stdImported)
                line = TextUtils.ReplaceWord(line, "stof", "std::stof", true, true);
            CallConverter.ReplaceFunction(ref line, "std::stof", "float", 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("stod", 1))
        {
            if (stdImported)
                line = TextUtils.ReplaceWord(line, "stod", "std::stod", true, true);
            CallConverter.ReplaceFunction(ref line, "std::stod", "float", 1);
        }
        if (!UserDefinitions.IsUserDefinedFunction("stold", 1))
        {
            if (stdImported)
                line = TextUtils.ReplaceWord(line, "stold", "std::stold", true, true);
            CallConverter.ReplaceFunction(ref line, "std::stold", "float", 1);
        }
    }
    /// <summary>
    /// Rewrites pair access on the pair variable name: name.first and name.second become name[0]
    /// and name[1], and get&lt;N&gt;(name) or get&lt;T&gt;(name), with or without std::, become
    /// name[0] or name[1]. typeName is the C++ pair type, used to resolve get by element type. When
    /// a get call is replaced, start and end are moved to where the name now begins in the
    /// rewritten text.
    /// </summary>
    public static void ConvertPairMember(ref string line, string name, string typeName, ref int start, ref int end)
    {
        if (end < line.Length)
        {
            if (TextUtils.StartsWithAt(line, end, ".first", false, true))
                line = StringUtils.ReplaceRange(line, end, ".first".Length, "[0]");
            else if (TextUtils.StartsWithAt(line, end, ".second", false, true))
                line = StringUtils.ReplaceRange(line, end, ".second".Length, "[1]");
            // The get form requires the name to be the whole argument, with '(' as the nearest
            // non-space character before it and ')' as the nearest after. Because a .first or
            // .second rewrite leaves '[' at end, this branch can only fire when the name had no
            // member suffix.
            if (start > 0 && TextUtils.PreviousNonSpaceChar(line, start - 1) == '(' && TextUtils.NextNonSpaceChar(line, end) == ')')
            {
                int openParen = line.LastIndexOf('(', start - 1);
                int closeParen = line.IndexOf(')', end);
                // The character before the call's '(' must be '>', meaning the call has a template
                // argument list such as get<1>.
                if (openParen > 0 && TextUtils.PreviousNonSpaceChar(line, openParen - 1) == '>')
                {
                    int angleEnd = line.LastIndexOf('>', openParen - 1);
                    int angleStart = Brackets.FindOpeningAngleBracket(line, angleEnd);
                    if (angleStart > -1)
                    {
                        int getStart = -1;
                        // std::get is tested before plain get because "std::get" also ends in
                        // "get"; matching the short form first would leave std:: in front of the
                        // result.
                        if (TextUtils.EndsWithAt(line, angleStart - 1, "std::get", true, true))
                            getStart = StringUtils.LastIndexOfOrdinal(line, "std::get", angleStart - 1);
                        else if (TextUtils.EndsWithAt(line, angleStart - 1, "get", true, true))
                            getStart = StringUtils.LastIndexOfOrdinal(line, "get", angleStart - 1);
                        if (getStart > -1)
                        {
                            // The template argument text comes from the angle group including both
                            // brackets, so for get<1> index is "1".
                            string index = TemplateUtils.GetTemplateArgumentsText(line.Substring(angleStart, 1 + angleEnd - angleStart));
                            if (index == "0" || index == "1")
                            {
                                // The replaced span runs from the g of get, or the s of std::,
                                // through the closing parenthesis; for "x = std::get<1>(p)" the
                                // result is "x = p[1]".
                                if (index == "0")
                                    line = StringUtils.ReplaceRange(line, getStart, 1 + closeParen - getStart, name + "[0]");
                                else if (index == "1")
                                    line = StringUtils.ReplaceRange(line, getStart, 1 + closeParen - getStart, name + "[1]");
                                // The name now starts where the get call started, so start and end
                                // are reset there for the caller.
                                start = getStart;
                                end = start + name.Length;
                                return;
                            }
                            // A type-based get picks the slot whose pair argument text equals the
                            // requested type; with typeName pair<int, string>, get<string>(p)
                            // becomes p[1]. If neither slot matches, the method returns with the
                            // line and positions unchanged.
                            string firstType = TemplateUtils.GetTemplateArgument(typeName, 0);
                            string secondType = TemplateUtils.GetTemplateArgument(typeName, 1);
                            if (index == firstType)
                                line = StringUtils.ReplaceRange(line, getStart, 1 + closeParen - getStart, name + "[0]");
                            else if (index == secondType)
                                line = StringUtils.ReplaceRange(line, getStart, 1 + closeParen - getStart, name + "[1]");
                            else
                                return;
                            start = getStart;
                            end = start + name.Length;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Turns std::make_pair(a, b) into the tuple (a, b). A bare make_pair imported by a using
    /// directive is qualified first, so the loop only has to look for the qualified spelling. Calls
    /// with other than two top-level arguments, or with no arguments, are left unchanged.
    /// </summary>
    public static void ConvertMakePair(ref string line)
    {
        if (UsingDirectives.IsStdImported("make_pair"))
            line = TextUtils.ReplaceWord(line, "make_pair", "std::make_pair", true, true);
        int position = -1;
        // Searching again from position + 1 moves past the text just rewritten; the tuple starts
        // with '(' and no longer contains the pattern.
        while ((position = TextUtils.IndexOfWord(line, "std::make_pair(", position + 1, true)) > -1)
        {
            if (AppCore.IsCancelled)
                return;
            int openParen = line.IndexOf('(', position);
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen > -1)
            {
                string arguments = Brackets.GetInnerText(line, openParen, closeParen);
                if (arguments.Length > 0 && TextUtils.SplitOutsideBrackets(arguments, ',', false).Count == 2)
                    line = StringUtils.ReplaceRange(line, position, 1 + closeParen - position, "(" + arguments + ")");
            }
        }
    }
    /// <summary>
    /// Rewrites name.erase(...) as Python slicing. The caller has already turned the statement into
    /// "name = name.erase(...)", and start and end span the name on the right-hand side. With one
    /// argument n the result keeps characters before n: s.erase(2) becomes s[0:2]. With two
    /// arguments off and cnt the result is the text before off joined to the text after off + cnt.
    /// </summary>
    private static void ConvertStringErase(ref string line, string name, int start, int end)
    {
        int openParen = line.IndexOf('(', end);
        int closeParen = Brackets.FindClosingBracket(line, openParen);
        if (closeParen > -1)
        {
            string argumentText = Brackets.GetInnerText(line, openParen, closeParen);
            if (argumentText.Length > 0)
            {
                List<string> arguments = TextUtils.SplitOutsideBrackets(argumentText, ',', false);
                // The one-argument form replaces from end, so the name stays and only ".erase(n)"
                // becomes "[0:n]".
                if (arguments.Count == 1)
                    line = StringUtils.ReplaceRange(line, end, 1 + closeParen - end, "[0:" + arguments[0].Trim() + "]");
                else if (arguments.Count == 2)
                {
                    // When a '.' follows the call, the joined result is wrapped in parentheses so
                    // a chained member applies to the whole concatenation.
                    bool followedByMember = closeParen + 1 < line.Length && TextUtils.NextNonSpaceChar(line, closeParen + 1) == '.';
                    int offset = NumberUtils.ParseInt(arguments[0].Trim()), count = NumberUtils.ParseInt(arguments[1].Trim());
                    string eraseEnd;
                    // Two positive integer literals are added here: erase(2, 3) gives s[0:2] +
                    // s[5:]. Other values, including an offset of 0, go through the text form
                    // below, so erase(0, 3) gives an end of "0 + 3".
                    if (offset > 0 && count > 0)
                        eraseEnd = (offset + count).ToString();
                    else
                    {
                        eraseEnd = arguments[0].Trim() + " + " + arguments[1].Trim();
                        // A whitespace-free end text that finishes in "-1+1" has the "-1 + 1" pair
                        // cancelled: erase(k - 1, 1) first builds "k - 1 + 1", and cutting at the
                        // last '-' leaves "k", giving s[0:k - 1] + s[k:].
                        if (StringUtils.EndsWithOrdinal(StringUtils.RemoveWhitespace(eraseEnd), "-1+1"))
                        {
                            int minusPos = eraseEnd.LastIndexOf('-');
                            eraseEnd = eraseEnd.Substring(0, minusPos).TrimEnd();
                        }
                    }
                    if (followedByMember)
                    {
                        line = StringUtils.ReplaceRange(line, start, 1 + closeParen - start, "(" + name + "[0:" + arguments[0].Trim() + "] + " + name + "[" + eraseEnd + ":])");
                        return;
                    }
                    line = StringUtils.ReplaceRange(line, start, 1 + closeParen - start, name + "[0:" + arguments[0].Trim() + "] + " + name + "[" + eraseEnd + ":]");
                }
            }
        }
    }
    /// <summary>
    /// Converts the first call of the given printf-style function found outside string literals,
    /// returning true only when the call was rewritten. A single argument becomes python_print(arg,
    /// end = "") so no newline is added; with more arguments the format string is turned into
    /// Python .format() text and the remaining arguments are passed to it. A format argument that
    /// is not a string literal makes the method return false and leave the line alone.
    /// </summary>
    private static bool ConvertPrintf(ref string line, string functionName)
    {
        int position = TextUtils.IndexOfOutsideStrings(line, functionName, 0, true);
        if (position > -1)
        {
            // Only a name followed by '(' counts as a call; a function-pointer mention is left
            // alone.
            if (TextUtils.NextNonSpaceChar(line, position + functionName.Length) == '(')
            {
                int openParen = line.IndexOf('(', position);
                int closeParen = Brackets.FindClosingBracket(line, openParen);
                if (closeParen == -1)
                    return false;
                string argumentText = Brackets.GetInnerText(line, openParen, closeParen);
                if (argumentText.Length == 0)
                    return false;
                List<string> arguments = TextUtils.SplitOutsideBrackets(argumentText, ',', false);
                if (arguments.Count == 1)
                {
                    // The end argument is inserted before the name is renamed; the rename changes
                    // the line's length and would move closeParen.
                    line = line.Insert(closeParen, ", end = \"\"");
                    line = StringUtils.ReplaceRange(line, position, functionName.Length, "python_print");
                    return true;
                }
                if(arguments.Count < 2 && StringUtils.IndexOfOrdinal(arguments[0], "%%") == -1)
                    return false;
                string format = arguments[0].Trim();
                // Only a literal format starting with a double quote can be rewritten, since
                // ConvertFormatString works on the quoted text itself.
                if (!StringUtils.StartsWithOrdinal(format, "\""))
                    return false;
                // For printf("%d\n", x) the result is python_print("{0:d}\n".format(x), end = ""),
                // with ConvertFormatString producing "{0:d}" from "%d".
                string pythonFormat = ConvertFormatString(format), replacement = "python_print(" + pythonFormat + ".format(";
                for (int index = 1; index < arguments.Count; index++)
                {
                    if (index > 1)
                        replacement += ", ";
                    replacement += arguments[index].Trim();
                }
                replacement += "), end = \"\")";
                line = StringUtils.ReplaceRange(line, position, 1 + closeParen - position, replacement);
                return true;
            }
            return false;
        }
        return false;
    }
    /// <summary>
    /// Converts a call of the given sprintf-style function when it is the whole statement, when it
    /// is assigned with "var = sprintf(...)", or when it is accumulated with "var = var +
    /// sprintf(...)". The formatted text is assigned to the buffer argument; when the call's result
    /// was assigned, the line is cut back to the buffer assignment and a new line setting the
    /// variable to len(buffer) is inserted after it in lines, and lineIndex is advanced to it.
    /// Names ending in _s are treated as having a size argument between the buffer and the format.
    /// </summary>
    private static void ConvertSprintf(ref string line, string functionName, List<string> lines, ref int lineIndex, bool assignmentAllowed)
    {
        int position = TextUtils.IndexOfOutsideStrings(line, functionName, 0, true);
        if (position > -1)
        {
            bool atLineStart = TextUtils.StartsWithAt(line, 0, functionName, true, true);
            bool resultAssigned = false;
            string resultVariable = "";
            if (!atLineStart)
            {
                // A call that is not at line start is converted only when it stands right after
                // '=' or '+', since those are the only positions whose result can be turned into a
                // length.
                char previousChar = TextUtils.PreviousNonSpaceChar(line, position - 1);
                if (previousChar == '=')
                {
                    int equalsPos = line.LastIndexOf('=', position);
                    string target = line.Substring(0, equalsPos).Trim();
                    // assignmentAllowed lets targets through that are not plain identifiers, such
                    // as member or element expressions; otherwise the target must be a single
                    // identifier.
                    if (assignmentAllowed || Identifiers.IsIdentifier(target))
                    {
                        resultAssigned = true;
                        resultVariable = target;
                    }
                }
                else if (previousChar == '+')
                {
                    int plusPos = line.LastIndexOf('+', position);
                    int assignPos = line.LastIndexOf('=', plusPos);
                    if (assignPos > -1)
                    {
                        string variable = line.Substring(assignPos + 1, plusPos - assignPos - 1).Trim();
                        // The accumulating form is recognised by comparing the whitespace-free
                        // text before '+' with "var=var", so "n = n + sprintf(...)" qualifies and
                        // "n = m + sprintf(...)" does not.
                        if (StringUtils.RemoveWhitespace(line.Substring(0, plusPos)) == variable + "=" + variable)
                        {
                            if (assignmentAllowed || Identifiers.IsIdentifier(variable))
                            {
                                resultAssigned = true;
                                resultVariable = variable;
                            }
                        }
                    }
                }
            }
            if ((atLineStart || resultAssigned) && TextUtils.NextNonSpaceChar(line, position + functionName.Length) == '(')
            {
                int openParen = line.IndexOf('(', position);
                int closeParen = Brackets.FindClosingBracket(line, openParen);
                if (closeParen == -1)
                    return;
                string argumentText = Brackets.GetInnerText(line, openParen, closeParen);
                if (argumentText.Length == 0)
                    return;
                List<string> arguments = TextUtils.SplitOutsideBrackets(argumentText, ',', false);
                // With no values to format the call is a plain copy: sprintf(buf, "hi") at
                // statement start becomes buf = "hi";, and sprintf_s(buf, size, "hi") becomes the
                // same with the size argument dropped. In an assignment these forms go on to the
                // general path below.
                if (!functionName.EndsWith("_s"))
                {
                    if (arguments.Count == 2)
                    {
                        if (atLineStart)
                        {
                            line = TextUtils.GetIndentation(line) + arguments[0].Trim() + " = " + arguments[1].Trim() + ";";
                            return;
                        }
                    }
                }
                else if (arguments.Count == 3)
                {
                    if(atLineStart)
                    {
                        line = TextUtils.GetIndentation(line) + arguments[0].Trim() + " = " + arguments[2].Trim() + ";";
                        return;
                    }
                }
                string format;
                int firstValueIndex;
                // The format is the second argument for plain names and the third for _s names,
                // and the values to format start right after it.
                if (!functionName.EndsWith("_s"))
                {
                    format = arguments[1].Trim();
                    firstValueIndex = 2;
                }
                else
                {
                    format = arguments[2].Trim();
                    firstValueIndex = 3;
                }
                string replacement = ConvertFormatString(format) + ".format(";
                for (int index = firstValueIndex; index < arguments.Count; index++)
                {
                    if (index > firstValueIndex)
                        replacement += ", ";
                    replacement += arguments[index].Trim();
                }
                replacement += ")";
                
                string buffer = arguments[0].Trim();
                // A leading address-of is stripped from the buffer text so the assignment targets
                // the variable itself.
                buffer = ExpressionUtils.StripAddressOf(buffer);
                bool appended = false;
                // A buffer written as "buf + off" means writing at an offset: the text before off
                // is kept and the formatted string is added after it, so sprintf(buf + n, "%d", x)
                // becomes buf = buf[0:n] + "{0:d}".format(x).
                int plusIndex = TextUtils.IndexOfOutsideStrings(buffer, '+', 0);
                if (plusIndex > -1)
                {
                    string bufferName = buffer.Substring(0, plusIndex).Trim();
                    if (Identifiers.IsIdentifier(bufferName))
                    {
                        appended = true;
                        string offset = buffer.Substring(plusIndex + 1).Trim();
                        replacement = bufferName + " = " + bufferName + "[0:" + offset + "] + " + replacement;
                        buffer = bufferName;
                    }
                }
                if (!appended)
                    replacement = buffer + " = " + replacement;
                line = StringUtils.ReplaceRange(line, position, 1 + closeParen - position, replacement);
                if (resultAssigned)
                {
                    // Everything before the call, such as "n = " or "n = n + ", is dropped so the
                    // line keeps only the buffer assignment, and the length assignment goes on the
                    // inserted line.
                    line = TextUtils.GetIndentation(line) + line.Substring(position);
                    lineIndex++;
                    lines.Insert(lineIndex, TextUtils.IndentUnit + resultVariable + " = len(" + buffer + ");");
                }
            }
        }
    }
    /// <summary>
    /// Parses one printf conversion specifier starting at the '%' at percentIndex and reports its
    /// parts through the out parameters. A first pass handles the positional form "%N$": the digits
    /// set argumentNumber and are removed from format together with the '$', which is why format is
    /// by ref. A second pass reads flags, width, precision and conversion; the length modifiers l,
    /// L and h are skipped. specifierEnd is the index of the conversion character, or -1 if none
    /// was found; isString is left false for the caller to set.
    /// </summary>
    private static void ParseFormatSpecifier(ref string format, int percentIndex, int defaultArgumentNumber, out int specifierEnd, out bool leftAlign, out int argumentNumber, out string width, out string precision, out bool zeroPad, out bool isString, out char conversion)
    {
        specifierEnd = -1;
        leftAlign = false;
        argumentNumber = defaultArgumentNumber;
        width = "";
        precision = "";
        zeroPad = false;
        isString = false;
        conversion = '\0';
        for (int index = percentIndex + 1; index < format.Length; index++)
        {
            // The first non-digit ends the scan; only a '$' there makes the digits an argument
            // number, so a plain width such as the 5 in "%5d" is left for the second pass.
            if (!char.IsDigit(format[index]))
            {
                if (format[index] == '$')
                {
                    argumentNumber = NumberUtils.ParseInt(format.Substring(percentIndex + 1, index - percentIndex - 1));
                    // For "%2$d", index is percentIndex + 2, argumentNumber becomes 2 and the two
                    // characters "2$" are removed, leaving "%d" for the second pass.
                    format = format.Remove(percentIndex + 1, index - percentIndex);
                }
                break;
            }
        }
        bool inWidth = true, inPrecision = false, inConversion = false;
        for (int position = percentIndex + 1; percentIndex < format.Length; position++)
        {
            if (inWidth)
            {
                if (format[position] == '-')
                {
                    leftAlign = true;
                    continue;
                }
                // A '0' counts as the zero-pad flag only directly after the '%'; any later '0' is
                // taken as a width digit.
                if (position == percentIndex + 1 && format[position] == '0')
                {
                    zeroPad = true;
                    continue;
                }
                if (format[position] == '.')
                {
                    inWidth = false;
                    inPrecision = true;
                    continue;
                }
                if (char.IsDigit(format[position]))
                {
                    width += format[position];
                    continue;
                }
                // The first character that is not a flag, '.', or digit ends the width part and is
                // tested as a possible conversion in the same iteration.
                inWidth = false;
                inConversion = true;
            }
            if (inPrecision)
            {
                if (char.IsDigit(format[position]))
                    precision += format[position];
                else
                {
                    // As with width, the first non-digit after the precision is tested as the
                    // conversion in the same iteration. For "%5.2f": '5' goes to width, '.'
                    // switches to precision, '2' goes to precision, and 'f' becomes the conversion
                    // with specifierEnd at percentIndex + 4.
                    inPrecision = false;
                    inConversion = true;
                }
            }
            // For "%ld" the 'l' ends the width part but is passed over here, and the next
            // character 'd' becomes the conversion.
            if (inConversion && format[position] != 'l' && format[position] != 'L' && format[position] != 'h')
            {
                specifierEnd = position;
                conversion = format[position];
                return;
            }
        }
    }
    /// <summary>
    /// Builds a Python format field such as "{0:&gt;5.2f}" from parsed specifier parts. A ':' is
    /// always added, even when nothing follows it. Zero padding goes in the fill position before
    /// the alignment character, since Python's format spec puts the fill before '&lt;' or '&gt;'.
    /// ConvertFormatString assembles its fields inline in the same order but adds the colon only
    /// when something follows it.
    /// </summary>
    public static string BuildFormatField(int argumentIndex, string width, char conversion, string precision, bool isString, bool leftAlign, bool zeroPad)
    {
        string field = "{" + argumentIndex.ToString();
        // Zero padding with the f conversion raises a warning, but the '0' fill is still written
        // below when a width is present.
        if (zeroPad && conversion == 'f')
            AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.FormatSpecifierZeroPaddingWithMinimumWidth);
        field += ":";
        if (width.Length > 0)
        {
            // The flags only take effect with a width: BuildFormatField(0, "5", 'd', "", false,
            // false, true) gives "{0:0>5d}".
            if (zeroPad)
                field += "0";
            if (leftAlign)
                field += "<";
            else
                field += ">";
            field += width;
        }
        if (precision.Length > 0)
        {
            // A precision on a string sets a maximum width in C, which this field has no way to
            // express, so it is dropped with a warning instead.
            if (isString)
                AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.CantSetMaximumStringWidthInFormatSpecifier);
            else
                field = field + "." + precision;
        }
        if (conversion != 0)
            field += conversion;
        return field += "}";
    }
    /// <summary>
    /// Turns a quoted printf format into a Python str.format template. Literal braces are doubled
    /// first so they survive .format(); then each '%' is handled from left to right: "%%" collapses
    /// to a single '%', and every other specifier becomes a "{n...}" field numbered from 0. For
    /// "%s=%5.2f" the result is "{0}={1:&gt;5.2f}". An unsupported conversion causes a warning and
    /// the original format is returned with no changes at all; on cancellation the result is an
    /// empty string.
    /// </summary>
    private static string ConvertFormatString(string format)
    {
        string result = format;
        result = result.Replace("{", "{{");
        result = result.Replace("}", "}}");
        for (int nextArgument = 1, percentIndex = -1; (percentIndex = result.IndexOf('%', percentIndex + 1)) > -1;)
        {
            if (AppCore.IsCancelled)
                return "";
            // A '%' that is the last character of the text has nothing after it and is left as it
            // is.
            if (percentIndex + 1 < result.Length)
            {
                // Removing the second '%' keeps one; the next search starts one past it, so the
                // kept '%' is not read as the start of another specifier.
                if (result[percentIndex + 1] == '%')
                    result = result.Remove(percentIndex + 1, 1);
                else
                {
                    // nextArgument is passed as the default, so a positional "%N$" form overrides
                    // the number for this field only.
                    ParseFormatSpecifier(ref result, percentIndex, nextArgument, out int specifierEnd, out bool leftAlign, out int argumentNumber, out string width, out string precision, out bool zeroPad, out bool isString, out char conversion);
                    char pythonConversion;
                    switch (conversion)
                    {
                        // When no conversion character was found, no type letter is added to the
                        // field.
                        case '\0':
                            pythonConversion = '\0';
                            break;
                        case 'd':
                            pythonConversion = 'd';
                            break;
                        // Character and string conversions get no type letter, since Python
                        // formats the value as given; isString is set so that a precision is
                        // refused with a warning below.
                        case 'c':
                        case 'C':
                        case 's':
                            pythonConversion = '\0';
                            isString = true;
                            break;
                        case 'e':
                            pythonConversion = 'e';
                            break;
                        case 'E':
                            pythonConversion = 'E';
                            break;
                        case 'f':
                            pythonConversion = 'f';
                            break;
                        case 'g':
                            pythonConversion = 'g';
                            break;
                        case 'G':
                            pythonConversion = 'G';
                            break;
                        case 'x':
                            pythonConversion = 'x';
                            break;
                        case 'X':
                            pythonConversion = 'X';
                            break;
                        // Any other conversion, including i, u, o and p, has no mapping here and
                        // stops the whole conversion.
                        default:
                            AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.FormatSpecifierCannotBeConverted);
                            return format;
                    }
                    // printf numbers arguments from 1 while str.format numbers them from 0, so a
                    // first argument of 1 becomes field 0.
                    string field = "{" + (argumentNumber - 1).ToString();
                    // The colon is written only when something follows it, so a plain %s becomes
                    // "{0}" rather than "{0:}".
                    if (width.Length > 0 || pythonConversion != 0 || precision.Length > 0)
                    {
                        field += ":";
                        if (width.Length > 0)
                        {
                            if (zeroPad)
                                field += "0";
                            if (leftAlign)
                                field += "<";
                            else
                                field += ">";
                            field += width;
                        }
                        if (precision.Length > 0)
                        {
                            if (isString)
                                AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.CantSetMaximumStringWidthInFormatSpecifier);
                            else
                                field = field + "." + precision;
                        }
                        if (pythonConversion != 0)
                            field += pythonConversion;
                    }
                    field += "}";
                    // The span replaced runs from the '%' through the conversion character, so any
                    // length modifiers such as l are dropped with it.
                    result = StringUtils.ReplaceRange(result, percentIndex, 1 + specifierEnd - percentIndex, field);
                    // The counter advances for every converted specifier, positional ones
                    // included.
                    nextArgument++;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Runs the stdio conversions on one line in a fixed order: the printf family, the sprintf
    /// family, puts, gets, cgets, getchar, getwchar, putchar and putwchar. Bare names are converted
    /// only under the std import, std:: names in every case. lines and lineIndex are passed to the
    /// sprintf conversions because those may insert a line after the current one and advance the
    /// index. handled is set to false and not changed here.
    /// </summary>
    public static void ConvertStdioFunctions(ref string line, List<string> lines, ref int lineIndex, bool assignmentAllowed, out bool handled)
    {
        handled = false;
        bool stdImported = UsingDirectives.IsStdImported("");
        if (stdImported)
        {
            // Each ConvertPrintf call rewrites at most the first call of that name on the line.
            ConvertPrintf(ref line, "printf");
            ConvertPrintf(ref line, "printf_s");
            ConvertPrintf(ref line, "wprintf");
            ConvertPrintf(ref line, "wprintf_s");
        }
        ConvertPrintf(ref line, "std::printf");
        ConvertPrintf(ref line, "std::printf_s");
        ConvertPrintf(ref line, "std::wprintf");
        ConvertPrintf(ref line, "std::wprintf_s");
        if (stdImported)
        {
            ConvertSprintf(ref line, "sprintf", lines, ref lineIndex, assignmentAllowed);
            ConvertSprintf(ref line, "sprintf_s", lines, ref lineIndex, assignmentAllowed);
            ConvertSprintf(ref line, "wsprintf", lines, ref lineIndex, assignmentAllowed);
            ConvertSprintf(ref line, "wsprintf_s", lines, ref lineIndex, assignmentAllowed);
        }
        ConvertSprintf(ref line, "std::sprintf", lines, ref lineIndex, assignmentAllowed);
        ConvertSprintf(ref line, "std::sprintf_s", lines, ref lineIndex, assignmentAllowed);
        ConvertSprintf(ref line, "std::wsprintf", lines, ref lineIndex, assignmentAllowed);
        ConvertSprintf(ref line, "std::wsprintf_s", lines, ref lineIndex, assignmentAllowed);
        // puts becomes python_print with its single argument, keeping the trailing newline that
        // puts adds.
        if (!UserDefinitions.IsUserDefinedFunction("puts", "std", 1))
        {
            if (stdImported)
                CallConverter.ReplaceFunction(ref line, "puts", "python_print", 1);
            CallConverter.ReplaceFunction(ref line, "std::puts", "python_print", 1);
        }
        // gets and cgets are delegated to InputOutputConverter, under the same user-definition and
        // std-import rules as the rest.
        if (!UserDefinitions.IsUserDefinedFunction("gets", "std", 1))
        {
            if (stdImported)
                InputOutputConverter.ConvertGets(ref line, "gets");
            InputOutputConverter.ConvertGets(ref line, "std::gets");
        }
        if (!UserDefinitions.IsUserDefinedFunction("cgets", "std", 1))
        {
            if (stdImported)
                InputOutputConverter.ConvertCgets(ref line, "cgets");
            InputOutputConverter.ConvertCgets(ref line, "std::cgets");
        }
        if (!UserDefinitions.IsUserDefinedFunction("getchar", "std", 0))
        {
            // getchar() becomes input().split(' ')[0], which reads a whole line and yields its
            // first space-separated token.
            if (stdImported)
                line = TextUtils.ReplaceWord(line, "getchar()", "input().split(' ')[0]", true, true);
            line = TextUtils.ReplaceWord(line, "std::getchar()", "input().split(' ')[0]", true, true);
        }
        if (!UserDefinitions.IsUserDefinedFunction("getwchar", "std", 0))
        {
            if (stdImported)
                line = TextUtils.ReplaceWord(line, "getwchar()", "input().split(' ')[0]", true, true);
            line = TextUtils.ReplaceWord(line, "std::getwchar()", "input().split(' ')[0]", true, true);
        }
        // putchar becomes python_print(arg, end='') so no newline is added; only the first bare
        // call and the first std:: call on the line are converted, and only when each has exactly
        // one non-empty argument.
        if (!UserDefinitions.IsUserDefinedFunction("putchar", "std", 1))
        {
            if (stdImported)
            {
                int position = TextUtils.IndexOfWord(line, "putchar(", 0, true);
                if (position > -1)
                {
                    int openParen = line.IndexOf('(', position);
                    int closeParen = Brackets.FindClosingBracket(line, openParen);
                    if (closeParen > -1)
                    {
                        string argument = Brackets.GetInnerText(line, openParen, closeParen);
                        if (argument.Length > 0 && TextUtils.SplitOutsideBrackets(argument, ',', false).Count == 1)
                            line = StringUtils.ReplaceRange(line, position, 1 + closeParen - position, "python_print(" + argument + ", end='')");
                    }
                }
            }
            int stdPosition = TextUtils.IndexOfWord(line, "std::putchar(", 0, true);
            if (stdPosition > -1)
            {
                int stdOpenParen = line.IndexOf('(', stdPosition);
                int stdCloseParen = Brackets.FindClosingBracket(line, stdOpenParen);
                if (stdCloseParen > -1)
                {
                    string stdArgument = Brackets.GetInnerText(line, stdOpenParen, stdCloseParen);
                    if (stdArgument.Length > 0 && TextUtils.SplitOutsideBrackets(stdArgument, ',', false).Count == 1)
                        line = StringUtils.ReplaceRange(line, stdPosition, 1 + stdCloseParen - stdPosition, "python_print(" + stdArgument + ", end='')");
                }
            }
        }
        // putwchar is handled exactly like putchar above.
        if (!UserDefinitions.IsUserDefinedFunction("putwchar", "std", 1))
        {
            if (stdImported)
            {
                int position = TextUtils.IndexOfWord(line, "putwchar(", 0, true);
                if (position > -1)
                {
                    int openParen = line.IndexOf('(', position);
                    int closeParen = Brackets.FindClosingBracket(line, openParen);
                    if (closeParen > -1)
                    {
                        string argument = Brackets.GetInnerText(line, openParen, closeParen);
                        if (argument.Length > 0 && TextUtils.SplitOutsideBrackets(argument, ',', false).Count == 1)
                            line = StringUtils.ReplaceRange(line, position, 1 + closeParen - position, "python_print(" + argument + ", end='')");
                    }
                }
            }
            int stdPosition = TextUtils.IndexOfWord(line, "std::putwchar(", 0, true);
            if (stdPosition > -1)
            {
                int stdOpenParen = line.IndexOf('(', stdPosition);
                int stdCloseParen = Brackets.FindClosingBracket(line, stdOpenParen);
                if (stdCloseParen > -1)
                {
                    string stdArgument = Brackets.GetInnerText(line, stdOpenParen, stdCloseParen);
                    if (stdArgument.Length > 0 && TextUtils.SplitOutsideBrackets(stdArgument, ',', false).Count == 1)
                        line = StringUtils.ReplaceRange(line, stdPosition, 1 + stdCloseParen - stdPosition, "python_print(" + stdArgument + ", end='')");
                }
            }
        }
    }
    /// <summary>
    /// Converts line reads from standard input into assignments from input(). std::getline(cin, s),
    /// with or without a '\n' delimiter, becomes "s = input()"; getline on any other stream is left
    /// alone. Then cin.getline(buf, n), again with an optional '\n' delimiter, becomes "buf =
    /// input()" with the size dropped.
    /// </summary>
    public static void ConvertGetline(ref string line)
    {
        line = TextUtils.ReplaceWord(line, "std::getline", "getline", true, true);
        int position = -1;
        // The first loop also meets the getline inside cin.getline, but the first argument there
        // is the buffer rather than cin, so that call passes through unchanged to the second loop.
        while ((position = TextUtils.IndexOfWord(line, "getline", position + 1, true)) > -1)
        {
            if (AppCore.IsCancelled)
                return;
            if (TextUtils.NextNonSpaceChar(line, position + "getline".Length) == '(')
            {
                int openParen = line.IndexOf('(', position);
                int closeParen = Brackets.FindClosingBracket(line, openParen);
                if (closeParen > -1)
                {
                    string argumentText = Brackets.GetInnerText(line, openParen, closeParen);
                    if (argumentText.Length != 0)
                    {
                        List<string> arguments = TextUtils.SplitOutsideBrackets(argumentText, ',', false);
                        // A third argument is accepted only when it is the literal '\n', the
                        // default delimiter, since input() always stops at the end of the line.
                        if (arguments.Count == 2 || (arguments.Count == 3 && arguments[2].Trim() == "'\\n'"))
                        {
                            if (arguments[0].Trim() == "std::cin" || arguments[0].Trim() == "cin")
                                line = StringUtils.ReplaceRange(line, position, 1 + closeParen - position, arguments[1].Trim() + " = input()");
                        }
                    }
                }
            }
        }
        line = TextUtils.ReplaceWord(line, "std::cin.getline", "cin.getline", true, true);
        int cinPosition = -1;
        while ((cinPosition = TextUtils.IndexOfWord(line, "cin.getline", cinPosition + 1, true)) > -1)
        {
            if (AppCore.IsCancelled)
                return;
            if (TextUtils.NextNonSpaceChar(line, cinPosition + "cin.getline".Length) == '(')
            {
                int openParen = line.IndexOf('(', cinPosition);
                int closeParen = Brackets.FindClosingBracket(line, openParen);
                if (closeParen > -1)
                {
                    string argumentText = Brackets.GetInnerText(line, openParen, closeParen);
                    if (argumentText.Length != 0)
                    {
                        List<string> arguments = TextUtils.SplitOutsideBrackets(argumentText, ',', false);
                        if (arguments.Count == 2 || (arguments.Count == 3 && arguments[2].Trim() == "'\\n'"))
                            line = StringUtils.ReplaceRange(line, cinPosition, 1 + closeParen - cinPosition, arguments[0].Trim() + " = input()");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Computes the end index of the Python slice for substr(startIndex, length), given as text. A
    /// start of "0" returns length as it is; two integer literals are added, so ("2", "3") gives
    /// "5". A length of the form "X - startIndex" returns X, since startIndex + X - startIndex is
    /// X; otherwise the text "startIndex + length" is returned.
    /// </summary>
    public static string GetSubstringEnd(string startIndex, string length)
    {
        if (startIndex == "0")
            return length;
        if (NumberUtils.TryGetNumericType(startIndex, out LiteralType startType) && startType == LiteralType.Int && NumberUtils.TryGetNumericType(length, out LiteralType lengthType) && lengthType == LiteralType.Int)
            return (NumberUtils.ParseInt(startIndex) + NumberUtils.ParseInt(length)).ToString();
        // Spacing around the subtraction is made uniform first: "n-i" becomes "n - i", and a
        // doubled space before the minus is collapsed, so both spellings reach the check below as
        // " - i".
        length = TextUtils.ReplaceAll(length, "-" + startIndex, " - " + startIndex, false, true);
        length = TextUtils.ReplaceAll(length, "  - " + startIndex, " - " + startIndex, false, true);
        if (TextUtils.IndexOfOutsideStrings(length, " - " + startIndex, 0, true) > -1)
        {
            // With startIndex "i" and length "n - i" the result is "n", so s.substr(i, n - i)
            // becomes s[i:n].
            length = TextUtils.ReplaceAll(length, " - " + startIndex, "", false, true);
            return length;
        }
        return startIndex + " + " + length;
    }
    /// <summary>
    /// C string-length functions; all map to the Python built-in len.
    /// </summary>
    private static readonly Dictionary<string, string> StringLengthFunctions = new Dictionary<string, string>
    {
        { "strlen", "len" },
        { "wcslen", "len" },
        { "lstrlen", "len" }
    };
    /// <summary>
    /// C character and string-case functions mapped to the Python str method names passed to
    /// CallConverter.ReplaceFunctionWithMethod. Both lower-case conversions map to casefold and
    /// both upper-case ones to upper.
    /// </summary>
    private static readonly Dictionary<string, string> CharacterFunctions = new Dictionary<string, string>
    {
        { "strlwr", "casefold" },
        { "strupr", "upper" },
        { "isalnum", "isalnum" },
        { "iswalnum", "isalnum" },
        { "isalpha", "isalpha" },
        { "iswalpha", "isalpha" },
        { "isdigit", "isdigit" },
        { "iswdigit", "isdigit" },
        { "islower", "islower" },
        { "iswlower", "islower" },
        { "isspace", "isspace" },
        { "iswspace", "isspace" },
        { "isupper", "isupper" },
        { "iswupper", "isupper" },
        { "tolower", "casefold" },
        { "towlower", "casefold" },
        { "toupper", "upper" },
        { "towupper", "upper" },
    };
    /// <summary>
    /// Applies both tables to the line. stdImported is given by the caller rather than read from
    /// UsingDirectives here; each function is skipped if the user defined a one-argument function
    /// of that name in std.
    /// </summary>
    public static void ConvertCStringFunctions(ref string line, bool stdImported)
    {
        foreach (string function in StringLengthFunctions.Keys)
        {
            if (!UserDefinitions.IsUserDefinedFunction(function, "std", 1))
            {
                if (stdImported)
                    CallConverter.ReplaceFunction(ref line, function, StringLengthFunctions[function], 1);
                CallConverter.ReplaceFunction(ref line, "std::" + function, StringLengthFunctions[function], 1);
            }
        }
        foreach (string function in CharacterFunctions.Keys)
        {
            if (!UserDefinitions.IsUserDefinedFunction(function, "std", 1))
            {
                if (stdImported)
                    CallConverter.ReplaceFunctionWithMethod(ref line, function, CharacterFunctions[function], LiteralType.String, "str");
                CallConverter.ReplaceFunctionWithMethod(ref line, "std::" + function, CharacterFunctions[function], LiteralType.String, "str");
            }
        }
    }
    /// <summary>
    /// Converts one use of the vector variable name in the line, trying forms in a fixed order and
    /// returning after the first that applies: v[v.size()-1], erase, insert, push_back, pop_back,
    /// at, size, back, front, empty, iterator use, and algorithm calls taking v.begin(). typeName
    /// is the vector's C++ type, used to convert push_back arguments. start and end span the name
    /// and are moved after rewrites that shift it.
    /// </summary>
    public static void ConvertVectorMember(ref string line, string name, string typeName, ref int start, ref int end)
    {
        if (TextUtils.NextNonSpaceChar(line, end) == '[')
        {
            int openBracket = line.IndexOf('[', end);
            int closeBracket = Brackets.FindClosingBracket(line, openBracket);
            // The index is compared with whitespace removed, so v[v.size() - 1] matches and is
            // turned into Python's negative index v[-1].
            if (closeBracket > -1 && StringUtils.RemoveWhitespace(Brackets.GetInnerText(line, openBracket, closeBracket)) == name + ".size()-1")
            {
                line = StringUtils.ReplaceRange(line, openBracket + 1, closeBracket - openBracket - 1, "-1");
                return;
            }
        }
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".erase", false, true))
        {
            int openParen = line.IndexOf('(', end);
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen > -1)
            {
                string argument = Brackets.GetInnerText(line, openParen, closeParen);
                if (argument.Length > 0 && TextUtils.SplitOutsideBrackets(argument, ',', false).Count == 1)
                {
                    string compact = StringUtils.RemoveWhitespace(argument);
                    // Only erase at a begin() or cbegin() offset has a Python form:
                    // v.erase(v.begin() + i) becomes v.pop(i). Any other single-argument form, and
                    // any multi-argument form, raises a warning.
                    if (StringUtils.StartsWithOrdinal(compact, StringUtils.RemoveWhitespace(name) + ".begin()+") || StringUtils.StartsWithOrdinal(compact, StringUtils.RemoveWhitespace(name) + ".cbegin()+"))
                    {
                        int plusPos = argument.IndexOf('+', name.Length);
                        string index = argument.Substring(plusPos + 1).Trim();
                        line = StringUtils.ReplaceRange(line, end, 1 + closeParen - end, ".pop(" + index + ")");
                    }
                    else
                        AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.NoEquivalentToSTLVectorEraseMethod);
                }
                else
                    AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.NoEquivalentToSTLVectorEraseMethod);
                // Anything chained after the call's closing parenthesis is then converted as
                // access on a list.
                ConvertFollowingAccess(ref line, "list", ref start, ref end);
            }
            return;
        }
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".insert", false, true))
        {
            int openParen = line.IndexOf('(', end);
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen > -1)
            {
                string argumentText = Brackets.GetInnerText(line, openParen, closeParen);
                if (argumentText.Length > 0)
                {
                    List<string> arguments = TextUtils.SplitOutsideBrackets(argumentText, ',', false);
                    // Only appending a whole container at the end is supported: v.insert(v.end(),
                    // w.begin(), w.end()), or the cbegin and cend pair, becomes v.extend(w), and
                    // only when both iterators belong to the same container.
                    if (arguments.Count == 3)
                    {
                        if (arguments[0].Trim() == name + ".end()")
                        {
                            string first = arguments[1].Trim(), last = arguments[2].Trim();
                            if (StringUtils.EndsWithOrdinal(first, ".begin()") && StringUtils.EndsWithOrdinal(last, ".end()"))
                            {
                                string firstName = first.Substring(0, first.Length - ".begin()".Length), lastName = last.Substring(0, last.Length - ".end()".Length);
                                if (firstName == lastName)
                                    line = StringUtils.ReplaceRange(line, end, 1 + closeParen - end, ".extend(" + firstName + ")");
                                else
                                    AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.NoEquivalentToSTLVectorInsertMethod);
                            }
                            else if (StringUtils.EndsWithOrdinal(first, ".cbegin()") && StringUtils.EndsWithOrdinal(last, ".cend()"))
                            {
                                string firstName = first.Substring(0, first.Length - ".cbegin()".Length), lastName = last.Substring(0, last.Length - ".cend()".Length);
                                if (firstName == lastName)
                                    line = StringUtils.ReplaceRange(line, end, 1 + closeParen - end, ".extend(" + firstName + ")");
                                else
                                    AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.NoEquivalentToSTLVectorInsertMethod);
                            }
                            else
                                AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.NoEquivalentToSTLVectorInsertMethod);
                        }
                        else
                            AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.NoEquivalentToSTLVectorInsertMethod);
                    }
                    else
                        AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.NoEquivalentToSTLVectorInsertMethod);
                    ConvertFollowingAccess(ref line, "list", ref start, ref end);
                }
            }
            return;
        }
        // push_back is renamed to append, then the argument is converted to match the element
        // type; ConvertPushBackArgument finds the call's parenthesis from the same end.
        if (CallConverter.ReplaceMethod(ref line, end, "push_back", "append"))
        {
            ConvertPushBackArgument(ref line, end, typeName);
            return;
        }
        if (CallConverter.ReplaceMethod(ref line, end, "pop_back()", "pop()"))
            return;
        if (CallConverter.ReplaceAtMethod(ref line, name, start, "at"))
            return;
        if (CallConverter.ReplaceSizeMethod(ref line, "size", "len"))
            return;
        // back() and front() do not return after rewriting, so the checks that follow still run on
        // the changed line; v.back() becomes v[len(v) - 1].
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".back()", false, true))
            line = StringUtils.ReplaceRange(line, end, ".back()".Length, "[len(" + name + ") - 1]");
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".front()", false, true))
            line = StringUtils.ReplaceRange(line, end, ".front()".Length, "[0]");
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".empty()", false, true))
        {
            // A '!' in front is folded into the result: !v.empty() becomes "len(v) > 0" with the
            // '!' removed, while a plain v.empty() becomes "len(v) == 0". start is then found
            // again by searching for the name from its old position.
            if (start > 0 && TextUtils.PreviousNonSpaceChar(line, start - 1) == '!')
            {
                int notPos = line.LastIndexOf('!', start);
                line = StringUtils.ReplaceRange(line, notPos, end + ".empty()".Length - notPos, "len(" + name + ") > 0");
                start = StringUtils.IndexOfOrdinal(line, name, start);
                end = start + name.Length;
            }
            else
            {
                line = StringUtils.ReplaceRange(line, start, end + ".empty()".Length - start, "len(" + name + ") == 0");
                start = StringUtils.IndexOfOrdinal(line, name, start);
                end = start + name.Length;
            }
            return;
        }
        // Iterator arithmetic and iterator loops over the vector are handed to
        // InputOutputConverter before the begin() checks below.
        InputOutputConverter.ConvertIteratorArithmetic(ref line, name, start, end);
        InputOutputConverter.ConvertIteratorLoop(ref line, name, ref start, ref end);
        // A v.begin() or v.cbegin() argument may belong to an algorithm call such as find, sort,
        // reverse, min_element or max_element, which ConvertAlgorithmCall turns into Python
        // built-ins or list methods.
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".begin()", false, true))
        {
            ConvertAlgorithmCall(ref line, name, ref start, ref end);
            ConvertFollowingAccess(ref line, "list", ref start, ref end);
            return;
        }
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".cbegin()", false, true))
        {
            ConvertAlgorithmCall(ref line, name, ref start, ref end);
            ConvertFollowingAccess(ref line, "list", ref start, ref end);
            return;
        }
    }
    /// <summary>
    /// Converts one use of the map variable name, trying forms in a fixed order and returning after
    /// the first that applies: contains, insert_or_assign, emplace, at, empty, size, insert, find,
    /// erase and begin. Lookups become membership tests on name.keys() and additions become update
    /// calls with a one-entry dict literal. start and end are moved when the name shifts.
    /// </summary>
    public static void ConvertMapMember(ref string line, string name, ref int start, ref int end)
    {
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".contains(", false, true))
        {
            int openParen = line.IndexOf('(', end);
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen > -1)
            {
                string key = Brackets.GetInnerText(line, openParen, closeParen);
                // m.contains(k) becomes "k in m.keys()", and start moves forward by the length of
                // "k in " to the name's new position.
                line = StringUtils.ReplaceRange(line, start, 1 + closeParen - start, key + " in " + name + ".keys()");
                start = start + (key + " in ").Length;
                end = start + name.Length;
            }
            return;
        }
        // The method is renamed first, then its two arguments are wrapped into a dict literal
        // inside the same parentheses: m.insert_or_assign(1, "a") becomes m.update({1: "a"}).
        if (CallConverter.ReplaceMethodWithArgumentCount(ref line, end, "insert_or_assign", "update", 2))
        {
            int openParen = line.IndexOf('(', end);
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen > -1)
            {
                List<string> arguments = TextUtils.SplitOutsideBrackets(Brackets.GetInnerText(line, openParen, closeParen), ',', false);
                if (arguments.Count == 2)
                    line = StringUtils.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, "{" + arguments[0].Trim() + ": " + arguments[1].Trim() + "}");
            }
            return;
        }
        // emplace with two arguments is converted exactly like insert_or_assign above.
        if (CallConverter.ReplaceMethodWithArgumentCount(ref line, end, "emplace", "update", 2))
        {
            int openParen = line.IndexOf('(', end);
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen > -1)
            {
                List<string> arguments = TextUtils.SplitOutsideBrackets(Brackets.GetInnerText(line, openParen, closeParen), ',', false);
                if (arguments.Count == 2)
                    line = StringUtils.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, "{" + arguments[0].Trim() + ": " + arguments[1].Trim() + "}");
            }
            return;
        }
        if (CallConverter.ReplaceAtMethod(ref line, name, start, "at"))
            return;
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".empty()", false, true))
        {
            if (start > 0 && TextUtils.PreviousNonSpaceChar(line, start - 1) == '!')
            {
                int notPos = line.LastIndexOf('!', start);
                line = StringUtils.ReplaceRange(line, notPos, end + ".empty()".Length - notPos, "len(" + name + ") > 0");
                start = StringUtils.IndexOfOrdinal(line, name, start);
                end = start + name.Length;
            }
            else
            {
                line = StringUtils.ReplaceRange(line, start, end + ".empty()".Length - start, "len(" + name + ") == 0");
                start = StringUtils.IndexOfOrdinal(line, name, start);
                end = start + name.Length;
            }
            return;
        }
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".size()", false, true))
        {
            // m.size() becomes len(m), and start moves past "len(" to the name's new position.
            line = StringUtils.ReplaceRange(line, start, name.Length + ".size()".Length, "len(" + name + ")");
            start = start + "len(".Length;
            end = start + name.Length;
            return;
        }
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".insert(", false, true))
        {
            int openParen = line.IndexOf('(', end);
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen == -1)
                return;
            string argumentText = Brackets.GetInnerText(line, openParen, closeParen);
            // insert is converted when its argument is a pair built by a typed constructor in any
            // of four spellings, or by make_pair or System.Tuple.Create.
            if (StringUtils.StartsWithOrdinal(argumentText, "pair<") || StringUtils.StartsWithOrdinal(argumentText, "pair <") || StringUtils.StartsWithOrdinal(argumentText, "std::pair<") || StringUtils.StartsWithOrdinal(argumentText, "std::pair <"))
            {
                int angleStart = line.IndexOf('<', openParen + 1);
                int angleEnd = Brackets.FindClosingAngleBracket(line, angleStart);
                if (angleEnd > -1 && TextUtils.NextNonSpaceChar(line, angleEnd + 1) == '(')
                {
                    int pairParen = line.IndexOf('(', angleEnd);
                    // The pair's arguments are read before the rename; "insert" and "update" are
                    // both six characters long, so openParen and closeParen still point at the
                    // same characters afterwards.
                    string pairArguments = Brackets.GetInnerText(line, pairParen);
                    if (CallConverter.ReplaceMethod(ref line, end, "insert", "update"))
                    {
                        List<string> values = TextUtils.SplitOutsideBrackets(pairArguments, ',', false);
                        if (values.Count == 2)
                        {
                            // The whole pair expression inside the call is replaced:
                            // m.insert(std::pair<int, int>(1, 2)) becomes m.update({1: 2}).
                            line = StringUtils.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, "{" + values[0].Trim() + ": " + values[1].Trim() + "}");
                            return;
                        }
                    }
                }
            }
            else if (StringUtils.StartsWithOrdinal(argumentText, "make_pair(") || StringUtils.StartsWithOrdinal(argumentText, "std::make_pair(") || StringUtils.StartsWithOrdinal(argumentText, "System.Tuple.Create("))
            {
                int pairParen = line.IndexOf('(', openParen + 1);
                string pairArguments = Brackets.GetInnerText(line, pairParen);
                if (CallConverter.ReplaceMethod(ref line, end, "insert", "update"))
                {
                    List<string> values = TextUtils.SplitOutsideBrackets(pairArguments, ',', false);
                    if (values.Count == 2)
                        line = StringUtils.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, "{" + values[0].Trim() + ": " + values[1].Trim() + "}");
                }
            }
            return;
        }
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".find(", false, true))
        {
            int openParen = line.IndexOf('(', end);
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen == -1)
                return;
            if (closeParen + 1 < line.Length)
            {
                // .second read straight off the find call becomes an indexed lookup:
                // m.find(k).second becomes m[k].
                if (TextUtils.StartsWithAt(line, closeParen + 1, ".second", false, true))
                {
                    string key = Brackets.GetInnerText(line, openParen, closeParen);
                    int replaceEnd = closeParen + 1 + ".second".Length;
                    line = StringUtils.ReplaceRange(line, start, replaceEnd - start, name + "[" + key + "]");
                    return;
                }
                // A comparison of find with the same map's end(), with or without a space after
                // the operator, becomes a membership test: m.find(k) == m.end() becomes "k not in
                // m.keys()", and != gives "k in m.keys()".
                if (TextUtils.StartsWithAt(line, closeParen + 1, "== " + name + ".end()", true, true) || TextUtils.StartsWithAt(line, closeParen + 1, "==" + name + ".end()", true, true))
                {
                    string key = Brackets.GetInnerText(line, openParen, closeParen);
                    int endPos = StringUtils.IndexOfOrdinal(line, ".end()", closeParen) + ".end()".Length;
                    line = StringUtils.ReplaceRange(line, start, endPos - start, key + " not in " + name + ".keys()");
                    start = start + (key + " not in ").Length;
                    end = start + name.Length;
                    return;
                }
                if (TextUtils.StartsWithAt(line, closeParen + 1, "!= " + name + ".end()", true, true) || TextUtils.StartsWithAt(line, closeParen + 1, "!=" + name + ".end()", true, true))
                {
                    string key = Brackets.GetInnerText(line, openParen, closeParen);
                    int endPos = StringUtils.IndexOfOrdinal(line, ".end()", closeParen) + ".end()".Length;
                    line = StringUtils.ReplaceRange(line, start, endPos - start, key + " in " + name + ".keys()");
                    start = start + (key + " in ").Length;
                    end = start + name.Length;
                }
            }
            return;
        }
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".erase(", false, true))
        {
            int openParen = line.IndexOf('(', end);
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen == -1)
                return;
            // erase(m.find(k)) becomes m.pop(k), but only when the erase call's closing
            // parenthesis is the first one after the find call; any other erase call is just
            // renamed to pop.
            if (StringUtils.StartsWithOrdinal(Brackets.GetInnerText(line, openParen, closeParen), name + ".find("))
            {
                int findParen = line.IndexOf('(', openParen + name.Length);
                int findClose = Brackets.FindClosingBracket(line, findParen);
                if (findClose > -1 && line.IndexOf(')', findClose + 1) == closeParen)
                {
                    string key = Brackets.GetInnerText(line, findParen, findClose);
                    line = StringUtils.ReplaceRange(line, start, 1 + closeParen - start, name + ".pop(" + key + ")");
                    return;
                }
            }
            else
                CallConverter.ReplaceMethod(ref line, end, "erase", "pop");
            return;
        }
        // begin() and cbegin() only get their chained access converted as dict access.
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".begin()", false, true))
        {
            ConvertFollowingAccess(ref line, "dict", ref start, ref end);
            return;
        }
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".cbegin()", false, true))
        {
            ConvertFollowingAccess(ref line, "dict", ref start, ref end);
            return;
        }
    }
    /// <summary>
    /// Converts one member call on the string variable name; the member must start immediately
    /// after the name with '.'. A whole-line transform of the string through tolower or toupper is
    /// recognised first and becomes a casefold() or upper() assignment. Other members are handled
    /// by name, some in helpers. Mutating calls such as erase, insert and replace are turned into
    /// assignments and are allowed only as a statement of their own or on the right of an
    /// assignment to the same name; other placements raise a warning.
    /// </summary>
    public static void ConvertStringMember(ref string line, string name, ref int start, ref int end)
    {
        if (end >= line.Length)
            return;
        if (line[end] != '.')
            return;
        int memberStart = end + 1;
        string member = Identifiers.GetIdentifierAt(line, memberStart);
        if (member.Length == 0)
            return;
        if (line.Contains("transform"))
        {
            // The line is compared with spacing, the trailing ';' and the std:: prefixes removed,
            // so "std::transform(s.begin(), s.end(), s.begin(), ::tolower);" does not match
            // because of the extra "::", while the plain form does.
            string compact = StringUtils.RemoveWhitespace(line).TrimEnd(';').Replace("std::transform", "transform").Replace("std::tolower", "tolower").Replace("std::toupper", "toupper");
            string compactName = StringUtils.RemoveWhitespace(name);
            if (compact == "transform(" + compactName + ".begin()," + compactName + ".end()," + compactName + ".begin(),tolower)" || compact == "transform(" + compactName + ".cbegin()," + compactName + ".cend()," + compactName + ".cbegin(),tolower)")
            {
                line = TextUtils.GetIndentation(line) + name + " = " + name + ".casefold()";
                return;
            }
            if (compact == "transform(" + compactName + ".begin()," + compactName + ".end()," + compactName + ".begin(),toupper)" || compact == "transform(" + compactName + ".cbegin()," + compactName + ".cend()," + compactName + ".cbegin(),toupper)")
            {
                line = TextUtils.GetIndentation(line) + name + " = " + name + ".upper()";
                return;
            }
        }
        switch (member)
        {
            case "c_str":
                if (!TextUtils.StartsWithAt(line, end, ".c_str()", false, true))
                    break;
                // The span removed runs from the '.' through the first ')' after it, so s.c_str()
                // becomes just s.
                int cStrEnd = line.IndexOf(')', end);
                line = line.Remove(end, 1 + cStrEnd - end);
                break;
            case "clear":
                if (!TextUtils.StartsWithAt(line, end, ".clear()", false, true))
                    break;
                // s.clear() becomes the assignment s = "".
                line = StringUtils.ReplaceRange(line, end, ".clear()".Length, " = \"\"");
                break;
            case "compare":
                ConvertStringCompare(ref line, memberStart, name, ref start, ref end);
                break;
            case "empty":
                ConvertStringEmpty(ref line, memberStart, name, ref start, ref end);
                break;
            case "erase":
                // Allowed positions are: the name at line start, only whitespace before it, or the
                // text before it being "name =" or "X =" where X is the Python name of the first
                // segment of name.
                if (start == 0 || string.IsNullOrWhiteSpace(line.Substring(0, start)) || line.Substring(0, start).Trim() == name + " =" || line.Substring(0, start).Trim() == ExpressionUtils.ToPythonName(Identifiers.GetIdentifierSegment(name, 0)) + " =")
                {
                    int eraseOpen = line.IndexOf('(', end), eraseClose = Brackets.FindClosingBracket(line, eraseOpen);
                    // A name ending in ')' is a call result that cannot be assigned to, so nothing
                    // is changed.
                    if (name.EndsWith(')'))
                        break;
                    if (ExpressionUtils.IsAtStatementEnd(line, eraseClose + 1))
                    {
                        if (start == 0 || string.IsNullOrWhiteSpace(line.Substring(0, start)))
                        {
                            line = TextUtils.GetIndentation(line) + name + " = " + line.TrimStart();
                            // After "name = " is put in front, the search starts past the first
                            // copy, so start lands on the copy on the right: for "s.erase(2);"
                            // start moves from 0 to 4 and ConvertStringErase then gives "s =
                            // s[0:2];".
                            start = TextUtils.IndexOfWord(line, name, start + name.Length, true);
                            end = start + name.Length;
                        }
                        ConvertFollowingAccess(ref line, "str", ref start, ref end);
                        ConvertStringErase(ref line, name, start, end);
                    }
                    else
                        AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.NoEquivalentToStandardStringEraseIfUsedAsRValue);
                }
                else
                    AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.NoEquivalentToStandardStringEraseIfUsedAsRValue);
                break;
            case "insert":
                if (start == 0 || string.IsNullOrWhiteSpace(line.Substring(0, start)) || line.Substring(0, start).Trim() == name + " =" || line.Substring(0, start).Trim() == ExpressionUtils.ToPythonName(Identifiers.GetIdentifierSegment(name, 0)) + " =")
                {
                    int insertOpen = line.IndexOf('(', end), insertClose = Brackets.FindClosingBracket(line, insertOpen);
                    // Only the plain-identifier case gets the "name = " prefix; apart from that,
                    // this case only runs ConvertFollowingAccess, and the .insert call text itself
                    // is not rewritten here.
                    if (ExpressionUtils.IsAtStatementEnd(line, insertClose + 1))
                    {
                        if (Identifiers.IsIdentifier(name))
                        {
                            if (start == 0 || string.IsNullOrWhiteSpace(line.Substring(0, start)))
                            {
                                line = TextUtils.GetIndentation(line) + name + " = " + line.TrimStart();
                                start = TextUtils.IndexOfWord(line, name, start + name.Length, true);
                                end = start + name.Length;
                            }
                        }
                        ConvertFollowingAccess(ref line, "str", ref start, ref end);
                    }
                    else
                        AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.NoEquivalentToStandardStringInsertIfUsedAsRValue);
                }
                else
                    AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.NoEquivalentToStandardStringInsertIfUsedAsRValue);
                break;
            case "length":
            case "size":
                // The span replaced runs from the name through the first ')' after it, so s.size()
                // and s.length() both become len(s); start moves past "len(".
                int sizeEnd = line.IndexOf(')', end);
                line = StringUtils.ReplaceRange(line, start, 1 + sizeEnd - start, "len(" + name + ")");
                start = start + "len(".Length;
                end = start + name.Length;
                break;
            case "replace":
                if (start == 0 || string.IsNullOrWhiteSpace(line.Substring(0, start)) || line.Substring(0, start).Trim() == name + " =" || line.Substring(0, start).Trim() == ExpressionUtils.ToPythonName(Identifiers.GetIdentifierSegment(name, 0)) + " =")
                {
                    int replaceOpen = line.IndexOf('(', end), replaceClose = Brackets.FindClosingBracket(line, replaceOpen);
                    if (ExpressionUtils.IsAtStatementEnd(line, replaceClose + 1))
                    {
                        if (Identifiers.IsIdentifier(name))
                        {
                            if (start == 0 || string.IsNullOrWhiteSpace(line.Substring(0, start)))
                            {
                                line = TextUtils.GetIndentation(line) + name + " = " + line.TrimStart();
                                start = TextUtils.IndexOfWord(line, name, start + name.Length, true);
                                end = start + name.Length;
                                // The call's parentheses are found again because the prefix just
                                // added shifted every position after it.
                                replaceOpen = line.IndexOf('(', end);
                                replaceClose = Brackets.FindClosingBracket(line, replaceOpen);
                            }
                        }
                        string replaceArgumentText = Brackets.GetInnerText(line, replaceOpen, replaceClose);
                        if (replaceArgumentText.Length <= 0)
                            break;
                        List<string> replaceArguments = TextUtils.SplitOutsideBrackets(replaceArgumentText, ',', false);
                        if (replaceArguments.Count != 3)
                            break;
                        ConvertFollowingAccess(ref line, "str", ref start, ref end);
                        replaceOpen = line.IndexOf('(', end);
                        replaceClose = Brackets.FindClosingBracket(line, replaceOpen);
                        // s.replace(pos, cnt, r) becomes (s[0:pos] + r + s[pos + cnt:]). A
                        // position of "0" gives (r + s[cnt:]), and a count ending in "- pos"
                        // cancels, so s.replace(i, n - i, t) becomes (s[0:i] + t + s[n:]).
                        string position = replaceArguments[0].Trim(), count = replaceArguments[1].Trim(), replacement = replaceArguments[2].Trim();
                        if (position == "0")
                        {
                            line = StringUtils.ReplaceRange(line, start, 1 + replaceClose - start, "(" + replacement + " + " + name + "[" + count + ":])");
                            start = StringUtils.IndexOfOrdinal(line, name + "[", start);
                            end = start + name.Length;
                            return;
                        }
                        if (StringUtils.EndsWithOrdinal(count, "- " + position))
                        {
                            int minusPos = StringUtils.LastIndexOfOrdinal(count, "- " + position);
                            string adjustedEnd = count.Substring(0, minusPos).TrimEnd();
                            line = StringUtils.ReplaceRange(line, start, 1 + replaceClose - start, "(" + name + "[0:" + position + "] + " + replacement + " + " + name + "[" + adjustedEnd + ":])");
                        }
                        else
                            line = StringUtils.ReplaceRange(line, start, 1 + replaceClose - start, "(" + name + "[0:" + position + "] + " + replacement + " + " + name + "[" + position + " + " + count + ":])");
                        start = StringUtils.IndexOfOrdinal(line, name, start);
                        end = start + name.Length;
                    }
                    else
                        AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.NoEquivalentToStandardStringReplaceIfUsedAsRValue);
                }
                else
                    AppCore.ShowConversionProblemWarning(AppCore.ConversionProblemType.NoEquivalentToStandardStringReplaceIfUsedAsRValue);
                break;
            case "substr":
                // The '(' is searched for outside string literals, so a parenthesis inside a
                // string is not taken for the call.
                int substrOpen = TextUtils.IndexOfOutsideStrings(line, '(', end), substrClose = Brackets.FindClosingBracket(line, substrOpen);
                if (substrClose > -1)
                {
                    List<string> substrArguments = TextUtils.SplitOutsideBrackets(Brackets.GetInnerText(line, substrOpen, substrClose), ',', false);
                    // One argument gives an open-ended slice, s.substr(2) becoming s[2:]; two
                    // arguments give s[start:end] with the end from GetSubstringEnd, so
                    // s.substr(2, 3) becomes s[2:5]. Other counts leave the call but still convert
                    // what follows.
                    if (substrArguments.Count == 1)
                        line = StringUtils.ReplaceRange(line, end, 1 + substrClose - end, "[" + substrArguments[0].Trim() + ":]");
                    else if (substrArguments.Count == 2)
                    {
                        string substrEnd = GetSubstringEnd(substrArguments[0].Trim(), substrArguments[1].Trim());
                        line = StringUtils.ReplaceRange(line, end, 1 + substrClose - end, "[" + substrArguments[0].Trim() + ":" + substrEnd + "]");
                    }
                    // Anything chained after the new slice is converted as str access.
                    ConvertFollowingIndex(ref line, "str", ref start, ref end);
                }
                break;
            case "starts_with":
                // starts_with and ends_with map to startswith and endswith with one argument.
                CallConverter.ReplaceMethodWithArgumentCount(ref line, end, member, "startswith", 1);
                break;
            case "ends_with":
                CallConverter.ReplaceMethodWithArgumentCount(ref line, end, member, "endswith", 1);
                break;
            case "contains":
                if (end >= line.Length || !TextUtils.StartsWithAt(line, end, ".contains(", false, true))
                    break;
                int containsOpen = line.IndexOf('(', end);
                int containsClose = Brackets.FindClosingBracket(line, containsOpen);
                if (containsClose <= -1)
                    break;
                string containsArgument = Brackets.GetInnerText(line, containsOpen, containsClose);
                if (containsArgument.Length <= 0 || TextUtils.SplitOutsideBrackets(containsArgument, ',', false).Count != 1)
                    break;
                // s.contains(x) with one argument becomes "x in s".
                line = StringUtils.ReplaceRange(line, start, 1 + containsClose - start, containsArgument + " in " + name);
                break;
            case "at":
                if (TextUtils.NextNonSpaceChar(line, memberStart + "at".Length) != '(')
                    break;
                int atOpen = line.IndexOf('(', memberStart);
                int atClose = Brackets.FindClosingBracket(line, atOpen);
                if (atClose <= -1)
                    break;
                string atArgument = Brackets.GetInnerText(line, atOpen, atClose);
                if (atArgument.Length <= 0 || TextUtils.SplitOutsideBrackets(atArgument, ',', false).Count != 1)
                    break;
                // The closing parenthesis is changed first and the opening one second, since both
                // keep the length; ".at" is removed last because removing it shifts every later
                // position. s.at(i) becomes s[i].
                line = StringUtils.ReplaceCharAt(line, atClose, ']');
                line = StringUtils.ReplaceCharAt(line, atOpen, '[');
                line = line.Remove(memberStart - 1, 1 + "at".Length);
                break;
        }
    }
    /// <summary>
    /// Turns s.empty() with an empty argument list into "len(s) == 0", moves start and end to the
    /// name inside len(, then lets ConditionConverter.SimplifyNegation adjust the expression around
    /// it with those positions.
    /// </summary>
    private static void ConvertStringEmpty(ref string line, int memberStart, string name, ref int start, ref int end)
    {
        if (TextUtils.NextNonSpaceChar(line, memberStart + "empty".Length) == '(')
        {
            int openParen = line.IndexOf('(', memberStart);
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen == -1)
                return;
            if (Brackets.GetInnerText(line, openParen, closeParen).Length != 0)
                return;
            string replacement = "len(" + name + ") == 0";
            line = StringUtils.ReplaceRange(line, start, 1 + closeParen - start, replacement);
            start = TextUtils.IndexOfWord(line, name, start, true);
            end = start + name.Length;
            ConditionConverter.SimplifyNegation(ref line, ref start, ref end);
        }
    }
    /// <summary>
    /// Converts whatever is chained after the first parenthesised group at or after end, by running
    /// MemberAccessConverter on the rest of the line as access on a value of the given Python type.
    /// Nothing is done when the group is at the end of the line or followed directly by ';' or ')'.
    /// start may be moved by the conversion, and end is shifted by the same amount so the name
    /// keeps its length.
    /// </summary>
    private static void ConvertFollowingAccess(ref string line, string typeName, ref int start, ref int end)
    {
        int openParen = line.IndexOf('(', end);
        if (openParen > -1)
        {
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen > -1)
            {
                int nextIndex = closeParen + 1;
                if (nextIndex == line.Length || line[nextIndex] == ';' || line[nextIndex] == ')')
                    return;
                int originalStart = start;
                MemberAccessConverter converter = new MemberAccessConverter(typeName, false, false, TypeKind.ClassicUserDefinedType, false, "", "");
                int unusedIndex = -1;
                // The null list and the index of -1 mean no other lines are involved; the scan
                // starts at the character after the closing parenthesis.
                MemberAccessConverter.ConvertMemberAccess(converter, ref line, true, null, ref unusedIndex, ref start, ref nextIndex, false, false);
                end = end + (start - originalStart);
            }
        }
    }
    /// <summary>
    /// Same as ConvertFollowingAccess, but for the first square-bracket group after end, as left by
    /// a slice rewrite.
    /// </summary>
    private static void ConvertFollowingIndex(ref string line, string typeName, ref int start, ref int end)
    {
        int openBracket = line.IndexOf('[', end);
        if (openBracket > -1)
        {
            int closeBracket = Brackets.FindClosingBracket(line, openBracket);
            if (closeBracket > -1)
            {
                int nextIndex = closeBracket + 1;
                if (nextIndex == line.Length || line[nextIndex] == ';' || line[nextIndex] == ')')
                    return;
                int originalStart = start;
                MemberAccessConverter converter = new MemberAccessConverter(typeName, false, false, TypeKind.ClassicUserDefinedType, false, "", "");
                int unusedIndex = -1;
                MemberAccessConverter.ConvertMemberAccess(converter, ref line, true, null, ref unusedIndex, ref start, ref nextIndex, false, false);
                end = end + (start - originalStart);
            }
        }
    }
    /// <summary>
    /// Turns a comparison of s.compare(t) with 0 into a direct comparison: s.compare(t) == 0
    /// becomes s == t, and the same for !=, &gt;, &gt;=, &lt; and &lt;=, each with or without a
    /// space before the 0. A compare with more than one argument, or with no comparison to 0 after
    /// it, is left alone.
    /// </summary>
    private static void ConvertStringCompare(ref string line, int memberStart, string name, ref int start, ref int end)
    {
        if (TextUtils.NextNonSpaceChar(line, memberStart + "compare".Length) == '(')
        {
            int openParen = line.IndexOf('(', memberStart);
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen == -1)
                return;
            string argument = Brackets.GetInnerText(line, openParen, closeParen);
            if (argument.Length == 0)
                return;
            if (TextUtils.SplitOutsideBrackets(argument, ',', false).Count == 1)
            {
                string comparison;
                if (TextUtils.StartsWithAt(line, closeParen + 1, "== 0", true, true) || TextUtils.StartsWithAt(line, closeParen + 1, "==0", true, true))
                    comparison = "==";
                else if (TextUtils.StartsWithAt(line, closeParen + 1, "!= 0", true, true) || TextUtils.StartsWithAt(line, closeParen + 1, "!=0", true, true))
                    comparison = "!=";
                else if (TextUtils.StartsWithAt(line, closeParen + 1, "> 0", true, true) || TextUtils.StartsWithAt(line, closeParen + 1, ">0", true, true))
                    comparison = ">";
                else if (TextUtils.StartsWithAt(line, closeParen + 1, ">= 0", true, true) || TextUtils.StartsWithAt(line, closeParen + 1, ">=0", true, true))
                    comparison = ">=";
                else if (TextUtils.StartsWithAt(line, closeParen + 1, "< 0", true, true) || TextUtils.StartsWithAt(line, closeParen + 1, "<0", true, true))
                    comparison = "<";
                else if (TextUtils.StartsWithAt(line, closeParen + 1, "<= 0", true, true) || TextUtils.StartsWithAt(line, closeParen + 1, "<=0", true, true))
                    comparison = "<=";
                else
                    return;
                // The replaced span runs from the name through the first '0' after the call, which
                // is the zero of the comparison just matched.
                int zeroPos = line.IndexOf('0', closeParen + 1);
                line = StringUtils.ReplaceRange(line, start, 1 + zeroPos - start, name + " " + comparison + " " + argument);
            }
        }
    }
    /// <summary>
    /// Splits std::tie(a, b) = std::pair&lt;...&gt;(...) into one assignment per target, appended
    /// to extraLines, each starting with "\r\n" and the line's indentation: a = value[0] and b =
    /// value[1]. Targets that are std::ignore get no line. The line itself is changed only by
    /// qualifying tie and ignore. It returns true once the pair form and a non-empty target list
    /// are found, even when the count is not two and nothing is appended.
    /// </summary>
    public static bool ConvertTie(ref string line, StringBuilder extraLines)
    {
        if (UsingDirectives.IsStdImported("tie"))
            line = TextUtils.ReplaceWord(line, "tie(", "std::tie(", true, true);
        if (TextUtils.StartsWithAt(line, 0, "std::tie(", true, true))
        {
            line = TextUtils.ReplaceWord(line, "ignore", "std::ignore", true, true);
            int openParen = line.IndexOf('(');
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen > -1 && closeParen < line.Length - 1 && TextUtils.NextNonSpaceChar(line, closeParen + 1) == '=')
            {
                int equalsPos = line.IndexOf('=', closeParen + 1);
                // The value is everything after the '=' with trailing ';' and spaces trimmed.
                string value = line.Substring(equalsPos + 1).Trim().TrimEnd(';', ' ');
                // TemplateCallParser must read the value as one complete template call with
                // arguments and nothing left over; a different template name returns false.
                if (TemplateCallParser.TryParse(value, out string templateName, out string templateArguments, out string rest, false, false) && templateArguments.Length > 0 && rest.Length == 0)
                {
                    if (templateName != "std::pair")
                        return false;
                    string targetText = Brackets.GetInnerText(line, openParen, closeParen);
                    if (targetText.Length > 0)
                    {
                        string indentation = TextUtils.GetIndentation(line);
                        List<string> targets = TextUtils.SplitOutsideBrackets(targetText, ',', false);
                        if (targets.Count == 2)
                        {
                            for (int index = 0; index < targets.Count; index++)
                            {
                                string target = targets[index].Trim();
                                if (target != "std::ignore")
                                {
                                    if (index == 0)
                                        extraLines.Append("\r\n" + indentation + target + " = " + value + "[0]");
                                    else if (index == 1)
                                        extraLines.Append("\r\n" + indentation + target + " = " + value + "[1]");
                                }
                            }
                        }
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Converts one member use of the array variable name and returns true when a size, empty,
    /// front, back or at form is found, or when a whole-statement sort or reverse is rewritten.
    /// Other cases may still change the line through the iterator-loop conversion while the method
    /// returns false. start and end are passed by value except to the iterator-loop call and are
    /// moved only in the sort and reverse cases.
    /// </summary>
    public static bool ConvertArrayMember(ref string line, string name, int start, int end)
    {
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".size()", false, true))
        {
            line = StringUtils.ReplaceRange(line, start, end + ".size()".Length - start, "len(" + name + ")");
            return true;
        }
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".empty()", false, true))
        {
            // Python truthiness is used here, unlike the vector and map versions: !a.empty()
            // becomes just a, and a.empty() becomes "not a".
            if (start > 0 && TextUtils.PreviousNonSpaceChar(line, start - 1) == '!')
            {
                int notPos = line.LastIndexOf('!', start);
                line = StringUtils.ReplaceRange(line, notPos, end + ".empty()".Length - notPos, name);
            }
            else
                line = StringUtils.ReplaceRange(line, start, end + ".empty()".Length - start, "not " + name);
            return true;
        }
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".front()", false, true))
        {
            line = StringUtils.ReplaceRange(line, end, ".front()".Length, "[0]");
            return true;
        }
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".back()", false, true))
        {
            line = StringUtils.ReplaceRange(line, end, ".back()".Length, "[len(" + name + ") - 1]");
            return true;
        }
        if (end < line.Length && TextUtils.StartsWithAt(line, end, ".at(", false, true))
        {
            // ']' replaces the closing parenthesis first, while atClose is still valid, then the
            // four characters ".at(" become '['; a.at(i) becomes a[i]. true is returned even when
            // the call is not closed on this line.
            int atOpen = line.IndexOf('(', end), atClose = Brackets.FindClosingBracket(line, atOpen);
            if (atClose > -1)
            {
                line = StringUtils.ReplaceCharAt(line, atClose, ']');
                line = StringUtils.ReplaceRange(line, end, ".at(".Length, "[");
            }
            return true;
        }
        InputOutputConverter.ConvertIteratorLoop(ref line, name, ref start, ref end);
        if (end < line.Length)
        {
            if (TextUtils.StartsWithAt(line, end, ".begin()", false, true) || TextUtils.StartsWithAt(line, end, ".cbegin()", false, true))
            {
                // start - 1 > 0 means the name starts at index 2 or later, leaving room for a
                // function name and '(' before it.
                if (start - 1 > 0 && TextUtils.PreviousNonSpaceChar(line, start - 1) == '(')
                {
                    int openParen = line.LastIndexOf('(', start);
                    int closeParen = Brackets.FindClosingBracket(line, openParen);
                    if (closeParen > -1)
                    {
                        int afterBegin;
                        if (TextUtils.StartsWithAt(line, end, ".begin()", false, true))
                            afterBegin = end + ".begin()".Length;
                        else
                            afterBegin = end + ".cbegin()".Length;
                        if (TextUtils.NextNonSpaceChar(line, afterBegin) == ',')
                        {
                            int commaPos = line.IndexOf(',', afterBegin);
                            string functionName = line.Substring(0, openParen).Trim();
                            // sort and reverse are accepted only when the text before the '(' is
                            // exactly their name and the line starts with it, so the call is a
                            // statement of its own.
                            bool isSort = (functionName == "std::sort" || functionName == "sort") && (TextUtils.StartsWithAt(line, 0, "std::sort", true, true) || TextUtils.StartsWithAt(line, 0, "sort", true, true)), isReverse = (functionName == "std::reverse" || functionName == "reverse") && (TextUtils.StartsWithAt(line, 0, "std::reverse", true, true) || TextUtils.StartsWithAt(line, 0, "reverse", true, true));
                            // The call's closing parenthesis must be the last character before any
                            // trailing ';' or spaces.
                            if ((isSort || isReverse) && closeParen == line.TrimEnd(';', ' ').Length - 1)
                            {
                                string rangeEnd = line.Substring(commaPos + 1, closeParen - commaPos - 1).Trim();
                                if (isSort)
                                {
                                    rangeEnd = TextUtils.ReplaceWord(rangeEnd, "std::less", "less", false, true);
                                    rangeEnd = TextUtils.ReplaceWord(rangeEnd, "std::greater", "greater", false, true);
                                    // std::greater is shortened too, but only a plain range or a
                                    // less comparator qualifies, so std::sort(a.begin(), a.end())
                                    // becomes a.sort() and a greater comparator leaves the line
                                    // alone.
                                    if (rangeEnd == name + ".end()" || StringUtils.StartsWithOrdinal(rangeEnd, name + ".end(), less") || rangeEnd == name + ".cend()" || StringUtils.StartsWithOrdinal(rangeEnd, name + ".cend(), less"))
                                    {
                                        line = TextUtils.GetIndentation(line) + name + ".sort()";
                                        start = TextUtils.IndexOfWord(line, name, 0, true);
                                        end = start + name.Length;
                                        return true;
                                    }
                                }
                                else if (isReverse && rangeEnd == name + ".end()")
                                {
                                    line = TextUtils.GetIndentation(line) + name + ".reverse()";
                                    start = TextUtils.IndexOfWord(line, name, 0, true);
                                    end = start + name.Length;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Converts an algorithm call whose first argument is name.begin() or name.cbegin(), with the
    /// name as the first argument inside the call's parentheses. find compared with != name.end()
    /// becomes "x in name"; whole-statement reverse and sort become name.reverse() and name.sort();
    /// min_element and max_element over the whole range become min(name) and max(name). start and
    /// end are moved to the name in the rewritten text.
    /// </summary>
    private static void ConvertAlgorithmCall(ref string line, string name, ref int start, ref int end)
    {
        if (start - 1 > 0 && TextUtils.PreviousNonSpaceChar(line, start - 1) == '(')
        {
            int openParen = line.LastIndexOf('(', start);
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen > -1)
            {
                int afterBegin;
                if (TextUtils.StartsWithAt(line, end, ".begin()", false, true))
                    afterBegin = end + ".begin()".Length;
                else
                    afterBegin = end + ".cbegin()".Length;
                if (TextUtils.NextNonSpaceChar(line, afterBegin) == ',')
                {
                    int commaPos = line.IndexOf(',', afterBegin);
                    string functionName = line.Substring(0, openParen).Trim();
                    // find, min_element and max_element are matched by the end of the text before
                    // '(', so they may sit inside a larger expression such as "if (std::find";
                    // sort and reverse must match exactly because they must be the whole
                    // statement.
                    if (TextUtils.EndsWithAt(functionName, functionName.Length - 1, "std::find", false, true) || TextUtils.EndsWithAt(functionName, functionName.Length - 1, "find", false, true))
                    {
                        if (TextUtils.StartsWithAt(line, closeParen + 1, "!=", true, true))
                        {
                            int notEqualsEnd = StringUtils.IndexOfOrdinal(line, "!=", closeParen + 1) + "!=".Length;
                            if (TextUtils.StartsWithAt(line, notEqualsEnd, name + ".end()", true, true))
                            {
                                string argumentText = Brackets.GetInnerText(line, openParen, closeParen);
                                if (argumentText.Length > 0)
                                {
                                    List<string> arguments = TextUtils.SplitOutsideBrackets(argumentText, ',', false);
                                    // The range must end at the same container's end(); the third
                                    // argument is the value searched for.
                                    if (arguments.Count == 3 && arguments[1].Trim() == name + ".end()")
                                    {
                                        string value = arguments[2].Trim();
                                        // std::find is searched for first so that its "std::"
                                        // prefix is included in the replaced span.
                                        int findStart = StringUtils.LastIndexOfOrdinal(line, "std::find", openParen);
                                        if (findStart == -1)
                                            findStart = StringUtils.LastIndexOfOrdinal(line, "find", openParen);
                                        if (findStart == -1)
                                            return;
                                        int endPos = StringUtils.IndexOfOrdinal(line, ".end()", notEqualsEnd) + ".end()".Length;
                                        // The span from find through the ".end()" after "!=" is
                                        // replaced: std::find(v.begin(), v.end(), x) != v.end()
                                        // becomes "x in v".
                                        line = StringUtils.ReplaceRange(line, findStart, endPos - findStart, value + " in " + name);
                                        start = TextUtils.IndexOfWord(line, name, 0, true);
                                        end = start + name.Length;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    else if ((functionName == "std::reverse" || functionName == "reverse") && (TextUtils.StartsWithAt(line, 0, "std::reverse", true, true) || TextUtils.StartsWithAt(line, 0, "reverse", true, true)))
                    {
                        if (closeParen != line.TrimEnd(';', ' ').Length - 1 || line.Substring(commaPos + 1, closeParen - commaPos - 1).Trim() != name + ".end()")
                            return;
                        line = TextUtils.GetIndentation(line) + name + ".reverse()";
                        start = TextUtils.IndexOfWord(line, name, 0, true);
                        end = start + name.Length;
                        return;
                    }
                    else if ((functionName == "std::sort" || functionName == "sort") && (TextUtils.StartsWithAt(line, 0, "std::sort", true, true) || TextUtils.StartsWithAt(line, 0, "sort", true, true)))
                    {
                        if (closeParen != line.TrimEnd(';', ' ').Length - 1)
                            return;
                        string rangeEnd = line.Substring(commaPos + 1, closeParen - commaPos - 1).Trim();
                        rangeEnd = TextUtils.ReplaceWord(rangeEnd, "std::less", "less", false, true);
                        rangeEnd = TextUtils.ReplaceWord(rangeEnd, "std::greater", "greater", false, true);
                        // Only a plain range or a less comparator qualifies, as in
                        // ConvertArrayMember.
                        if (rangeEnd == name + ".end()" || StringUtils.StartsWithOrdinal(rangeEnd, name + ".end(), less"))
                        {
                            line = TextUtils.GetIndentation(line) + name + ".sort()";
                            start = TextUtils.IndexOfWord(line, name, 0, true);
                            end = start + name.Length;
                            return;
                        }
                    }
                    else if ((TextUtils.EndsWithAt(functionName, functionName.Length - 1, "std::min_element", false, true) || TextUtils.EndsWithAt(functionName, functionName.Length - 1, "min_element", false, true)) && line.Substring(commaPos + 1, closeParen - commaPos - 1).Trim() == name + ".end()")
                    {
                        int minStart = StringUtils.LastIndexOfOrdinal(line, "std::min_element", openParen);
                        if (minStart == -1)
                            minStart = StringUtils.LastIndexOfOrdinal(line, "min_element", openParen);
                        if (minStart == -1)
                            return;
                        line = StringUtils.ReplaceRange(line, minStart, 1 + closeParen - minStart, "min(" + name + ")");
                        // A '*' directly before the call, which dereferenced the returned
                        // iterator, is removed because min(v) already gives the value:
                        // *std::min_element(v.begin(), v.end()) becomes min(v).
                        if (minStart > 0 && line[minStart - 1] == '*')
                        {
                            line = line.Remove(minStart - 1, 1);
                            minStart--;
                        }
                        start = TextUtils.IndexOfWord(line, name, minStart, true);
                        end = start + name.Length;
                        return;
                    }
                    else if ((TextUtils.EndsWithAt(functionName, functionName.Length - 1, "std::max_element", false, true) || TextUtils.EndsWithAt(functionName, functionName.Length - 1, "max_element", false, true)) && line.Substring(commaPos + 1, closeParen - commaPos - 1).Trim() == name + ".end()")
                    {
                        int maxStart = StringUtils.LastIndexOfOrdinal(line, "std::max_element", openParen);
                        if (maxStart == -1)
                            maxStart = StringUtils.LastIndexOfOrdinal(line, "max_element", openParen);
                        if (maxStart == -1)
                            return;
                        line = StringUtils.ReplaceRange(line, maxStart, 1 + closeParen - maxStart, "max(" + name + ")");
                        if (maxStart > 0 && line[maxStart - 1] == '*')
                        {
                            line = line.Remove(maxStart - 1, 1);
                            maxStart--;
                        }
                        start = TextUtils.IndexOfWord(line, name, maxStart, true);
                        end = start + name.Length;
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Converts the argument of the push_back call just renamed at end into the vector's element
    /// type, taken from typeName's template arguments, using InitializerConverter. The argument
    /// text is replaced only when TryConvert succeeds; with an empty typeName nothing is done.
    /// </summary>
    private static void ConvertPushBackArgument(ref string line, int end, string typeName)
    {
        if (typeName.Length > 0)
        {
            int openParen = line.IndexOf('(', end);
            if (openParen > -1)
            {
                int closeParen = Brackets.FindClosingBracket(line, openParen);
                if (closeParen > -1)
                {
                    string argument = Brackets.GetTextBetween(line, openParen, closeParen).Trim();
                    InitializerConverter converter = new InitializerConverter(TemplateUtils.GetTemplateArguments(typeName), "", "", false);
                    if (converter.TryConvert(ref argument, false))
                        line = StringUtils.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, argument);
                }
            }
        }
    }
    /// <summary>
    /// Converts the element list of a nested vector initializer, such as "{1, 2}, {3}", into Python
    /// list brackets. depth counts how often the Python vector type name appears in the element
    /// type, and conversion goes ahead only if the whitespace-free initializer holds that many '{'
    /// in a row. Each top-level element starting with '{' becomes "[...]", by recursion when the
    /// next inner type is again the vector type and by stripping the braces otherwise.
    /// </summary>
    private static bool ConvertNestedVectorInitializer(string typeName, ref string initializer)
    {
        string innerType = TemplateUtils.GetTemplateArguments(typeName);
        int depth = TextUtils.CountOccurrences(innerType, StlTypeNames.GetPythonType(StlType.STLVector));
        if (depth > 0 && StringUtils.RemoveWhitespace(initializer).Contains(TextUtils.Repeat(depth, "{")))
        {
            string result = "";
            List<string> elements = TextUtils.SplitOutsideBrackets(initializer, ',', false);
            for (int index = 0; index < elements.Count; index++)
            {
                if (index > 0)
                    result += ", ";
                string element = elements[index].Trim();
                if (element.StartsWith('{'))
                {
                    // An element type without '<' is not a template, and the braced element is
                    // kept as it is.
                    int anglePos = innerType.IndexOf('<');
                    if (anglePos > -1)
                    {
                        string nestedType = Brackets.GetInnerText(innerType, anglePos);
                        if (StringUtils.StartsWithOrdinal(nestedType, StlTypeNames.GetPythonType(StlType.STLVector)))
                        {
                            if (AppCore.IsCancelled)
                                return false;
                            string nestedInitializer = Brackets.GetInnerText(element, 0);
                            // The nested type is wrapped in angle brackets so the recursive call's
                            // GetTemplateArguments yields it back as the element type; the
                            // recursive result is used whether or not it reports a change.
                            ConvertNestedVectorInitializer("<" + nestedType + ">", ref nestedInitializer);
                            element = "[" + nestedInitializer + "]";
                        }
                        else if (element.EndsWith('}'))
                            element = "[" + element.Substring(1, element.Length - 2).Trim() + "]";
                    }
                }
                result += element;
            }
            initializer = result;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Converts the initializer of a vector, map or unordered map variable into a Python list or
    /// dict expression. Two shapes are handled: a braced list, optionally preceded by the type and
    /// its template arguments, and a constructor call Type&lt;...&gt;(...). A vector's braced list
    /// becomes "[...]" and a map's list of "{k, v}" pairs becomes "{k: v, ...}". It returns false
    /// for an empty typeName, for other container types, for types StlTypeNames does not mark as
    /// convertible, and for map entries not in pair form.
    /// </summary>
    public static bool ConvertContainerInitializer(ref string initializer, string typeName, string pythonType)
    {
        if (typeName.Length == 0)
            return false;
        if (pythonType != StlTypeNames.GetPythonType(StlType.STLVector) && pythonType != StlTypeNames.GetPythonType(StlType.STLMap) && pythonType != StlTypeNames.GetPythonType(StlType.STLUnorderedMap))
            return false;
        if (!StlTypeNames.IsConvertible(pythonType))
            return false;
        // An initializer that is a whole constructor call wrapped in one outer pair of braces,
        // such as "{Type<int>(...)}", has those braces removed first so the constructor branch
        // below can handle it.
        if (initializer.StartsWith('{') && initializer.EndsWith('}') && Brackets.FindClosingBracket(initializer, 0) == initializer.Length - 1 && TextUtils.PreviousNonSpaceChar(initializer, initializer.Length - 2) == ')' && (TextUtils.StartsWithAt(initializer, 1, pythonType, false, true) || TextUtils.StartsWithAt(initializer, 1, Keywords.Qualifier + " " + pythonType, false, true)))
            initializer = initializer.Substring(1, initializer.Length - 2).Trim();
        string kind = pythonType;
        if (initializer.EndsWith('}'))
        {
            // A type prefix before the brace list is dropped when '>' comes right before the '{',
            // so "Type<int>{1, 2}" becomes "{1, 2}".
            if (StringUtils.StartsWithOrdinal(initializer, pythonType) || StringUtils.StartsWithOrdinal(initializer, Keywords.Qualifier + " " + pythonType))
            {
                int bracePos = initializer.IndexOf('{');
                if (typeName.Length > 0 && TextUtils.PreviousNonSpaceChar(initializer, bracePos - 1) == '>')
                    initializer = initializer.Remove(0, bracePos);
            }
            if (initializer.StartsWith('{'))
            {
                int braceStart = 0, braceEnd = Brackets.FindClosingBracket(initializer, braceStart);
                // For lists the elements are converted to the element type by ListInitializer
                // before the content is read; braceEnd is passed by ref because that conversion
                // can change the length.
                if (kind == "list")
                {
                    string elementType = TemplateUtils.GetTemplateArguments(typeName);
                    ListInitializer.ConvertElements(ref initializer, elementType, ContainerKind.ListType, -1, false, braceStart, ref braceEnd);
                }
                string content = Brackets.GetInnerText(initializer, braceStart, braceEnd), listName = StlTypeNames.GetPythonType(StlType.STLVector);
                // A content that is itself a vector constructor taking a braced list, such as
                // "Type<int>({1, 2})", is unwrapped to the list's inner text "1, 2", and that text
                // replaces the content in initializer.
                if (StringUtils.StartsWithOrdinal(content, Keywords.Qualifier + " " + listName) || StringUtils.StartsWithOrdinal(content, listName))
                {
                    int afterName = StringUtils.IndexOfOrdinal(content, listName) + StlTypeNames.GetPythonType(StlType.STLVector).Length;
                    if (afterName < content.Length && TextUtils.NextNonSpaceChar(content, afterName) == '<')
                    {
                        int angleStart = content.IndexOf('<', afterName), angleEnd = Brackets.FindClosingAngleBracket(content, angleStart);
                        if (angleEnd > -1 && angleEnd + 1 < content.Length && TextUtils.NextNonSpaceChar(content, angleEnd + 1) == '(')
                        {
                            int parenStart = content.IndexOf('(', angleEnd + 1), parenEnd = Brackets.FindClosingBracket(content, parenStart);
                            if (parenEnd > -1)
                            {
                                string parenContent = Brackets.GetInnerText(content, parenStart, parenEnd);
                                if (parenContent.Length > 0 && parenContent.StartsWith('{') && parenContent.EndsWith('}') && Brackets.FindClosingBracket(parenContent, 0) == parenContent.Length - 1)
                                {
                                    string unwrapped = Brackets.GetTextBetween(parenContent, 0, parenContent.Length - 1);
                                    initializer = TextUtils.ReplaceAll(initializer, content, unwrapped, false, true);
                                    content = unwrapped;
                                    braceEnd = Brackets.FindClosingBracket(initializer, braceStart);
                                }
                            }
                        }
                    }
                }
                // Nested braces inside a vector's content are turned into Python brackets, and the
                // closing brace is found again since the content's length changed.
                if (content.Length > 0 && pythonType == listName && ConvertNestedVectorInitializer(typeName, ref content))
                {
                    initializer = StringUtils.ReplaceRange(initializer, braceStart + 1, braceEnd - braceStart - 1, content);
                    braceEnd = Brackets.FindClosingBracket(initializer, braceStart);
                }
                // A list takes the converted content between square brackets; a dict re-reads its
                // content from initializer.
                if (pythonType == "list")
                    initializer = "[" + content + "]";
                else if (pythonType == "dict")
                {
                    string dictContent = Brackets.GetInnerText(initializer, braceStart);
                    if (dictContent.Length > 0)
                    {
                        List<string> entries = TextUtils.SplitOutsideBrackets(dictContent, ',', false);
                        bool invalid = false;
                        foreach (string entry in entries)
                        {
                            // Every top-level entry must be a braced pair, otherwise the method
                            // returns false and the caller keeps the original text.
                            if (!TextUtils.StartsWithAt(entry, 0, '{', true) || !TextUtils.EndsWithAt(entry, entry.Length - 1, '}', true))
                            {
                                invalid = true;
                                break;
                            }
                        }
                        if (invalid)
                            return false;
                        string result = "";
                        for (int index = 0; index < entries.Count; index++)
                        {
                            string pair = entries[index].Trim();
                            // Each entry loses its braces and is split at its top-level comma, so
                            // {{1, "a"}, {2, "b"}} becomes {1: "a", 2: "b"}; an entry with other
                            // than two parts returns false.
                            pair = pair.Substring(1, pair.Length - 2).Trim();
                            if (index > 0)
                                result += ", ";
                            List<string> pairParts = TextUtils.SplitOutsideBrackets(pair, ',', false);
                            if (pairParts.Count == 2)
                                result = result + pairParts[0].Trim() + ": " + pairParts[1].Trim();
                            else
                            {
                                invalid = true;
                                break;
                            }
                        }
                        if (invalid)
                            return false;
                        initializer = "{" + result + "}";
                    }
                }
            }
            // true is returned for any initializer ending in '}', even when it did not start with
            // '{' after the prefix check and was left unchanged.
            return true;
        }
        // Constructor form: Type<...>(...), optionally preceded by Keywords.Qualifier and a space.
        if (StringUtils.StartsWithOrdinal(initializer, Keywords.Qualifier + " " + pythonType + "<") || StringUtils.StartsWithOrdinal(initializer, pythonType + "<"))
        {
            int angleStart = initializer.IndexOf('<'), angleEnd = Brackets.FindClosingAngleBracket(initializer, angleStart);
            if (angleEnd > -1 && angleEnd < initializer.Length - 1 && TextUtils.NextNonSpaceChar(initializer, angleEnd + 1) == '(')
            {
                int parenStart = initializer.IndexOf('(', angleEnd + 1);
                string arguments = Brackets.GetInnerText(initializer, parenStart);
                // A braced argument, as in Type<int>({1, 2}), is converted like the braced list
                // above, working inside the constructor's parentheses.
                if (arguments.StartsWith('{'))
                {
                    int braceStart = initializer.IndexOf('{', parenStart), braceEnd = Brackets.FindClosingBracket(initializer, braceStart);
                    string content = Brackets.GetInnerText(initializer, braceStart, braceEnd), listName = StlTypeNames.GetPythonType(StlType.STLVector);
                    if (StringUtils.StartsWithOrdinal(content, Keywords.Qualifier + " " + listName) || StringUtils.StartsWithOrdinal(content, listName))
                    {
                        int afterName = StringUtils.IndexOfOrdinal(content, listName) + listName.Length;
                        if (afterName < content.Length && TextUtils.NextNonSpaceChar(content, afterName) == '<')
                        {
                            int nestedAngleStart = content.IndexOf('<', afterName), nestedAngleEnd = Brackets.FindClosingAngleBracket(content, nestedAngleStart);
                            if (nestedAngleEnd > -1 && nestedAngleEnd + 1 < content.Length && TextUtils.NextNonSpaceChar(content, nestedAngleEnd + 1) == '(')
                            {
                                int nestedParenStart = content.IndexOf('(', nestedAngleEnd + 1), nestedParenEnd = Brackets.FindClosingBracket(content, nestedParenStart);
                                if (nestedParenEnd > -1)
                                {
                                    string nestedContent = Brackets.GetInnerText(content, nestedParenStart, nestedParenEnd);
                                    if (nestedContent.Length > 0 && nestedContent.StartsWith('{') && nestedContent.EndsWith('}') && Brackets.FindClosingBracket(nestedContent, 0) == nestedContent.Length - 1)
                                    {
                                        string unwrapped = Brackets.GetTextBetween(nestedContent, 0, nestedContent.Length - 1);
                                        initializer = TextUtils.ReplaceAll(initializer, content, unwrapped, false, true);
                                        content = unwrapped;
                                        arguments = "{" + content + "}";
                                        braceEnd = Brackets.FindClosingBracket(initializer, braceStart);
                                    }
                                }
                            }
                        }
                    }
                    if (content.Length > 0 && pythonType == listName && ConvertNestedVectorInitializer(typeName, ref content))
                        arguments = "{" + content + "}";
                    // The list result replaces the whole constructor expression with "[content]".
                    if (pythonType == "list")
                        initializer = "[" + content + "]";
                    else if (pythonType == "dict")
                    {
                        string dictContent = Brackets.GetInnerText(initializer, braceStart);
                        if (dictContent.Length > 0)
                        {
                            List<string> entries = TextUtils.SplitOutsideBrackets(dictContent, ',', false);
                            bool invalid = false;
                            foreach (string entry in entries)
                            {
                                if (!TextUtils.StartsWithAt(entry, 0, '{', true) || !TextUtils.EndsWithAt(entry, entry.Length - 1, '}', true))
                                {
                                    invalid = true;
                                    break;
                                }
                            }
                            if (invalid)
                                return false;
                            string result = "";
                            for (int index = 0; index < entries.Count; index++)
                            {
                                string pair = entries[index].Trim();
                                pair = pair.Substring(1, pair.Length - 2).Trim();
                                if (index > 0)
                                    result += ", ";
                                List<string> pairParts = TextUtils.SplitOutsideBrackets(pair, ',', false);
                                if (pairParts.Count == 2)
                                    result = result + pairParts[0].Trim() + ": " + pairParts[1].Trim();
                                else
                                {
                                    invalid = true;
                                    break;
                                }
                            }
                            if (invalid)
                                return false;
                            initializer = "{" + result + "}";
                        }
                    }
                }
                else
                {
                    // Any other argument text is passed to the Python constructor as is:
                    // Type<int>(other) becomes list(other), and an empty argument list becomes []
                    // or {}.
                    if (pythonType == "list")
                    {
                        if (arguments.Length == 0)
                            initializer = "[]";
                        else
                            initializer = "list(" + arguments + ")";
                        return true;
                    }
                    if (pythonType == "dict")
                    {
                        if (arguments.Length == 0)
                            initializer = "{}";
                        else
                            initializer = "dict(" + arguments + ")";
                        return true;
                    }
                }
            }
            // A constructor-shaped prefix with no parenthesis after the angle brackets still
            // returns true with the text unchanged.
            return true;
        }
        return false;
    }
}
