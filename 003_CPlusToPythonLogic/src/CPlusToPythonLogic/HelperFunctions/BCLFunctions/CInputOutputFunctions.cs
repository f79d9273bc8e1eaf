/*
 * Translates one line of C++ console output (`cout`/`wcout` calls, `<<` chains and stream-format
 * calls) into target-language print statements, chiefly Python `python_print` lines. The static
 * fields below hold the current stream format state (base, notation, width, precision, alignment,
 * case). Because they are static, a `setf`, `setw` or manipulator seen on one line still shapes
 * the output of later lines until `ResetClassData` restores the defaults.
 * `TraceAndDebugConversion` is the entry point. It first rewrites `put` calls in place, then tries
 * `SetFill` (member calls such as `cout.width(5)`), and only if that fails tries
 * `ConvertCoutSequence` (`<<` chains). `ConvertFlags` and `ClearFlags` update the shared state,
 * and stream features that have no conversion are only recorded through
 * `OutputFunctions.AppendToCodeBlock`.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CPlusToPythonLogic.CodeLibraries;

namespace CPlusToPythonLogic.HelperFunctions.BCLFunctions
{
    static class CInputOutputFunctions
    {
        #region Class Data

        /// <summary>
        /// Set once any formatting call or manipulator has been seen. While it is true, each
        /// printed non-text item gets a `.format` string; while false, items are printed as they
        /// are.
        /// </summary>
        private static bool insertion = false;
        /// <summary>
        /// Field width from `setw` or `cout.width`. `ConvertCoutSequence` resets it to 0 after one
        /// formatted item, so it applies to the next value only; 0 means no width.
        /// </summary>
        private static int width = 0;
        /// <summary>
        /// Precision from `setprecision` or `cout.precision`. Unlike width, it stays set until
        /// changed; only values above 0 are put into the format string.
        /// </summary>
        private static int precision = 0;
        /// <summary>
        /// Both `_decimal` and `_float` start true. Because `_decimal` is tested first when
        /// choosing the format character, the default character is 'd' until a base or notation
        /// call clears these flags.
        /// </summary>
        private static bool _decimal = true;
        private static bool _float = true;
        /// <summary>
        /// `hex`, `scientific` and `octal` select 'x', 'e' or 'o' when the earlier flags are false.
        /// `uppercase` turns 'x' and 'e' into 'X' and 'E'.
        /// </summary>
        private static bool hex = false;
        /// <summary>
        /// Passed to the format-string builder as the left-alignment option; `right` and
        /// `ios::right` set it back to false.
        /// </summary>
        private static bool left = false;
        private static bool octal = false;
        private static bool scientific = false;
        private static bool uppercase = false;
        private static bool general = false;

        #endregion

        #region Trace / Debug Functions

        /// <summary>
        /// Puts every format field back to its starting value, including `left` and `uppercase`,
        /// which `ClearFlags` leaves alone. Without this call, state from one conversion carries
        /// into the next.
        /// </summary>
        public static void ResetClassData()
        {
            insertion = false;
            width = 0;
            precision = 0;
            _decimal = true;
            _float = true;
            hex = false;
            left = false;
            scientific = false;
            uppercase = false;
            general = false;
            octal = false;
        }

        /// <summary>
        /// Rewrites `output` in place for `put` calls. It sets `cout` to true, and appends a blank
        /// line to `headerFile`, only when the line was consumed as a stream-member call or a
        /// `&lt;&lt;` chain; the generated Python lines for a chain go into `argFixList` after
        /// index `fixListStart`.
        /// </summary>
        public static void TraceAndDebugConversion(ref string output, StringBuilder headerFile,
            List<string> argFixList, int fixListStart, bool function, out bool cout)
        {
            // Starts false so every path that does not handle the line reports "not a cout line".
            cout = false;

            // Wide-stream output is folded onto `cout` so that every later check only has to look
            // for one stream name.
            output = Strings.Replace(output, "wcout", "cout", true, true);
            output = Strings.Replace(output, "std::wcout", "cout", true, true);

            // put
            if (LanguageSettings.DestinationLanguageIsCSharp)
            {
                // For C# and Java, `put` is a plain rename; the argument `1` passed to
                // `ReplaceFunctionCall` is handed on with each rename.
                CodeReplacement.ReplaceFunctionCall(ref output, "cout.put", "System.Console.Write", 1);
                CodeReplacement.ReplaceFunctionCall(ref output, "std::cout.put", "System.Console.Write", 1);
            }
            else if (LanguageSettings.DestinationLanguageIsJava)
            {
                CodeReplacement.ReplaceFunctionCall(ref output, "cout.put", "System.out.print", 1);
                CodeReplacement.ReplaceFunctionCall(ref output, "std::cout.put", "System.out.print", 1);
            }
            else if (LanguageSettings.DestinationLanguageIsPython)
            {
                // cout.put('a') becomes:
                // python_print('a', end = "");

                if (ConversionOptions.IsEnabled(""))
                {
                    // When this option is enabled, bare `cout.put` is qualified so that the single
                    // `std::cout.put(` test below also catches it.
                    output = Strings.Replace(output, "cout.put", "std::cout.put", true, true);
                }

                // Only a line that begins with the call is rewritten; a `put` call in the middle
                // of a line is left unchanged.
                if (output.TrimStart().StartsWith("std::cout.put("))
                {
                    // Since the trimmed line starts with `std::cout.put(`, the first '(' in the
                    // line is the one that opens that call.
                    int startParen = output.IndexOf('(');
                    int endParen = CSharpHelperFunctions.FindEndOfParens(output, startParen);

                    // `FindEndOfParens` gives -1 when no matching ')' is found, and the line is
                    // then left alone.
                    if (endParen > -1)
                    {
                        string functionArgs = StringFunctions.GetParenthesizedValue(output, startParen, endParen);

                        if (functionArgs.Length > 0)
                        {
                            // A `put` call with two or more arguments is left untouched; only the
                            // one-character form is mapped to `python_print`.
                            if (CSharpHelperFunctions.PointSplit(functionArgs, ',').Count == 1)
                            {
                                // Found a call to put with only one argument

                                // insert the new formatting arg and replace "std::cout.put" with "python_print"

                                int searchLocation = Strings.IndexOf(output, "std::cout.put");

                                // The text is inserted before the closing paren first, because
                                // that position lies after the name; renaming first would change
                                // the name's length and shift `endParen`. Example:
                                // `std::cout.put('a');` becomes `std::cout.put('a', end = "");`
                                // and then `python_print('a', end = "");`.
                                output = output.Insert(endParen, ", end = \"\"");
                                output = output.StringMid(searchLocation, "std::cout.put".Length, "python_print");

                            }  // End of found a call to put with only one argument.

                        }  // End of function args not empty.

                    }  // End of found closing paren.

                }  // End of call to put.

            }  // End of if Python.

            // --------------------

            if (SetFill(output))
            {
                // `SetFill` is tried before the `<<` conversion, so a line such as
                // `cout.width(5);` only changes the shared state and produces no print line.
                StringBuilderFunctions.AppendLine(headerFile);
                cout = true;
                return;
            }
            else if (ConvertCoutSequence(output, argFixList, fixListStart, function))
            {
                StringBuilderFunctions.AppendLine(headerFile);
                cout = true;
                return;
            }
        }

        /// <summary>
        /// Applies a `|`-separated list of `ios` flags to the shared state; `setFlags` is true for
        /// `setf` and `setiosflags` and false for `unsetf` and `resetiosflags`. Example: `ios::hex
        /// | ios::uppercase` with `setFlags` true clears the base and notation flags, sets `hex`,
        /// records the uppercase note and sets `uppercase`, so later values are formatted with 'X'.
        /// </summary>
        private static void ConvertFlags(string flags, bool setFlags)
        {
            var flagsList = CSharpHelperFunctions.PointSplit(flags, '|');

            int size = flagsList.Count;
            for (int index = 0; index < size; index++)
            {
                // Each part is trimmed before matching; a flag name not listed in these cases is
                // ignored without any note.
                switch (flagsList[index].Trim())
                {
                    case "ios::boolalpha":
                    case "std::ios::boolalpha":
                        {
                            // Base and notation flags exclude one another. Setting one first
                            // clears the others; unsetting one clears only that flag and leaves
                            // the rest as they are.
                            if (setFlags)
                            {
                                ClearFlags();
                            }
                            OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutBoolAlpha);
                            break;
                        }
                    case "ios::dec":
                    case "std::ios::dec":
                        {
                            if (setFlags)
                            {
                                ClearFlags();
                            }
                            _decimal = setFlags;
                            break;
                        }
                    case "ios::fixed":
                    case "std::ios::fixed":
                        {
                            if (setFlags)
                            {
                                ClearFlags();
                            }
                            _float = setFlags;
                            break;
                        }
                    case "ios::hex":
                    case "std::ios::hex":
                        {
                            if (setFlags)
                            {
                                ClearFlags();
                            }
                            hex = setFlags;
                            break;
                        }
                    case "ios::internal":
                    case "std::ios::internal":
                        {
                            // `internal`, `showbase`, `showpoint`, `showpos` and `unitbuf` have no
                            // format equivalent here. They only add a note to the code block and
                            // do not change the state, whichever way `setFlags` points.
                            OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutInternal);
                            break;
                        }
                    case "std::ios::left":
                    case "ios::left":
                        {
                            left = setFlags;
                            break;
                        }
                    case "ios::oct":
                    case "std::ios::oct":
                        {
                            if (setFlags)
                            {
                                ClearFlags();
                            }
                            octal = setFlags;
                            break;
                        }
                    case "ios::right":
                    case "std::ios::right":
                        {
                            // Setting `right` turns left alignment off. Unsetting `right` turns it
                            // on, mirroring the `left` case.
                            left = !setFlags;
                            break;
                        }
                    case "ios::scientific":
                    case "std::ios::scientific":
                        {
                            if (setFlags)
                            {
                                ClearFlags();
                            }
                            scientific = setFlags;
                            break;
                        }
                    case "ios::showbase":
                    case "std::ios::showbase":
                        {
                            OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutShowBase);
                            break;
                        }
                    case "ios::showpoint":
                    case "std::ios::showpoint":
                        {
                            OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutShowPoint);
                            break;
                        }
                    case "ios::showpos":
                    case "std::ios::showpos":
                        {
                            OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutShowPos);
                            break;
                        }
                    case "ios::unitbuf":
                    case "std::ios::unitbuf":
                        {
                            OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutUnitBuf);
                            break;
                        }
                    case "ios::uppercase":
                    case "std::ios::uppercase":
                        {
                            OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutUppercase);
                            // Besides the note, this flag changes the format character for hex and
                            // scientific output.
                            uppercase = setFlags;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Handles a single `cout.&lt;member&gt;(arg)` call. It returns true only for `setf`,
        /// `unsetf`, `flags`, `width`, `precision` and `fill`, and changes only the shared state,
        /// never the line text. It returns false, leaving the line for the `&lt;&lt;` converter,
        /// when there is no `cout.` or no '(', when the parentheses are empty, when the member is
        /// not one of these, or when the argument count is not one.
        /// </summary>
        private static bool SetFill(string lineText)
        {
            // Working on a local copy, the `std::` prefix is dropped so that one bounded search
            // for `cout.` covers both spellings.
            lineText = Strings.Replace(lineText, "std::cout", "cout", true, true);

            int start = StringFunctions.IndexOfBoundedStringCaseInsensitive(lineText, "cout.", 0, true);
            if (start == -1)
            {
                return false;
            }

            // The member name is the word just after `cout.`; for example `cout.precision(3)`
            // gives "precision".
            string functionName = CSharpHelperFunctions.GetWordAtIndex(lineText, start + "cout.".Length);

            int startParen = StringFunctions.PointIndexOf(lineText, '(', start);
            if (startParen == -1)
            {
                return false;
            }

            string parenArgs = StringFunctions.GetParenthesizedValue(lineText, startParen);
            if (parenArgs.Length == 0)
            {
                return false;
            }

            List<string> param = CSharpHelperFunctions.PointSplit(parenArgs, ',');
            // Two-argument `setf` (a value plus a mask) is not converted; it is only recorded as a
            // note, and the line falls through as unhandled.
            if (param.Count == 2 && functionName == "setf")
            {
                OutputFunctions.AppendToCodeBlock(CodeBlockType.CallsToSetfUsingTwoArgs);
                return false;
            }

            if (param.Count != 1)
            {
                return false;
            }


            switch (functionName)
            {
                case "setf":
                    {
                        ConvertFlags(param[0].Trim(), true);
                        insertion = true;
                        break;
                    }
                case "unsetf":
                    {
                        ConvertFlags(param[0].Trim(), false);
                        insertion = true;
                        break;
                    }
                case "flags":
                    {
                        // `flags()` replaces the whole flag set, so alignment and case are cleared
                        // here as well, which `ClearFlags` does not do.
                        ClearFlags();
                        left = false;
                        uppercase = false;
                        ConvertFlags(param[0].Trim(), true);
                        insertion = true;
                        break;
                    }
                case "width":
                    {
                        // An argument that is not an integer literal, such as `cout.width(n)`,
                        // leaves the old width unchanged. It still sets `insertion` and returns
                        // true.
                        if (int.TryParse(param[0].Trim(), out int value))
                        {
                            width = value;
                        }
                        insertion = true;
                        break;
                    }
                case "precision":
                    {
                        if (int.TryParse(param[0].Trim(), out int value))
                        {
                            precision = value;
                        }
                        insertion = true;
                        break;
                    }
                case "fill":
                    {
                        // `fill` is only recorded as a note and does not set `insertion`, yet the
                        // line still counts as handled.
                        OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutFillFunction);
                        break;
                    }
                default:
                    {
                        return false;
                    }
            }

            return true;
        }

        /// <summary>
        /// Clears only the base and notation flags. `left`, `uppercase`, `width` and `precision`
        /// are kept, because those settings are independent of the number base.
        /// </summary>
        private static void ClearFlags()
        {
            _decimal = false;
            _float = false;
            hex = false;
            octal = false;
            scientific = false;
            general = false;
        }

        /// <summary>
        /// Turns a line that starts with `cout&lt;&lt;` or `std::cout&lt;&lt;` into one Python
        /// print line per printed item. Each line is inserted into `argFixList` at `fixListStart +
        /// 1` onward, in source order. Manipulators change the shared state and emit nothing. The
        /// method returns true for any line with that start, even if it emits nothing, and false
        /// otherwise.
        /// </summary>
        private static bool ConvertCoutSequence(string lineText, List<string> argFixList,
            int fixListStart, bool function)
        {
            // This converts code from:
            // cout << 1 << '.' << 0 << endl;
            // To:
            // python_print(1, end = "");
            // python_print('.', end = "");
            // python_print(0, end = "");
            // python_print();

            if (StringFunctions.TrimStart(lineText).StartsWith("cout<<")
                || StringFunctions.TrimStart(lineText).StartsWith("std::cout<<"))
            {
                // Prefix placed in front of every emitted line; the closing-brace step at the end
                // also derives its indent from it.
                string code = FutureStrings.EmptyString;

                int index = -1;
                // Offset from `fixListStart` for the next insertion; it starts at 1 so the
                // generated lines go after the entry at `fixListStart`.
                int counter = 1;
                bool alreadyCalledSetw = false;
                // These two flags limit a `setw` width to the single `<<` item that follows it
                // (see the trace in the loop below).
                bool prepareForTwoCallsToSetw = false;
                string item;
                // Each pass starts at one `<<` and treats the text up to the next `<<` outside a
                // string or char literal as one item. Example: `cout << setw(5) << x << endl;`
                // gives the items `setw(5)`, `x` and `endl`.
                while ((index = StringFunctions.PointIndexOf(lineText, "<<", index + 1, true)) > -1)
                {
                    // When the application's compare-all run is paused, scanning stops and the
                    // line is reported as not converted.
                    if (AppCore.CompareAllCodePaused)
                    {
                        return false;
                    }

                    // Trace for `<< setw(5) << x << y`: the `setw` pass sets `width` to 5 and arms
                    // `prepareForTwoCallsToSetw`; the pass for `x` marks it as already called; the
                    // pass for `y` resets `width` to 0. So only `x` can use the width, even if it
                    // is text and would not be formatted.
                    if (prepareForTwoCallsToSetw)
                    {
                        if (alreadyCalledSetw)
                        {
                            alreadyCalledSetw = false;
                            prepareForTwoCallsToSetw = false;
                            width = 0;
                        }
                        else
                        {
                            alreadyCalledSetw = true;
                        }
                    }

                    // If the << is not in a string or character continue code...
                    // or ELSE it is in a string or character so skip this << and keep looking
                    if (!CSharpHelperFunctions.IsInStringorChar(lineText, index, BracketType.Round))
                    {
                        // A `<<` found inside a literal is skipped by the outer loop, so every
                        // item starts at a real operator.
                        int startIndex = index;
                        int nextIndex = index;

                        while (true)
                        {
                            // Skips any `<<` inside a string or char literal, so `cout << "a<<b";`
                            // stays one item.
                            nextIndex = StringFunctions.PointIndexOf(lineText, "<<", nextIndex + 1, true);

                            // If the next << is not in a string or character jump out of the while loop...
                            // or ELSE it is in a string or character so skip this << and keep looking
                            if (nextIndex == -1
                                || CSharpHelperFunctions.IsInStringorChar(lineText, nextIndex, BracketType.Round) == false)
                            {
                                break;
                            }

                            if (AppCore.CompareAllCodePaused)
                            {
                                return false;
                            }
                        }

                        if (nextIndex > -1)
                        {
                            // The two characters of `<<` are left out and the item is trimmed.
                            item = lineText.Substring(startIndex + 2, nextIndex - startIndex - 2).Trim();
                        }
                        else
                        {
                            // The last item runs to the end of the line, and its trailing ';' is
                            // dropped.
                            item = lineText.Substring(startIndex + 2).Trim().TrimEnd(';');
                        }

                        // Items are consumed as manipulators unless a case below clears this flag;
                        // a consumed item changes state or adds a note and prints nothing.
                        bool skipItem = true;
                        switch (item)
                        {
                            case "boolalpha":
                            case "cout.boolalpha":
                            case "std::boolalpha":
                            case "std::cout.boolalpha":
                                {
                                    // `boolalpha` also clears the base and notation flags, so the
                                    // default 'd'/'f' choice does not apply while `insertion` is
                                    // set; the later format character then depends on which flags
                                    // are set again.
                                    ClearFlags();
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutBoolAlpha);
                                    break;
                                }
                            case "dec":
                            case "cout.dec":
                            case "std::dec":
                            case "std::cout.dec":
                                {
                                    ClearFlags();
                                    _decimal = true;
                                    insertion = true;
                                    break;
                                }
                            case "cout.endl":
                            case "std::endl":
                            case "std::cout.endl":
                            case "endl":
                                {
                                    // `endl` becomes a newline literal, which the emitting step
                                    // below turns into an empty `python_print();`.
                                    item = "\"\\n\"";
                                    skipItem = false;
                                    break;
                                }
                            case "cout.ends":
                            case "std::ends":
                            case "std::cout.ends":
                            case "ends":
                                {
                                    // `ends` becomes a literal holding an escaped NUL, which is
                                    // printed like any other text.
                                    item = "\"\\0\"";
                                    skipItem = false;
                                    break;
                                }
                            case "fixed":
                            case "cout.fixed":
                            case "std::fixed":
                            case "std::cout.fixed":
                                {
                                    ClearFlags();
                                    _float = true;
                                    insertion = true;
                                    break;
                                }
                            case "flush":
                            case "cout.flush":
                            case "std::flush":
                            case "std::cout.flush":
                                {
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutFlush);
                                    break;
                                }
                            case "hex":
                            case "cout.hex":
                            case "std::hex":
                            case "std::cout.hex":
                                {
                                    ClearFlags();
                                    hex = true;
                                    insertion = true;
                                    break;
                                }
                            case "internal":
                            case "cout.internal":
                            case "std::internal":
                            case "std::cout.internal":
                                {
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutInternal);
                                    break;
                                }
                            case "cout.left":
                            case "std::left":
                            case "std::cout.left":
                            case "left":
                                {
                                    // Stream-side `left` and `right` change alignment for every
                                    // later formatted item, not just the next one.
                                    left = true;
                                    insertion = true;
                                    break;
                                }
                            case "noboolalpha":
                            case "cout.noboolalpha":
                            case "std::noboolalpha":
                            case "std::cout.noboolalpha":
                                {
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutNoBoolAlpha);
                                    break;
                                }
                            case "noshowbase":
                            case "cout.noshowbase":
                            case "std::noshowbase":
                            case "std::cout.noshowbase":
                                {
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutNoShowBase);
                                    break;
                                }
                            case "noshowpoint":
                            case "cout.noshowpoint":
                            case "std::noshowpoint":
                            case "std::cout.noshowpoint":
                                {
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutNoShowPoint);
                                    break;
                                }
                            case "noshowpos":
                            case "cout.noshowpos":
                            case "std::noshowpos":
                            case "std::cout.noshowpos":
                                {
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutNoShowPos);
                                    break;
                                }
                            case "nounitbuf":
                            case "cout.nounitbuf":
                            case "std::nounitbuf":
                            case "std::cout.nounitbuf":
                                {
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutNoUnitBuf);
                                    break;
                                }
                            case "nouppercase":
                            case "cout.nouppercase":
                            case "std::nouppercase":
                            case "std::cout.nouppercase":
                                {
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutNoUppercase);
                                    uppercase = false;
                                    break;
                                }
                            case "oct":
                            case "cout.oct":
                            case "std::oct":
                            case "std::cout.oct":
                                {
                                    ClearFlags();
                                    octal = true;
                                    insertion = true;
                                    break;
                                }
                            case "right":
                            case "cout.right":
                            case "std::right":
                            case "std::cout.right":
                                {
                                    left = false;
                                    insertion = true;
                                    break;
                                }
                            case "scientific":
                            case "cout.scientific":
                            case "std::scientific":
                            case "std::cout.scientific":
                                {
                                    ClearFlags();
                                    scientific = true;
                                    insertion = true;
                                    break;
                                }
                            case "showbase":
                            case "cout.showbase":
                            case "std::showbase":
                            case "std::cout.showbase":
                                {
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutShowBase);
                                    break;
                                }
                            case "showpoint":
                            case "cout.showpoint":
                            case "std::showpoint":
                            case "std::cout.showpoint":
                                {
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutShowPoint);
                                    break;
                                }
                            case "showpos":
                            case "cout.showpos":
                            case "std::showpos":
                            case "std::cout.showpos":
                                {
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutShowPos);
                                    break;
                                }
                            case "unitbuf":
                            case "cout.unitbuf":
                            case "std::unitbuf":
                            case "std::cout.unitbuf":
                                {
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutUnitBuf);
                                    break;
                                }
                            case "uppercase":
                            case "cout.uppercase":
                            case "std::uppercase":
                            case "std::cout.uppercase":
                                {
                                    OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutUppercase);
                                    uppercase = true;
                                    break;
                                }
                            default:
                                {
                                    bool isSetFunction;
                                    bool patternHasBase = false;
                                    bool patternHasFill = false;

                                    // A manipulator with an argument is matched on its first word,
                                    // for example "setw" from `setw(5)`.
                                    switch (CSharpHelperFunctions.GetFirstWord(item, 0))
                                    {
                                        case "setiosflags":
                                        case "std::setiosflags":
                                        case "resetiosflags":
                                        case "std::resetiosflags":
                                        case "setprecision":
                                        case "std::setprecision":
                                        case "setw":
                                        case "std::setw":
                                            {
                                                isSetFunction = true;
                                                break;
                                            }
                                        case "std::setbase":
                                        case "setbase":
                                            {
                                                isSetFunction = true;
                                                patternHasBase = true;
                                                break;
                                            }
                                        case "std::setfill":
                                        case "setfill":
                                            {
                                                isSetFunction = true;
                                                patternHasFill = true;
                                                break;
                                            }
                                        default:
                                            {
                                                isSetFunction = false;
                                                break;
                                            }
                                    }

                                    // `setbase` and `setfill` are only recorded as notes and
                                    // skipped; they change neither the base nor the padding.
                                    if (patternHasBase)
                                    {
                                        OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutSetBase);
                                    }
                                    else if (patternHasFill)
                                    {
                                        OutputFunctions.AppendToCodeBlock(CodeBlockType.CoutSetFill);
                                    }
                                    else if (isSetFunction)
                                    {
                                        // Any recognized setter turns on formatting for the items
                                        // that follow, even when its argument cannot be parsed.
                                        insertion = true;
                                        string paramters = "";
                                        int indexOfParenthesis = StringFunctions.PointIndexOf(item, '(', 0);
                                        if (indexOfParenthesis > -1)
                                        {
                                            string argString = StringFunctions.GetParenthesizedValue(item, indexOfParenthesis);
                                            var args = CSharpHelperFunctions.PointSplit(argString, ',');
                                            // A setter called with other than one argument leaves
                                            // the switch with `skipItem` still true, so the item
                                            // is dropped from the output.
                                            if (args.Count != 1)
                                            {
                                                break;
                                            }
                                            paramters = args[0].Trim();
                                        }

                                        if (item.StartsWith("setiosflags")
                                            || item.StartsWith("std::setiosflags"))
                                        {
                                            // `setiosflags(ios::hex)` goes through the same flag
                                            // handling as `cout.setf(ios::hex)`.
                                            ConvertFlags(paramters, true);
                                        }
                                        else if (item.StartsWith("resetiosflags")
                                            || item.StartsWith("std::resetiosflags"))
                                        {
                                            ConvertFlags(paramters, false);
                                        }
                                        else if (item.StartsWith("setprecision")
                                            || item.StartsWith("std::setprecision"))
                                        {
                                            if (int.TryParse(paramters, out int value))
                                            {
                                                precision = value;
                                            }
                                        }
                                        else if (item.StartsWith("setw")
                                            || item.StartsWith("std::setw"))
                                        {
                                            // Only an integer-literal width is used; `setw(n)`
                                            // with a variable leaves `width` unchanged and does
                                            // not arm the one-item reset.
                                            if (int.TryParse(paramters, out int value))
                                            {
                                                width = value;
                                                prepareForTwoCallsToSetw = true;
                                            }
                                        }
                                        else
                                        {
                                            // This branch prints the item as a plain value and
                                            // also turns `insertion` off, so later items on this
                                            // and following lines are printed unformatted until
                                            // another setter turns it back on.
                                            insertion = false;
                                            skipItem = false;
                                        }

                                    }
                                    else
                                    {
                                        // Any other item is an ordinary value or expression and is
                                        // printed.
                                        skipItem = false;
                                    }

                                    break;
                                }
                        }

                        // Format item...
                        if (!skipItem)
                        {
                            // Create format tag... (text takes only the width of setw; a newline none)
                            bool isText = item.TrimStart('*', ' ').StartsWith("\"") || item.TrimStart('*', ' ').StartsWith("'");
                            bool isNewline = item.TrimStart('*', ' ') == "\"\\n\"" || item.TrimStart('*', ' ') == "'\\n'";
                            // Text is formatted only when a width is pending, so padding applies
                            // to it; a newline is never formatted. Leading '*' characters and
                            // spaces are stripped before these checks and again when the item is
                            // emitted.
                            if (insertion && !isNewline && (!isText || width > 0))
                            {
                                // formats = "d"  // _decimal flag
                                // formats = "f"  // _float flag
                                // formats = "x"  // hex flag
                                // formats = "e"  // scientific flag
                                // formats = "o"  // octal flag

                                char formatChar;
                                // Format characters are chosen in the fixed order decimal, float,
                                // hex, scientific, octal; the first flag set wins.
                                if (_decimal)
                                {
                                    formatChar = 'd';
                                }
                                else if (_float)
                                {
                                    formatChar = 'f';
                                }
                                else if (hex)
                                {
                                    if (uppercase)
                                    {
                                        formatChar = 'X';
                                    }
                                    else
                                    {
                                        formatChar = 'x';
                                    }
                                }
                                else if (scientific)
                                {
                                    if (uppercase)
                                    {
                                        formatChar = 'E';
                                    }
                                    else
                                    {
                                        formatChar = 'e';
                                    }
                                }
                                else if (octal)
                                {
                                    formatChar = 'o';
                                }
                                else
                                {
                                    // With no base or notation flag set, `NullChar` is passed,
                                    // which asks for no type character.
                                    formatChar = FutureChars.NullChar;
                                }

                                // For text, the width is passed without a type or precision.
                                // Precision is added only when it is above 0 and the item is not
                                // text.
                                string fullFormatString = OutputFunctions.GetFormatString(0,
                                    width > 0 ? width.ToString() : FutureStrings.EmptyString,
                                    isText ? FutureChars.NullChar : formatChar,
                                    precision > 0 && !isText ? precision.ToString() : FutureStrings.EmptyString,
                                    false, left, false);

                                // The format string is wrapped in quotes so it can be used as a
                                // Python string literal with `.format(...)`.
                                fullFormatString = "\"" + fullFormatString + "\"";

                                // Example: `x` with a pending width of 5 becomes
                                // `python_print("<format>".format(x), end = "");`. The `end = ""`
                                // stops Python from adding a newline after each item.
                                argFixList.Insert(fixListStart + counter, code
                                    + "python_print(" + fullFormatString
                                    + ".format(" + item.TrimStart('*', ' ') + "), end = \"\");");
                                // `width` is used up by the first formatted item, matching how
                                // `setw` applies to one output in C++.
                                width = 0;
                            }
                            else
                            {
                                if (item.TrimStart('*', ' ') == "\"\\n\""
                                    || item.TrimStart('*', ' ') == "'\\n'")
                                {
                                    // A newline item, as a string or char literal, becomes a bare
                                    // `python_print();`.
                                    argFixList.Insert(fixListStart + counter,
                                        code + "python_print();");
                                }
                                else
                                {
                                    // Unformatted items print as they are, also with `end = ""`,
                                    // so items on one line stay joined.
                                    argFixList.Insert(fixListStart + counter, code
                                        + "python_print(" + item.TrimStart('*', ' ') + ", end = \"\");");
                                }
                            }

                            // Only emitted items advance the insert position; skipped manipulators
                            // leave no gap in `argFixList`.
                            counter++;
                        }
                    }
                }

                // In function mode a closing brace line is added after the prints. When `code` is
                // longer than `indentIncreaseString`, one indent unit is removed from its end so
                // the brace sits one level out.
                if (function == true)
                {
                    string varName = code.Length > OutputFunctions.indentIncreaseString.Length
                        ? code.Substring(0, code.Length - OutputFunctions.indentIncreaseString.Length)
                        : code;

                    argFixList.Insert(fixListStart + counter, varName + "}");
                    counter++;
                }

                // True here means the line began with a `<<` chain and was taken over by this
                // converter, even if every item was a manipulator.
                return true;
            }

            return false;
        }

        #endregion
    }
}
