/*
 * Rewrites C#-like source text toward Python as part of a static partial class. It splits a
 * parenthesized multi-value assignment into separate statements in a list of lines, and collects
 * mapped source text for each line-leading "import" statement. It also defines the helper types: a
 * stack of paren, brace or bracket entries, each carrying a tab counter, and a fixer that turns
 * getter and setter method lines into "__property" lines. Each method works on plain strings or on
 * a list of lines that it changes in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static StringSearch;
using static IdentifierHelper;
using static StringUtility;
using static BracketHelper;
using static PythonIndentation;
using static NameConversion;
using static ConversionConstants;

public static partial class ToPythonCode2
{
    // ***********************************************************************************************************
    private static bool ExpandMultipleVariableDeclarations(string trimmedStatement, List<string> codeLines, int currentIndex)
    {
        // Quick reject: only statements containing "=(" outside string literals can have the form
        // name=(a, b, c);.
        if (StringIndexOf(WithoutStringLiterals(trimmedStatement), "=(") == -1)
            return false;

        string name = GetVariableName(trimmedStatement, 0);
        if (name.Length == 0)
            return false;

        // i is the first '=' outside quotes after the name, and the next character must be '(', so
        // "x = (a, b);" with a space is not expanded.
        int i = IndexOfFirstNotInDoubleQuotes(trimmedStatement, '=', name.Length);
        if (CharAt(trimmedStatement, i + 1) != '(')
            return false;

        int indexStartParens = IndexOfFirstNotInDoubleQuotes(trimmedStatement, '(', i);
        int indexEndParens = GetIndexClosingBracket(trimmedStatement, indexStartParens);

        // A ';' must follow the closing bracket directly, so "x=(a,b)+c;" is rejected.
        if (CharAt(trimmedStatement, indexEndParens + 1) != ';')
            return false;

        var parts = SplitPreserveDoubleQuotes(GetBracketContents(trimmedStatement, indexStartParens, indexEndParens), ',', false);
        // A single part is an ordinary parenthesized value and is left alone.
        if (parts.Count <= 1)
            return false;

        string indent = GetIndent(trimmedStatement);
        int j = 0;
        // Example: "x=(a++, b, c);" inserts "a++;" and "b;" after currentIndex, then "x = c;", so
        // all but the last part run as statements and only the last part is assigned. The line at
        // currentIndex is not removed here.
        for (int k = 0; k < parts.Count - 1; k++)
        {
            codeLines.Insert(currentIndex + 1 + j, indent + parts[k].Trim() + ";");
            ++j;
        }
        codeLines.Insert(currentIndex + 1 + j, indent + name + " = " + parts[parts.Count - 1].Trim() + ";");

        return true;
    }
    // ***********************************************************************************************************
    public static string GetImportedNamespaceCSharpCode(string mainCSharpCode, IReadOnlyDictionary<string, string> namespaceToCSharpCodeMap)
    {
        string programCode = "";
        int importIndex = -1;
        // Scans every occurrence of "import " and keeps only those with nothing but whitespace
        // before them on their line.
        while ((importIndex = StringIndexOf(mainCSharpCode, "import ", importIndex + 1)) > -1)
        {
            // This will find a false positive if "import " appeared in a string as the only thing on its line.
            // But that is very unlikely and would not cause an error.
            if (importIndex > 0)
            {
                // The line start is found by searching back for "\r\n". With no earlier "\r\n",
                // everything before the match must be whitespace.
                int endOfPreviousLine = StringLastIndexOf(mainCSharpCode, "\r\n", importIndex);
                if (endOfPreviousLine == -1)
                {
                    if (string.IsNullOrWhiteSpace(mainCSharpCode.Substring(0, importIndex)))
                    {
                        // only whitespace before on this line
                    }
                    else
                        continue;
                }
                else
                {
                    int startOfCurrentLine = endOfPreviousLine + "\r\n".Length;
                    if (string.IsNullOrWhiteSpace(mainCSharpCode.Substring(startOfCurrentLine, importIndex - startOfCurrentLine)))
                    {
                        // only whitespace before on this line
                    }
                    else
                        continue;
                }
            }

            int startOfNamespaceName = importIndex + "import ".Length;
            // The namespace name runs to the next ';'. If no ';' remains, the scan stops.
            int endSemicol = mainCSharpCode.IndexOf(';', startOfNamespaceName);
            if (endSemicol == -1)
                break;
            string namespaceName = mainCSharpCode.Substring(startOfNamespaceName, endSemicol - startOfNamespaceName).Trim();
            // Names starting with '<', invalid identifiers and unmapped names are skipped. Each
            // accepted import appends its mapped code after "\r\n", so a repeated import appends
            // the same code again.
            if (namespaceName.StartsWith('<') == false && IsValidIdentifier(namespaceName) && namespaceToCSharpCodeMap.ContainsKey(namespaceName))
                programCode += "\r\n" + namespaceToCSharpCodeMap[namespaceName];
        }
        return programCode;
    }
    // ***********************************************************************************************************
    // ***********************************************************************************************************
    // ***********************************************************************************************************
    private abstract class ParenBraceOrBracket
    {
        /// <summary>
        /// Counts indent levels opened while this entry is on the stack. The stack removes the
        /// entry when the count drops back to zero.
        /// </summary>
        public int TabCount;
        public string Name { get; }
        protected ParenBraceOrBracket(string name)
        {
            Name = name;
            TabCount = 0;
        }
    }
    private sealed class Paren : ParenBraceOrBracket
    {
        public Paren(string name) : base(name) { }
    }
    private sealed class BraceOrBracket : ParenBraceOrBracket
    {
        /// <summary>
        /// Set at construction; the stack class itself never reads it.
        /// </summary>
        public bool IsBrace { get; private set; }
        public BraceOrBracket(string name, bool isBrace) : base(name)
        {
            IsBrace = isBrace;
        }
    }
    /// <summary>
    /// Entries start at TabCount 0. Example: push, then IncrementIndent twice gives 2;
    /// DecrementIndent gives 1 and keeps the entry; a second DecrementIndent gives 0 and pops it.
    /// </summary>
    private sealed class StackWithTabCounter<T> where T: ToPythonCode2.ParenBraceOrBracket
    {
        private readonly Stack<T> theStack = new Stack<T>();

        public void Push(T p)
        {
            theStack.Push(p);
        }
        public void IncrementIndent()
        {
            if(theStack.Count > 0)
                theStack.Peek().TabCount++;
        }
        /// <summary>
        /// Returns false only when the stack is empty; otherwise it lowers the top count and pops
        /// at zero.
        /// </summary>
        public bool DecrementIndent()
        {
            if (theStack.Count > 0)
            {
                theStack.Peek().TabCount--;
                if(theStack.Peek().TabCount == 0)
                    theStack.Pop();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Gives the entry that was popped, or the top entry if its count is still nonzero, or null
        /// on an empty stack.
        /// </summary>
        public void Pop(out T p)
        {
            if (theStack.Count > 0)
            {
                theStack.Peek().TabCount--;
                if (theStack.Peek().TabCount == 0)
                    p = theStack.Pop();
                else
                    p = theStack.Peek();
            }
            else
                p = null;
        }
        public bool IsEmpty => theStack.Count == 0;
        public int NumTabs
        {
            get
            {
                // -1 marks an empty stack, since a real count can be 0.
                if (theStack.Count <= 0)
                    return -1;
                return theStack.Peek().TabCount;
            }
        }
        public string StackAsString
        {
            get
            {
                if (theStack.Count > 0)
                {
                    var arr = new T[theStack.Count];
                    // CopyTo puts the top of the stack first, so walking from the end builds a
                    // bottom-to-top dotted path. Empty names are skipped after the first: bottom
                    // "A", then "", then top "B" gives "A.B".
                    theStack.CopyTo(arr, 0);
                    string s = "";
                    for (int i = arr.Length - 1; i > -1; i--)
                    {
                        if (s.Length == 0)
                            s = arr[i].Name;
                        else if (arr[i].Name.Length > 0)
                            s = s + '.' + arr[i].Name;
                    }
                    return s;
                }
                else
                    return "";
            }
        }
    }
    private sealed class FixupPropertyGetterSetter
    {
        /// <summary>
        /// Any of the three names may be empty; an empty getter or setter name skips that half of
        /// FixupCode.
        /// </summary>
        private readonly string mUnconvertedGetterName;
        private readonly string mUnconvertedSetterName;
        private readonly string mConvertedPropertyName;
        public FixupPropertyGetterSetter(string unconvertedGetterName, string unconvertedSetterName, string convertedPropertyName)
        {
            mUnconvertedGetterName = unconvertedGetterName;
            mUnconvertedSetterName = unconvertedSetterName;
            mConvertedPropertyName = convertedPropertyName;
        }
        public void FixupCode(List<string> code)
        {
            int indexOfGetter;
            bool found;
            // Finds the first line, from index 0, that defines the getter. found decides whether a
            // second definition is looked for after it.
            if (mUnconvertedGetterName.Length > 0 && MethodExists(code, mUnconvertedGetterName, 0, out indexOfGetter, out found))
            {
                string line = code[indexOfGetter];
                NestingLevel(ref line, out string indent);
                if (WithoutStringLiterals(line).Contains(mUnconvertedGetterName + "("))
                {
                    // Renames only the first occurrence to the converted getter name, puts
                    // "__property " after the indent, then appends a newline and the property
                    // name. One list element then holds two lines.
                    line = ReplaceFirst(line, mUnconvertedGetterName, ToGetterName(mConvertedPropertyName), false, true);
                    line = GetIndent(line) + "__property " + line.Trim();
                    code[indexOfGetter] = line + NewLineString + mConvertedPropertyName;
                }
                if (found)
                {
                    int indexOfSetter;
                    // A second definition of the same getter is searched from the next line. It is
                    // renamed with ReplaceAll but gets no "__property" prefix.
                    if (NextMethodExists(code, mUnconvertedGetterName, indexOfGetter + 1, out indexOfSetter))
                    {
                        string line2 = code[indexOfSetter];
                        if (WithoutStringLiterals(line2).Contains(mUnconvertedGetterName + "("))
                        {
                            line2 = ReplaceAll(line2, mUnconvertedGetterName, ToGetterName(mConvertedPropertyName), false, true);
                            code[indexOfSetter] = line2 + NewLineString + mConvertedPropertyName;
                        }
                    }
                }
            }
            bool found2;
            if (mUnconvertedSetterName.Length > 0 && MethodExists(code, mUnconvertedSetterName, 0, out int indexOfGetter2, out found2))
            {
                string line = code[indexOfGetter2];
                // The setter is converted only when its line also contains RawStringLiteral,
                // unlike the getter, which needs only the call-like name.
                if (WithoutStringLiterals(line).Contains(mUnconvertedSetterName + "(") && line.Contains(RawStringLiteral))
                {
                    NestingLevel(ref line, out string indent);
                    line = ReplaceFirst(line, mUnconvertedSetterName, ToSetterName(mConvertedPropertyName), false, true);
                    line = GetIndent(line) + "__property " + line.Trim() + NewLineString + mConvertedPropertyName;
                    code[indexOfGetter2] = line;

                    // The second setter definition gets the same extra RawStringLiteral check as
                    // the first.
                    if (found2 && NextMethodExists(code, mUnconvertedSetterName, indexOfGetter2 + 1, out int indexOfSetter))
                    {
                        string line2 = code[indexOfSetter];
                        if (WithoutStringLiterals(line2).Contains(mUnconvertedSetterName + "(") && line2.Contains(RawStringLiteral))
                        {
                            line2 = ReplaceAll(line2, mUnconvertedSetterName, ToSetterName(mConvertedPropertyName), false, true);
                            code[indexOfSetter] = line2 + NewLineString + mConvertedPropertyName;
                        }
                    }
                }
            }

        }
    }
}
