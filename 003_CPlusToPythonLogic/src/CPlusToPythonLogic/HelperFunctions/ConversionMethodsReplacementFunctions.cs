/*
 * Applies user-defined replacement rules (`ConversionMethods.conversions`) to calls to C/C++ free
 * functions in converted code. The two `FunctionShouldBeReplaced` overloads only answer whether a
 * rule matches a given name, namespace and argument count. `TryToReplace` rewrites the text: for
 * each rule it finds each `name(` call, checks the namespace and the argument count, removes a
 * namespace qualifier that matches, and turns the call into either an instance call on one of its
 * arguments or a call on a static class.
 */
using System.Collections.Generic;

namespace CPlusToPythonLogic.HelperFunctions
{
    public static class ConversionMethodsReplacementFunctions
    {
        #region Help Info

        /// <summary>
        /// Help text shown to the user for this feature; it contains no conversion logic.
        /// </summary>
        public static string Description
        {
            get
            {
                return AppCore.CurrentProductName + " is primarily a syntax converter, ignoring most calls to C/C++ library 'free' functions (library functions which don't belong to a class or struct). However, you can specify your own custom replacements for these free function calls. These replacements will occur at the end of the conversion process. You specify the new method name, the expected number of arguments, and whether to transform the function call to an instance method call (using one of the arguments as the instance variable), or a static method call (where you specify a class name in addition to the new method name).";
            }
        }

        #endregion

        #region Conversion Methods Functions

        /// <summary>
        /// Matches only rules whose namespace equals `FutureStrings.EmptyString`. The argument
        /// count must lie within the inclusive min..max range; for example, with min 1 and max 2, a
        /// count of 3 gives false. The first matching rule decides.
        /// </summary>
        public static bool FunctionShouldBeReplaced(string name, int argumentCount)
        {
            foreach (var method in ConversionMethods.conversions)
            {
                if (method._functionToReplace == name
                    && method._functionNamespace == FutureStrings.EmptyString
                    && argumentCount >= method._minExpectedArguments
                    && argumentCount <= method._maxExpectedArguments)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool FunctionShouldBeReplaced(string name, string @namespace,
            int argumentCount)
        {
            foreach (var method in ConversionMethods.conversions)
            {
                if (method._functionToReplace == name
                    && method._functionNamespace == @namespace
                    && argumentCount >= method._minExpectedArguments
                    && argumentCount <= method._maxExpectedArguments)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rewrites every call that matches a rule, working on `output` in place. Rules are applied
        /// one after another, so text produced by an earlier rule can be matched by a later one.
        /// </summary>
        public static void TryToReplace(ref string output)
        {
            foreach (var method in ConversionMethods.conversions)
            {
                int index = -1;
                while ((index = StringFunctions.PointIndexOf(output, method._functionToReplace + "(",
                    index + 1, true)) > -1)
                {
                    if (AppCore.CompareAllCodePaused)
                    {
                        return;
                    }

                    int currentPos = index;
                    int namespaceStart = -1;
                    // For a namespace-qualified call, only a rule with the same full namespace
                    // applies, and the position of the qualifier is kept so it can be removed
                    // below.
                    if (ClassesStructsAndEnums.GetNamespaceOfMethodAtIndex(output, index,
                        out int end) == true)
                    {
                        if (method._functionNamespace.Length == 0)
                        {
                            continue;
                        }

                        string namespaceAtLocation = ClassesStructsAndEnums.FullNamespaceAtIndex(output, end,
                            Namespaces.Part.None);
                        if (namespaceAtLocation != method._functionNamespace)
                        {
                            continue;
                        }

                        int startOfNamespace = StringFunctions.IndexOfBoundedStringCaseInsensitive(output,
                            namespaceAtLocation, index);
                        if (startOfNamespace > -1)
                        {
                            namespaceStart = startOfNamespace;
                        }
                    }
                    else if (method._functionNamespace.Length > 0
                        && DictionariesAndSets.AllClassNames.ContainsKey(method._functionNamespace)
                        == false)
                    {
                        continue;
                    }

                    int startParen = output.IndexOf('(', index);
                    int endParen = CSharpHelperFunctions.FindEndOfParens(output, startParen);
                    string functionArgs = StringFunctions.GetParenthesizedValue(output, startParen, endParen);

                    List<string> storedArgs = null;
                    // An empty argument list counts as zero arguments and is rejected only when
                    // the rule needs at least one.
                    if (functionArgs.Length == 0)
                    {
                        if (method._minExpectedArguments > 0)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        storedArgs = CSharpHelperFunctions.PointSplit(functionArgs, ',');
                        if (storedArgs.Count < method._minExpectedArguments
                            || storedArgs.Count > method._maxExpectedArguments)
                        {
                            continue;
                        }
                    }

                    if (namespaceStart > -1)
                    {
                        // The qualifier text is cut out, so both paren positions and the call
                        // start move left by the removed length.
                        int removedLength = index - namespaceStart;
                        output = output.Remove(namespaceStart, removedLength);
                        startParen -= removedLength;
                        endParen -= removedLength;
                        index = namespaceStart;
                        currentPos = index;
                    }

                    // `_positionOfArgumentBecomingInstance` is 1-based. Example with
                    // `removeExtraReplacedArgs` false: `foo(s)` has its whole parenthesized part
                    // removed, giving `foo`; the name is then replaced, and `s.` is prefixed.
                    if (method.convertToInstanceMethod)
                    {
                        int argToConvert = method._positionOfArgumentBecomingInstance - 1;
                        string instanceVar = storedArgs[argToConvert].Trim();

                        // With `removeExtraReplacedArgs` set, the instance argument is dropped and
                        // the others are kept in order, joined by ", ". For example, with position
                        // 1, `foo(a, b)` becomes `a.<member>(b)`.
                        if (method.removeExtraReplacedArgs)
                        {
                            string newArgs = "";
                            bool useSeparator = false;
                            for (int argIndex = 0; argIndex < storedArgs.Count; argIndex++)
                            {
                                if (argIndex != argToConvert)
                                {
                                    if (useSeparator)
                                    {
                                        newArgs += ", ";
                                    }
                                    else
                                    {
                                        useSeparator = true;
                                    }

                                    newArgs += storedArgs[argIndex].Trim();
                                }
                            }

                            output = output.StringMid(startParen + 1, endParen - startParen - 1, newArgs);
                        }
                        else
                        {
                            output = output.Remove(startParen, 1 + endParen - startParen);
                        }

                        // Arguments are rewritten before the name, because the parens lie after
                        // the name and renaming first would shift `startParen` and `endParen`.
                        output = output.StringMid(currentPos, method._functionToReplace.Length,
                            method._replacementMember);
                        output = output.Insert(currentPos, instanceVar + ".");
                    }
                    else
                    {
                        if (method.removeExtraReplacedArgs == false)
                        {
                            // The closing paren is removed before the opening one so that
                            // `startParen` still points at the right character.
                            output = output.Remove(endParen, 1);
                            output = output.Remove(startParen, 1);
                        }

                        output = output.StringMid(currentPos, method._functionToReplace.Length,
                            method._replacementMember);
                        // The call is prefixed with the rule's static class name and a dot.
                        output = output.Insert(currentPos, method._staticMemberClassName + ".");
                    }
                }
            }
        }

        #endregion
    }
}
