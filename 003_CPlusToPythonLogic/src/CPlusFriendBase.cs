/*
 * Rewrites single C++ declaration lines for friend functions and typedefs into simpler forms.
 * CPlusMakeFriendFunctionImplementation reshapes a line that ends in a semicolon.
 * CPlusConvertStdFunctionTypedef reuses it to get the name for a typedef of std::function<...>,
 * which it rewrites as a function-pointer typedef. CPlus_MoveTypedefName strips "typedef" and
 * edits the caller's Lines list: it turns the closing "}" into "}; " and replaces the following
 * name line with "ignore", so no line indices shift.
 */
using System.Collections.Generic;

internal static class CPlusFriendBase
    {
        //------------------------------------------------------------------------------------------------
        public static bool CPlusIsFriendFunctionImplementation(string Line)
        {
            // A line counts as a match when it has a '(' and ends with ';', but not when it ends
            // with "];" or starts with "typedef decltype(". For example, "friend int f(int);"
            // matches, and "int a[3];" does not.
            return Line.IndexOf('(') > -1 && Line.EndsWith(';') && !CPlusStringSupport.EndsWithText(Line, "];")
                && !CPlusTypeConversion.CPlusStartsWithAny(Line, 0, "typedef decltype(", true, true);
        }

        //------------------------------------------------------------------------------------------------
        public static string CPlusMakeFriendFunctionImplementation(string Line)
        {
            //remove the semicolon
            Line = Line.TrimEnd(';').TrimEnd();

            // When the text ends with ']', the matching '[' splits it into Prefix and Suffix. Only
            // Prefix goes through the helpers, and the bracketed tail is appended back unchanged.
            if (Line.EndsWith(']')) //avoid breaking on an operator[]( )
            {
                int OperatorOffset = CSharpTypeConversion.CSharpIndexOfMatchingLeftBracket(Line, Line.Length - 1);
                if (OperatorOffset > -1)
                {
                    string Suffix = Line[OperatorOffset..];
                    string Prefix = Line[0..OperatorOffset].TrimEnd();
                    if (Prefix.EndsWith(')'))
                    {
                        // This branch runs only when the text before the brackets ends with ')'. A
                        // non-negative offset keeps Prefix from that offset onward.
                        int offset = CSharpTypeConversion.CSharpLastIndexOf(Prefix, Prefix.Length - 1);
                        if (offset > -1) //avoid breaking on operator( )
                            return Prefix.Substring(offset) + Suffix;
                        else
                            return CPlusCharacterSupport.CSharpRemove(Prefix, -1) + Suffix;
                    }
                    else
                        return CPlusCharacterSupport.CSharpRemove(Prefix, -1) + Suffix;
                }
                else
                    return CPlusCharacterSupport.CSharpRemove(Line, -1);
            }
            else
                return CPlusCharacterSupport.CSharpRemove(Line, -1);
        }

        //------------------------------------------------------------------------------------------------
        public static void CPlus_MoveTypedefName(ref string Line, List<string> Lines, int ItemIndex, string ElementName)
        {
            // A line that does not start with "typedef" is returned untouched. Otherwise "typedef
            // " is removed at this point, even if none of the later steps apply.
            if (CPlusTypeConversion.CPlusStartsWithAny(Line, 0, "typedef", true, true))
                Line = CPlusTypeConversion.CPlus_Replace(Line, "typedef ", "", false, true);
            else
                return;

            int RightIndex = CPlusLineSupport.CPlusNextCodeLineIndex(Lines, ItemIndex + 1);
            if (RightIndex > -1)
            {
                string Right = Lines[RightIndex].Trim();
                string RightComment;
                CPlusStatementTypeConversion.CPlusExtractEndOfLineComment(ref Right, out RightComment);

                // The rewrite happens only when the next code line is exactly a lone "}" and at
                // least one line follows it. That "}" becomes "};", its end-of-line comment is
                // re-attached, and its original indentation is kept.
                if (Right.Trim() == "}" && RightIndex + 1 < Lines.Count)
                {
                    Right = CPlusTypeConversion.CPlus_Replace(Right, "}", "};", false, true); //this will set up the eventual result, and it also makes it easier below

                    if (RightComment.Length > 0)
                        Right = Right + ' ' + CPlusStatementTypeConversion.CPlusStartCommentCharacters + RightComment; //not trimmed

                    Lines[RightIndex] = CPlusTypeConversion.CPlusLeadingWhitespace(Lines[RightIndex]) + Right;

                    string OldName = Lines[RightIndex + 1].Trim();

                    // A comment line after the brace stops the process, so the name is taken only
                    // from a code line.
                    if (!CPlusTypeConversion.CPlusStartsWithAny(OldName, 0, CPlusStatementTypeConversion.CPlusCommentCharacters, true, true))
                    {
                        string OldNameComment;
                        CPlusStatementTypeConversion.CPlusExtractEndOfLineComment(ref OldName, out OldNameComment);

                        OldName = OldName.TrimEnd(';');

                        if (OldName.Length > 0)
                        {
                            //this is done here because the index of a declaration must remain the same at this point in the conversion
                            Lines[RightIndex + 1] = "ignore";

                            // Only the first comma-separated name is used. For "Bar, *PBar" the
                            // text "Bar" is inserted, and "*PBar" is dropped along with the line,
                            // which is already set to "ignore".
                            List<string> OldNames = CPlusTypeConversion.CPlus_Split(OldName, ',', false);

                            int ElementNameIndex = CPlusTypeConversion.CPlusIndexOfWord(Line, ElementName, 0, true);

                            string NewName;

                            // The insertion is made only when ElementName is the last word of Line
                            // or is not followed by a letter or underscore. For example, "struct
                            // Foo {" with ElementName "Foo" and old name "Bar" becomes "struct Foo
                            // Bar {".
                            if (CPlusTypeConversion.CSharpEndsWith(Line, Line.Length - 1, ElementName, true, true)
                                || !CPlusCharacterSupport.IsLetterOrUnderscore(CPlusTypeConversion.CPlusGetChar(Line, ElementNameIndex + ElementName.Length)))
                            {
                                NewName = OldNames[0].Trim();
                                Line = Line.Insert(ElementNameIndex + ElementName.Length, ' ' + NewName);
                            }
                        }
                    }
                }
            }
        }

        //------------------------------------------------------------------------------------------------
        public static bool CPlusConvertStdFunctionTypedef(ref string Line)
        {
            int TypedefIndex = CPlusStringSupport.IndexOfWholeWord(Line, "typedef");
            // Remainder is the text after the whole word "typedef". Any "std::function" is
            // shortened to "function", so both spellings are matched.
            string Remainder = Line[(TypedefIndex + "typedef".Length)..].TrimStart();
            string FunctionName = "function";

            Remainder = CPlusTypeConversion.CPlus_ReplaceWord(Remainder, "std::" + FunctionName, FunctionName, true, true);
            if (CPlusStringSupport.StartsWithText(Remainder, FunctionName))
            {
                int FunctionNameLength = FunctionName.Length;
                if (CPlusTypeConversion.CPlusGetChar(Remainder, FunctionNameLength) == '<')
                {
                    int LeftAngleBracketIndex = Remainder.IndexOf('<', FunctionNameLength);
                    int RightAngleBracketIndex = CSharpTypeConversion.CPlusIndexOfMatchingRightAngleBracket(Remainder, LeftAngleBracketIndex);
                    if (RightAngleBracketIndex > -1)
                    {
                        // The text between the matching angle brackets is the signature, and its
                        // first '(' is where the pointer declarator goes. If the helper returns
                        // "Cb" for "typedef std::function<void(int)> Cb;", the line becomes
                        // "typedef void(*Cb)(int);".
                        string TypeSpecificationText = CSharpTypeConversion.CPlusSubstring(Remainder, LeftAngleBracketIndex, RightAngleBracketIndex);
                        int OpenParenIndex = TypeSpecificationText.IndexOf('(');
                        if (OpenParenIndex > -1)
                        {
                            string TypedefName = CPlusMakeFriendFunctionImplementation(Line);

                            TypeSpecificationText = TypeSpecificationText.Insert(OpenParenIndex, "(*" + TypedefName + ")");

                            // The rebuilt line keeps the original leading whitespace and anything
                            // after the closing '>' is dropped.
                            Line = CPlusTypeConversion.CPlusLeadingWhitespace(Line) + "typedef " + TypeSpecificationText + ";";

                            return true;
                        }
                    }
                }
            }

            // Line is assigned only on the success path, so a false result leaves it exactly as
            // passed in.
            return false;
        }
    }
