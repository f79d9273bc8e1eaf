/*
 * Supplies text-level helpers that a source-to-target converter uses to read and rewrite code held
 * as plain strings and as lists of lines. A static constructor builds eleven cumulative operator
 * lists from the ConverterLanguages settings. GetLeftOperand and GetRightOperand walk backward or
 * forward over names, literals and bracket groups, and ask IsPrecededByOperator or
 * IsFollowedByOperator whether an operator from the chosen precedence list continues the operand.
 * Many other members build on those two walkers, or on the CodeTextScanning and BracketMatching
 * scanners, to classify lines and find expression bounds. A second group edits List<string>
 * buffers in place, so the indexes callers hold shift with each insert.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CPlusToPythonLogic
{
    /// <summary>
    /// Holds no instance state; the operator lists and collection tables are filled during static
    /// construction and are only read by the members shown here afterwards.
    /// </summary>
    internal static class ExpressionHelper
    {
        /// <summary>
        /// Each precedence list, from this one down to LogicalOrOperators, starts with a copy of
        /// the list before it and then adds its own operators, so a list holds every operator that
        /// binds at least as tightly as its group; for a non-VB source, AdditiveOperators ends up
        /// as !, ~, ++, --, *, /, %, + and -.
        /// </summary>
        private static readonly List<string> UnaryOperators = new List<string>();
        private static readonly List<string> MultiplicativeOperators = new List<string>();
        private static readonly List<string> AdditiveOperators = new List<string>();
        private static readonly List<string> ShiftOperators = new List<string>();
        private static readonly List<string> RelationalOperators = new List<string>();
        private static readonly List<string> EqualityOperators = new List<string>();
        private static readonly List<string> BitwiseAndOperators = new List<string>();
        private static readonly List<string> BitwiseXorOperators = new List<string>();
        private static readonly List<string> BitwiseOrOperators = new List<string>();
        private static readonly List<string> LogicalAndOperators = new List<string>();
        /// <summary>
        /// LogicalOrOperators, the last list, therefore holds every operator above it; both operand
        /// walkers pick it for a plain =, so the operand before or after an assignment spans every
        /// binary operator.
        /// </summary>
        private static readonly List<string> LogicalOrOperators = new List<string>();
        /// <summary>
        /// Describes one known collection type by its fully qualified name; Matches accepts the
        /// qualified name always and the unqualified name only when FullNameOnly is false.
        /// </summary>
        private sealed class CollectionType
        {
            private readonly string FullName;
            private readonly string ShortName;
            /// <summary>
            /// When true, the bare name (such as IList) is not enough and only the fully qualified
            /// name matches.
            /// </summary>
            private readonly bool FullNameOnly;
            public CollectionType(string fullName, bool fullNameOnly)
            {
                FullName = fullName;
                // Derived once from FullName: System.Collections.Generic.List gives List, and
                // std::map gives map because GetUnqualifiedTypeName turns :: into dots first.
                ShortName = GetUnqualifiedTypeName(FullName);
                FullNameOnly = fullNameOnly;
            }
            /// <summary>
            /// Compares with ordinal string equality and takes typeName as is, so List&lt;int&gt;
            /// matches neither name; generic arguments have to be stripped first, for instance with
            /// SplitGenericType. For the IList entry, System.Collections.Generic.IList returns true
            /// from the first test, while IList reaches the second test and returns false because
            /// FullNameOnly is set.
            /// </summary>
            public bool Matches(string typeName)
            {
                if (FullName == typeName)
                {
                    return true;
                }
                if (ShortName == typeName)
                {
                    if (FullNameOnly)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// The entries built with fullNameOnly true (IList and IDictionary) match only when written
        /// with their namespace; the others also match by their last segment, such as Dictionary.
        /// </summary>
        private static readonly IReadOnlyList<CollectionType> DotNetCollectionTypes = new List<CollectionType>() {
            new CollectionType("System.Collections.Generic.List", false),
            new CollectionType("System.Collections.Generic.IReadOnlyList", false),
            new CollectionType("System.Collections.Generic.IList", true),
            new CollectionType("System.Collections.Generic.Dictionary", false),
            new CollectionType("System.Collections.Generic.IReadOnlyDictionary", false),
            new CollectionType("System.Collections.Generic.IDictionary", true),
            new CollectionType("System.Collections.Generic.SortedDictionary", false),
            new CollectionType("System.Collections.ObjectModel.Collection", false),
            new CollectionType("System.Collections.Concurrent.ConcurrentDictionary", false)
        };
        /// <summary>
        /// Every Java entry accepts its short name, so both java.util.HashMap and HashMap match.
        /// </summary>
        private static readonly IReadOnlyList<CollectionType> JavaCollectionTypes = new List<CollectionType>() {
            new CollectionType("java.util.AbstractList", false),
            new CollectionType("java.util.ArrayList", false),
            new CollectionType("java.util.List", false),
            new CollectionType("java.util.Vector", false),
            new CollectionType("java.util.Collection", false),
            new CollectionType("java.util.Map", false),
            new CollectionType("java.util.HashMap", false),
            new CollectionType("java.util.Hashtable", false),
            new CollectionType("java.util.EnumMap", false),
            new CollectionType("java.util.TreeMap", false)
        };
        /// <summary>
        /// These names have no namespace, so FullName and ShortName hold the same string and either
        /// test matches list or dict.
        /// </summary>
        private static readonly IReadOnlyList<CollectionType> PythonCollectionTypes = new List<CollectionType>() {
            new CollectionType("list", false),
            new CollectionType("dict", false)
        };
        /// <summary>
        /// ShortName becomes map, unordered_map or vector, so the unqualified forms match as well
        /// as the std:: forms.
        /// </summary>
        private static readonly IReadOnlyList<CollectionType> StdCollectionTypes = new List<CollectionType>() {
            new CollectionType("std::map", false),
            new CollectionType("std::unordered_map", false),
            new CollectionType("std::vector", false)
        };
        /// <summary>
        /// HasOperatorChars reports an operator when any of these characters remains after template
        /// arguments are removed; dots, colons and brackets are not listed, so member access and
        /// calls on their own do not count.
        /// </summary>
        private static readonly char[] OperatorChars = new char[] { '=', '/', '<', '>', '+', '*', '-', '^', '~', '&', '|', '?', '!' };
        /// <summary>
        /// Runs once, before the first access to any static member, so the language flags read in
        /// InitializeOperatorLists are those set at that moment; the lists are not rebuilt later.
        /// </summary>
        static ExpressionHelper()
        {
            InitializeOperatorLists();
        }
        /// <summary>
        /// Builds the lists from the tightest group outward. The order of the AddRange calls
        /// matters, because each list copies the finished contents of the list before it at the
        /// time of the call.
        /// </summary>
        private static void InitializeOperatorLists()
        {
            UnaryOperators.AddRange(new List<string>() { "!", "~", "++", "--" });
            // The unary operators are copied into every later list, so every precedence group also
            // recognizes them.
            MultiplicativeOperators.AddRange(UnaryOperators);
            // For VB source only * and / are multiplicative; % is added for every other source
            // language.
            if (ConverterLanguages.SourceIsVb)
            {
                MultiplicativeOperators.AddRange(new List<string>() { "*", "/" });
            }
            else
            {
                MultiplicativeOperators.AddRange(new List<string>() { "*", "/", "%" });
            }
            AdditiveOperators.AddRange(MultiplicativeOperators);
            AdditiveOperators.AddRange(new List<string>() { "+", "-" });
            ShiftOperators.AddRange(AdditiveOperators);
            ShiftOperators.AddRange(new List<string>() { "<<", ">>" });
            // The unsigned shift >>> is recognized only for Java and C# sources.
            if (ConverterLanguages.SourceIsJava || ConverterLanguages.SourceIsCSharp)
            {
                ShiftOperators.Add(">>>");
            }
            RelationalOperators.AddRange(ShiftOperators);
            RelationalOperators.AddRange(
            new List<string>() { "<", "<=", ">", ">=" });
            // Python targets compare with the word operators in, not in and is not, so these join
            // the relational group; is itself is added next when the target is Python or has is
            // and as.
            if (ConverterLanguages.TargetIsPython)
            {
                RelationalOperators.AddRange(new List<string>() { "in", "not in", "is not" });
            }
            if (ConverterLanguages.TargetHasIsAs || ConverterLanguages.TargetIsPython)
            {
                RelationalOperators.Add("is");
            }
            if (ConverterLanguages.TargetHasIsAs)
            {
                RelationalOperators.Add("as");
            }
            // instanceof joins the relational group only when the ConverterLanguages flag for it
            // is set.
            if (ConverterLanguages.TargetHasInstanceof)
            {
                RelationalOperators.Add("instanceof");
            }
            // From here each group adds one operator level: ==, !=, then &, ^, |, && and finally
            // ||.
            EqualityOperators.AddRange(RelationalOperators);
            EqualityOperators.AddRange(
            new List<string>() { "==", "!=" });
            BitwiseAndOperators.AddRange(EqualityOperators);
            BitwiseAndOperators.Add("&");
            BitwiseXorOperators.AddRange(BitwiseAndOperators);
            BitwiseXorOperators.Add("^");
            BitwiseOrOperators.AddRange(BitwiseXorOperators);
            BitwiseOrOperators.Add("|");
            LogicalAndOperators.AddRange(BitwiseOrOperators);
            LogicalAndOperators.Add("&&");
            LogicalOrOperators.AddRange(LogicalAndOperators);
            LogicalOrOperators.Add("||");
        }
        /// <summary>
        /// Visits each string literal; when the literal sits directly between ( and ), and the
        /// non-space character before the ( is not an identifier character, ], &gt; or ), those two
        /// parentheses are dropped. So x = ("a"); becomes x = "a";, while f("a"), a[0]("a") and
        /// (T)("a") keep theirs.
        /// </summary>
        public static void RemoveParenthesesAroundStringLiterals(ref string code)
        {
            // Remove redundant parentheses around a string literal, unless they belong to a call or a cast.
            int quoteIndex = -1;
            int closeIndex;
            // Each search starts one past the previous literal's closing quote, because quoteIndex
            // is set to closeIndex at the end of the loop body.
            while ((quoteIndex = CodeTextScanning.IndexOfInCode(code, "\"", quoteIndex + 1, true)) > -1)
            {
                // On cancellation the method returns at once; the ref parameter already holds any
                // removals made so far.
                if (AppCore.CancelFlag)
                {
                    return;
                }
                // An unterminated literal (-1) ends the whole pass, and literals after it are left
                // untouched.
                closeIndex = CodeTextScanning.StringLiteralEnd(code, quoteIndex);
                if (closeIndex == -1)
                {
                    return;
                }
                // quoteIndex > 2 requires text before the literal's (, so the character in front
                // of that ( can be inspected.
                if (quoteIndex > 2 && code[quoteIndex - 1] == '(' && code[closeIndex + 1] == ')')
                {
                    char c = CodeTextScanning.PreviousNonSpaceCharacter(code, quoteIndex - 2);
                    if (!IdentifierScanner.IsIdentifierPartChar(c) && c != ']' && c != '>' && c != ')')
                    {
                        // The closing parenthesis is removed first so that quoteIndex - 1 still
                        // points at the opening one; removing in the other order would shift it.
                        code = code.Remove(closeIndex + 1, 1).Remove(quoteIndex - 1, 1);
                        // Both indexes move back one place because the removed ( sat before the
                        // literal.
                        quoteIndex--;
                        closeIndex--;
                    }
                }
                quoteIndex = closeIndex;
            }
        }
        /// <summary>
        /// Linear scan of the table that returns true on the first entry whose Matches accepts the
        /// name, and false when no entry does.
        /// </summary>
        public static bool IsDotNetCollectionType(string typeName)
        {
            foreach (CollectionType collectionType in DotNetCollectionTypes)
            {
                if (collectionType.Matches(typeName))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same first-match scan as IsDotNetCollectionType, over the Java table.
        /// </summary>
        public static bool IsJavaCollectionType(string typeName)
        {
            foreach (CollectionType collectionType in JavaCollectionTypes)
            {
                if (collectionType.Matches(typeName))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same first-match scan, over the two Python built-in names.
        /// </summary>
        public static bool IsPythonCollectionType(string typeName)
        {
            foreach (CollectionType collectionType in PythonCollectionTypes)
            {
                if (collectionType.Matches(typeName))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same first-match scan, over the std:: table.
        /// </summary>
        public static bool IsStdCollectionType(string typeName)
        {
            foreach (CollectionType collectionType in StdCollectionTypes)
            {
                if (collectionType.Matches(typeName))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Tries a series of literal checks on the trimmed text first and falls back to registry
        /// lookups of constant names; the first check that passes returns true.
        /// </summary>
        public static bool IsConstantExpression(string expression)
        {
            expression = expression.Trim();
            if (CodeTextScanning.IsNumberLiteral(expression))
            {
                return true;
            }
            // The null keyword counts as a constant value.
            if (expression == CppReservedWords.NullReservedWord)
            {
                return true;
            }
            // Plain arithmetic on numbers passes on its character set alone: 2 * (3 + 4) and 1 | 8
            // are accepted because every character is a digit, space, dot, parenthesis or one of +
            // - * / | &.
            if (CodeTextScanning.ConsistsOnlyOf(expression, ".0123456789 +-*/()|&"))
            {
                return true;
            }
            if (CodeTextScanning.IsSingleStringLiteral(expression))
            {
                return true;
            }
            if (CodeTextScanning.IsCharLiteral(expression))
            {
                return true;
            }
            if (NumericLiterals.IsNumericLiteral(expression))
            {
                return true;
            }
            if (NumericLiterals.IsSignedNumericLiteral(expression))
            {
                return true;
            }
            if (NumericLiterals.IsHexOrBinaryLiteral(expression))
            {
                return true;
            }
            if (NumericLiterals.IsParenthesizedNumericLiteral(expression))
            {
                return true;
            }
            // Only dotted text is checked for the three member names, so Missing.Value,
            // Type.Missing and IntPtr.Zero count as constants with or without a namespace in
            // front.
            if (expression.IndexOf('.') > -1)
            {
                if (OrdinalStringExtensions.EndsWithExact(expression, "Missing.Value") || OrdinalStringExtensions.EndsWithExact(expression, "Type.Missing") || OrdinalStringExtensions.EndsWithExact(expression, "IntPtr.Zero"))
                {
                    return true;
                }
            }
            // A combination such as A | B is constant only when every part split at the | is a
            // registered constant name; each part is checked only against the registry, and one
            // unregistered part makes the whole result false.
            if (expression.IndexOf('|') > -1)
            {
                foreach (string part in CodeTextScanning.SplitAtTopLevel(expression, '|', false))
                {
                    if (!IsConstantName(part.Trim()))
                    {
                        return false;
                    }
                }
                return true;
            }
            // A lone name is constant when DeclarationRegistry.CurrentInstance has registered it
            // as one, so the answer depends on which declarations were registered before this
            // call.
            if (IsConstantName(expression))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reads the shared registry instance; no literal or expression checks are made here.
        /// </summary>
        private static bool IsConstantName(string name)
        {
            if (DeclarationRegistry.CurrentInstance.IsRegisteredConstant(name))
            {
                return true;
            }
            return false;
        }
        // Finds the start of the expression that ends at the given index.
        public static void FindExpressionStart(string code, int index, bool stopAtAssignment, out int startIndex)
        {
            // Moves backward from index with LastIndexOfAny over the stop characters: a closing )
            // or ] is jumped over to its opening partner, and any other stop character ends the
            // search, with the expression starting one past it. For x = foo(a) + b with
            // stopAtAssignment and index 14, the ) at 9 jumps to the ( at 7, the next stop is the
            // = at 2, and a space follows it, so startIndex is 4. The result stays -1 only when
            // cancellation interrupts the scan.
            startIndex = -1;
            int found = index;
            char[] stopChars;
            // The = is a stop character only when the caller wants the right side of an
            // assignment; otherwise the scan runs through assignments.
            if (stopAtAssignment)
            {
                stopChars = new char[] {
                    ']', ')', '[', '(', ',', '?', ':', '{', '}', '='
                };
            }
            else
            {
                stopChars = new char[] {
                    ']', ')', '[', '(', ',', '?', ':', '{', '}'
                };
            }
            int searchFrom = found;
            // searchFrom > 0 ends the loop once the scan reaches the first character, and a
            // LastIndexOfAny result of -1 ends it when no stop character remains.
            while (searchFrom > 0 && (found = code.LastIndexOfAny(stopChars, searchFrom - 1)) > -1)
            {
                if (AppCore.CancelFlag)
                {
                    return;
                }
                if (found >= searchFrom)
                {
                    break;
                }
                char c = code[found];
                // An = that is the second character of ==, !=, <= or >= belongs to a comparison,
                // so the scan steps onto the first character of that operator and searches on
                // before it.
                if (stopAtAssignment && c == '=')
                {
                    if (found > 0)
                    {
                        if (code[found - 1] == '!' || code[found - 1] == '=' || code[found - 1] == '<' || code[found - 1] == '>')
                        {
                            found--;
                            searchFrom = found;
                            continue;
                        }
                    }
                    // One space after the = is skipped so the expression begins at its first
                    // character.
                    if (code[found + 1] == ' ')
                    {
                        startIndex = found + 2;
                        return;
                    }
                    startIndex = found + 1;
                    return;
                }
                else if (c == ')' || c == ']')
                {
                    if (c == ')')
                    {
                        found = BracketMatching.OpeningBracketIndex(code, found);
                    }
                    else if (c == ']')
                    {
                        found = BracketMatching.OpeningBracketIndex(code, found);
                    }
                    // A bracket that opens at index 0 covers everything before index, so the scan
                    // stops and the keyword check below decides the start; an unmatched bracket
                    // gives -1, which ends the loop through searchFrom.
                    if (found == 0)
                    {
                        break;
                    }
                    searchFrom = found;
                }
                else
                {
                    // Any other stop character (a comma, an unclosed ( or [, ?, :, { or }) begins
                    // the expression one character after it, without skipping a following space.
                    startIndex = found + 1;
                    return;
                }
            }
            // No stop character was found: the expression starts after the leading indentation,
            // and also after a leading if, else if, elif, return or throw plus one separating
            // character, so for return a + b the start is 7.
            if (CodeTextScanning.HasTokenAt(code, 0, "if", true, true))
            {
                startIndex = code.Length - code.TrimStart().Length +
                    "if".Length + 1;
            }
            else if (CodeTextScanning.HasTokenAt(code, 0, "else if", true, true))
            {
                startIndex = code.Length - code.TrimStart().Length +
                    "else if".Length + 1;
            }
            else if (CodeTextScanning.HasTokenAt(code, 0, "elif", true, true))
            {
                startIndex = code.Length - code.TrimStart().Length +
                    "elif".Length + 1;
            }
            else if (CodeTextScanning.HasTokenAt(code, 0, "return", true, true))
            {
                startIndex = code.Length - code.TrimStart().Length +
                    "return".Length + 1;
            }
            else if (CodeTextScanning.HasTokenAt(code, 0, "throw", true, true))
            {
                startIndex = code.Length - code.TrimStart().Length +
                    "throw".Length + 1;
            }
            else
            {
                startIndex = code.Length - code.TrimStart().Length;
            }
        }
        // Returns the index of the next single colon, skipping "::" scope operators.
        public static int IndexOfSingleColon(string code, int index)
        {
            // Searches from index + 1, so a colon at index itself is not considered. In std::map m
            // : v searched from -1, the colons at 3 and 4 are passed as a pair and the result is
            // 11; when only :: pairs occur, the result is -1.
            int colonIndex = index;
            while ((colonIndex = CodeTextScanning.IndexOfInCode(code, ':', colonIndex + 1)) > -1)
            {
                // The end-of-text test comes first, so code[colonIndex + 1] is read only when that
                // index exists.
                if (colonIndex + 1 >= code.Length || code[colonIndex + 1] != ':')
                {
                    break;
                }
                // Moving onto the second colon makes the next search begin after the pair.
                colonIndex++;
            }
            return colonIndex;
        }
        /// <summary>
        /// Scans forward from index + 1 with IndexOfAny, jumping over bracket groups, string
        /// literals and ::, and stops at the first other stop character. For foo(1, 2) + b, c from
        /// index -1, the ( at 3 is jumped to its ) at 8 and the next stop is the comma at 13, so
        /// endIndex is 12 and the expression is foo(1, 2) + b.
        /// </summary>
        public static void FindExpressionEnd(string code, int index, out int endIndex)
        {
            // Remains -1 only when cancellation stops the scan; every other path ends on the
            // character before a stop, or on the last character.
            endIndex = -1;
            int found = index;
            char[] stopChars = new char[] { '[', '(', ']', ')', ',', '"', '{', '}', ':' };
            int searchFrom = found;
            // Unlike FindExpressionStart, a single : is a stop character here, and a quote marks a
            // literal to skip rather than an end.
            while (code.Length > searchFrom + 1 && (found = code.IndexOfAny(stopChars, searchFrom + 1)) > searchFrom)
            {
                if (AppCore.CancelFlag)
                {
                    return;
                }
                char c = code[found];
                // A :: scope operator is passed by moving searchFrom onto its second colon.
                if (c == ':' && found + 1 < code.Length && code[found + 1] == ':')
                {
                    searchFrom = found + 1;
                    continue;
                }
                // Braces are skipped as a balanced group only for C# source; for other sources a {
                // is a stop character and ends the expression before it.
                if (c == '(' || c == '[' ||
                    c == '"' || (c == '{' && ConverterLanguages.SourceIsCSharp))
                {
                    if (c == '(' || c == '[' || c == '{')
                    {
                        found = BracketMatching.ClosingBracketIndex(code, found);
                    }
                    else if (c == '"')
                    {
                        // LeadingStringLiteral measures the literal from its opening quote, so
                        // adding its length minus one lands on the closing quote.
                        found += CodeTextScanning.LeadingStringLiteral(code.Substring(found)).Length - 1;
                    }
                    // A skip that lands at or past the end leaves the loop, and endIndex becomes
                    // the last character below.
                    if (found >= code.Length)
                    {
                        break;
                    }
                    searchFrom = found;
                    continue;
                }
                // A closing ] or ), a comma, a }, a single : or (for non-C# sources) a { ends the
                // expression one character before it.
                endIndex = found - 1;
                return;
            }
            endIndex = code.Length - 1;
        }
        // Simplifies null comparisons that are compared again with true or false.
        public static void SimplifyNullComparisons(ref string code)
        {
            // Rewrites a null comparison that is compared again with a Boolean literal into one
            // comparison, so x != null == false becomes x == null. The checks for = and null skip
            // the four passes on lines that cannot match.
            if (code.IndexOf('=') > -1 && OrdinalStringExtensions.IndexOfExact(code, "null") > -1)
            {
                code = CodeTextScanning.ReplaceOutsideLiterals(code, "!= null == true", "!= null", true, true);
                code = CodeTextScanning.ReplaceOutsideLiterals(code, "== null == true", "== null", true, true);
                code = CodeTextScanning.ReplaceOutsideLiterals(code, "!= null == false", "== null", true, true);
                code = CodeTextScanning.ReplaceOutsideLiterals(code, "== null == false", "!= null", true, true);
            }
        }
        /// <summary>
        /// Returns the index of the first { after index whose bracket nesting level equals the
        /// level at index. The result is -1 when no such brace exists, or when the keyword new
        /// appears between index and that brace at the same level, as in int[] a = new int[] { 1 }
        /// searched from 0.
        /// </summary>
        public static int Copyright_LorriVik_g1851(string code, int index)
        {
            int braceIndex = index;
            // Obtain the nesting level at the index.
            int level = BracketMatching.BracketNestingLevel(code, index);
            // Braces at a different nesting level from index are passed over.
            while ((braceIndex = CodeTextScanning.IndexOfInCode(code, '{', braceIndex + 1)) > -1)
            {
                if (level == BracketMatching.BracketNestingLevel(code, braceIndex))
                {
                    // Only the first new after index is looked at; its position is then compared
                    // with the brace found.
                    int keywordIndex = CodeTextScanning.IndexOfWordInCode(code, CppReservedWords.NewReservedWord,
                        index + 1, true);
                    if (keywordIndex <= -1 || keywordIndex >= braceIndex || BracketMatching.BracketNestingLevel(code, keywordIndex) != BracketMatching.BracketNestingLevel(code, braceIndex))
                    {
                        break;
                    }
                    // A same-level new between index and the brace turns the result into -1.
                    braceIndex = -1;
                    break;
                }
            }
            return braceIndex;
        }
        /// <summary>
        /// Determines if the question mark at the index opens a conditional expression.
        /// </summary>
        /// <param name="code">The text to look in</param>
        /// <param name="questionIndex">The index of the question mark.</param>
        public static bool IsConditionalQuestionMark(string code, int questionIndex)
        {
            // Takes the operand after the ? at LogicalOr level, which spans every binary operator,
            // then finds it again after the ? and checks that the next non-space character after
            // it is a colon. For a ? b + c : d the operand is b + c and a colon follows, so the
            // result is true; when no colon follows, the result is false.
            string trueOperand = GetRightOperand(code,
                questionIndex, PrecedenceGroup.LogicalOr);
            if (trueOperand.Length > 0)
            {
                // The operand is untrimmed and starts right after the ?, so the first occurrence
                // found from questionIndex + 1 is the operand itself.
                int afterOperand = OrdinalStringExtensions.IndexOfExact(code,
                    trueOperand, questionIndex + 1) + trueOperand.Length;
                if (afterOperand < code.Length && CodeTextScanning.NextNonSpaceCharacter(code, afterOperand) == ':')
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Determines if the code is a conditional expression and returns its operands.
        /// </summary>
        /// <param name="code">The text to look in</param>
        /// <param name="trueIndex">The index of the operand used when the condition is true.</param>
        /// <param name="trueOperand">The operand used when the condition is true.</param>
        /// <param name="falseIndex">The index of the operand used when the condition is false.</param>
        /// <param name="falseOperand">The operand used when the condition is false.</param>
        public static bool TryGetConditionalOperands(string code, out int trueIndex,
            out string trueOperand, out int falseIndex, out string falseOperand)
        {
            // Uses the first ? found by IndexOfInCode and requires the condition before it to
            // start the code, so only a conditional expression that begins the text is recognized.
            // For x > 0 ? x : -x the true operand x is found at 8, and the colon at 10 gives the
            // false operand -x at 12. When the code has no ?, questionIndex is -1, GetLeftOperand
            // returns an empty string and the false path is taken.
            int questionIndex = CodeTextScanning.IndexOfInCode(code, '?', 0);
            string condition = GetLeftOperand(code,
                questionIndex, PrecedenceGroup.LogicalOr).Trim();
            if (condition.Length > 0 &&
                CodeTextScanning.HasTokenAt(code, 0, condition, true, true))
            {
                string whenTrue = GetRightOperand(code,
                    questionIndex, PrecedenceGroup.LogicalOr).Trim();
                if (whenTrue.Length > 0)
                {
                    // The operands are trimmed before the text search, so trueIndex points at the
                    // first non-space character of the true operand.
                    int whenTrueIndex = OrdinalStringExtensions.IndexOfExact(code, whenTrue,
                        questionIndex + 1);
                    int afterTrue = whenTrueIndex +
                        whenTrue.Length;
                    if (afterTrue < code.Length && CodeTextScanning.NextNonSpaceCharacter(code, afterTrue) == ':')
                    {
                        // colonIndex is the first colon after the true operand; the false operand
                        // is read from there at the same LogicalOr level.
                        int colonIndex = code.IndexOf(':', afterTrue);
                        string whenFalse = GetRightOperand(code, colonIndex, PrecedenceGroup.LogicalOr).Trim();
                        if (whenFalse.Length > 0)
                        {
                            trueIndex = whenTrueIndex;
                            trueOperand = whenTrue;
                            falseIndex = OrdinalStringExtensions.IndexOfExact(code, whenFalse, colonIndex + 1);
                            falseOperand = whenFalse;
                            return true;
                        }
                    }
                }
            }
            // On failure the indexes are -1 and the operands empty, so callers can test either the
            // return value or the outputs.
            trueIndex = -1;
            trueOperand = "";
            falseIndex = -1;
            falseOperand = "";
            return false;
        }
        /// <summary>
        /// startIndex is the first character of an expression and endIndex the character just after
        /// it. The parentheses are redundant when code[startIndex - 1] is (, code[endIndex] is ),
        /// and the non-space character before the ( is not an identifier character, ) or &gt;, so
        /// they are not a call, cast or generic call. For x = (a + b); with start 5 and end 10, the
        /// character before the ( is =, so the result is true.
        /// </summary>
        public static bool IsInRedundantParentheses(string code, int startIndex, int endIndex)
        {
            // startIndex - 1 > 0 requires the ( to sit after position 0, so there is a character
            // before it to inspect.
            if (startIndex - 1 > 0 && code[startIndex - 1] == '(' &&
                endIndex < code.Length && code[endIndex] == ')')
            {
                if (startIndex - 1 == 0)
                {
                    return true;
                }
                char c = CodeTextScanning.PreviousNonSpaceCharacter(code,
                    startIndex - 2);
                if (!IdentifierScanner.IsIdentifierPartChar(c))
                {
                    if (c != ')' && c != '>')
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        // Determines if the operand after the index runs to the end of the statement.
        public static bool OperandRunsToEnd(string code, int index)
        {
            // Compares the length of the first operand after index, read with the category derived
            // from code[index], with the length of everything after index once leading spaces and
            // a trailing ; and spaces are cut; equal lengths mean nothing follows the operand. For
            // return x + 1; with index 6 (the space), the operand is x and the rest is x + 1, so
            // the result is false; for return x; it is true. An index of -1 returns false.
            if (index == -1)
            {
                return false;
            }
            // An index equal to the length of the statement without its trailing ; and spaces
            // points just past the last meaningful character, so nothing is left after it.
            if (index == code.TrimEnd(';', ' ').Length)
            {
                return true;
            }
            ReadOnlySpan<char> operand = GetRightOperand(code, index,
                PrecedenceGroup.None).Trim();
            int operandLength = operand.Length;
            operand = code.AsSpan().Slice(index + 1).TrimStart().TrimEnd(';').TrimEnd(' ');
            if (operandLength == operand.Length)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the index of the open parenthesis to the method called.
        /// </summary>
        /// <param name="code">Code</param>
        /// <param name="index">Index to the method name</param>
        /// <param name="methodName">Method name</param>
        /// <returns>Index of the open parenthesis</returns>
        public static int IndexOfCallOpenParenthesis(string code, int index, string methodName)
        {
            // Calls the full overload and discards the generic argument text it returns.
            string genericArguments;
            return IndexOfCallOpenParenthesis(code, index, methodName, out genericArguments);
        }
        /// <summary>
        /// Returns the index of the open parenthesis to the method called.
        /// </summary>
        /// <param name="code">Code</param>
        /// <param name="index">Index to the method name</param>
        /// <param name="methodName">Method name</param>
        /// <param name="genericArguments">The generic parameters</param>
        /// <returns>Index of the open parenthesis</returns>
        public static int IndexOfCallOpenParenthesis(string code, int index, string methodName, out string genericArguments)
        {
            // index is where methodName starts in code; a generic list between the name and the (
            // is skipped and returned through genericArguments. For Foo<int>(x) with index 0, the
            // list <int> closes at 7, a ( follows, and the result is 8. A missing close, a list
            // that ends the code, or anything other than ( after the name or list gives -1. Once a
            // complete list is read, genericArguments keeps it even when -1 is returned.
            genericArguments = "";
            int afterName = index + methodName.Length;
            if (afterName < code.Length)
            {
                char c = CodeTextScanning.NextNonSpaceCharacter(code, afterName);
                if (c == '<')
                {
                    // Get the generics.
                    int openIndex = code.IndexOf('<', afterName);
                    int closeIndex = BracketMatching.ClosingAngleBracketIndex(code, openIndex);
                    if (closeIndex == -1)
                    {
                        return -1;
                    }
                    if (closeIndex == code.Length - 1)
                    {
                        return -1;
                    }
                    genericArguments = code.Substring(openIndex,
                        1 + closeIndex - openIndex);
                    c = CodeTextScanning.NextNonSpaceCharacter(code, closeIndex + 1);
                }
                if (c == '(')
                {
                    // Found the open paren.
                    return code.IndexOf('(', afterName);
                }
                return -1;
            }
            return -1;
        }
        /// <summary>
        /// Splits off a generic list that ends the type: trailing * and spaces are cut first, and
        /// the base name is everything before the first &lt;. For std::vector&lt;int&gt; * the
        /// result is std::vector and &lt;int&gt;; a name not ending in &gt; comes back whole with
        /// an empty generic part.
        /// </summary>
        public static void SplitGenericType(string typeName,
            out string baseName, out string genericPart)
        {
            typeName = typeName.TrimEnd('*', ' ');
            if (typeName.EndsWith('>'))
            {
                // A trailing > with no < anywhere leaves the name unsplit.
                int openIndex = typeName.IndexOf('<');
                if (openIndex == -1)
                {
                    baseName = typeName;
                    genericPart = "";
                    return;
                }
                baseName = typeName.Substring(0, openIndex).TrimEnd();
                genericPart = typeName.Substring(openIndex);
                return;
            }
            baseName = typeName;
            genericPart = "";
            return;
        }
        /// <summary>
        /// Peels the parts off from the right: a trailing bracket chain becomes arrayPart, then the
        /// angle-bracket group matched from the last &gt; becomes genericPart, and the rest is
        /// baseName. For Dictionary&lt;string, int&gt;[] the result is Dictionary, &lt;string,
        /// int&gt; and [].
        /// </summary>
        public static void SplitTypeName(string typeName,
            out string baseName, out string genericPart, out string arrayPart)
        {
            genericPart = "";
            arrayPart = "";
            typeName = typeName.Trim();
            // Empty or blank input returns three empty strings.
            if (typeName.Length == 0)
            {
                baseName = "";
                return;
            }
            string name;
            int closeIndex;
            if (typeName.EndsWith(']'))
            {
                // BracketChainStart finds the first [ of a chain such as [2][3], so arrayPart
                // keeps every dimension.
                int openBracket = BracketMatching.BracketChainStart(typeName, typeName.Length - 1);
                if (openBracket > -1)
                {
                    arrayPart = typeName.Substring(openBracket);
                    name = typeName.Substring(0, openBracket).TrimEnd();
                }
                else
                {
                    name = typeName;
                }
            }
            else
            {
                name = typeName;
            }
            closeIndex = name.LastIndexOf('>');
            if (closeIndex > 0)
            {
                // When the source language has a -> operator, a > preceded by - is taken as that
                // arrow and the name keeps no generic part.
                if (!ConverterLanguages.SourceHasArrowOperator || name[closeIndex - 1] != '-')
                {
                    // Matching back from the last > keeps nested generics such as <List<int>>
                    // whole in genericPart instead of cutting at an inner <.
                    int openIndex = BracketMatching.OpeningAngleBracketIndex(name, closeIndex);
                    if (openIndex > -1)
                    {
                        string namePart = name.Substring(0, openIndex).TrimEnd();
                        string generics = name.Substring(openIndex);
                        genericPart = generics;
                        baseName =
                            namePart;
                    }
                    else
                    {
                        // An unmatched > leaves the whole name as the base name.
                        baseName = name;
                    }
                    return;
                }
            }
            baseName = name;
        }
        /// <summary>
        /// Removes one space between a name and a following (, so foo (x) becomes foo(x). The space
        /// stays when the whole trimmed text before the ( is one of while, catch, throw, switch,
        /// return, if, else if, for or case, or when that text ends with while, as in } while (x).
        /// </summary>
        public static void RemoveSpaceBeforeCallParentheses(ref string code)
        {
            int parenIndex = -1;
            // The loop condition needs parenIndex > 1 so that code[parenIndex - 2] exists.
            while ((parenIndex = CodeTextScanning.IndexOfInCode(code, '(', parenIndex + 1)) > 1)
            {
                if (code[parenIndex - 1] == ' ')
                {
                    // Only a single space is removed, and only when a letter, digit or _ sits
                    // right before it; foo  (x) with two spaces is left as it is.
                    if (IdentifierScanner.IsLetterChar(code[parenIndex - 2]) ||
                        char.IsDigit(code[parenIndex - 2]) || code[parenIndex - 2] == '_')
                    {
                        // Remove the space between the method name and the open parenthesis, unless it is
                        // a keyword.
                        ReadOnlySpan<char> prefix = code.AsSpan().Slice(0, parenIndex).Trim();
                        // The switch on prefix length is a quick filter before the exact
                        // comparisons; continue moves on to the next ( without removing the space.
                        switch (prefix.Length)
                        {
                            case 5:
                                if (prefix[0] == 'w')
                                {
                                    if (prefix.SequenceEqual("while".AsSpan()))
                                    {
                                        continue;
                                    }
                                }
                                else if (prefix[0] == 'c')
                                {
                                    if (prefix.SequenceEqual("catch".AsSpan()))
                                    {
                                        continue;
                                    }
                                }
                                else if (prefix[0] == 't')
                                {
                                    if (prefix.SequenceEqual("throw".AsSpan()))
                                    {
                                        continue;
                                    }
                                }
                                break;
                            case 6:
                                if (prefix[0] == 's')
                                {
                                    if (prefix.SequenceEqual("switch".AsSpan()))
                                    {
                                        continue;
                                    }
                                }
                                else if (prefix[0] == 'r')
                                {
                                    if (prefix.SequenceEqual("return".AsSpan()))
                                    {
                                        continue;
                                    }
                                }
                                break;
                            case 2:
                                if (prefix.SequenceEqual("if".AsSpan()))
                                {
                                    continue;
                                }
                                break;
                            case 7:
                                if (prefix.SequenceEqual("else if".AsSpan()))
                                {
                                    continue;
                                }
                                break;
                            case 3:
                                if (prefix.SequenceEqual("for".AsSpan()))
                                {
                                    continue;
                                }
                                break;
                            case 4:
                                if (prefix.SequenceEqual("case".AsSpan()))
                                {
                                    continue;
                                }
                                break;
                        }
                        // Also keeps the space when the prefix ends with while but is longer than
                        // the keyword alone.
                        if (!OrdinalStringExtensions.EndsWithExact(prefix,
                            "while"))
                        {
                            code = code.Remove(parenIndex - 1, 1);
                            // Stepping parenIndex back keeps it on the same (, so the next search
                            // starts right after it.
                            --parenIndex;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// When the text at index is name directly followed by =, those characters are replaced by
        /// an =, a space, operatorText, a space, name and a space; for name x and operatorText +,
        /// the two characters x= become "= + x ". Returns false and leaves code unchanged when
        /// name= is not at index.
        /// </summary>
        public static bool _g1860(ref string code, string operatorText, string name, int index)
        {
            if (CodeTextScanning.HasTokenAt(code, index, name + "=",
                true, true))
            {
                // The name is located by text search from index, where HasTokenAt has just
                // confirmed it.
                int nameIndex = OrdinalStringExtensions.IndexOfExact(code, name, index);
                code = OrdinalStringExtensions.ReplaceCharactersAt(code, nameIndex, name.Length + 1, "= " + operatorText + " " + name + " ");
                // Remove the doubled space after the name.
                code = CodeTextScanning.ReplaceOutsideLiterals(code, " " + name + "  ", " " + name + " ", false, true);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Breaks a one-line initializer with nested braces into several lines, one indentation
        /// level per nesting depth, and inserts them into lines after lineIndex, leaving lineIndex
        /// on the last inserted line. The original line is not removed here. Any empty braces on
        /// the line, or the lack of a }} or } } pair, return false without changes.
        /// </summary>
        private static bool SplitNestedInitializer(string line,
            List<string> lines, ref int lineIndex, string trailingComment)
        {
            // A line containing {} or { } is never split.
            if (CodeTextScanning.IndexOfInCode(line, "{}", 0, true) > -1 ||
                CodeTextScanning.IndexOfInCode(line, "{ }",
                0, true) > -1)
            {
                return false;
            }
            // Splitting needs an opening brace and two closing braces in a row, which marks at
            // least one nested group.
            if (CodeTextScanning.IndexOfInCode(line, '{', 0) > -1 &&
                (CodeTextScanning.IndexOfInCode(line, "}}", 0, true) > -1 ||
                CodeTextScanning.IndexOfInCode(line, "} }", 0, true) > -1))
            {
                // Kept to detect a change: the split lines are inserted only when the rewritten
                // line differs in length from this copy.
                string original = line;
                // Records every index at which a split line has been inserted, so the catch block
                // can call RemoveAt for each of them.
                List<int> insertedIndexes = new List<int>();
                try
                {
                    // The indentation of the original line, including any comment slashes,
                    // prefixes every new line.
                    string indent = CodeTextScanning.IndentationWithCommentSlashes(line);
                    int index = -1;
                    // depth counts the braces moved onto their own lines and picks each new line's
                    // extra indentation through IndentationOfDepth.
                    int depth = 0;
                    int lastIndex = -1;
                    // The search restarts from the updated index after each rewrite, because
                    // inserted line breaks move every later brace.
                    while ((index = line.IndexOfAny(new char[] { '{', '}' },
                        index + 1)) > -1)
                    {
                        ReadOnlySpan<char> before = line.AsSpan();
                        before = before.Slice(0, index);
                        before = before.TrimStart();
                        // A brace with only spaces before it, or one for which
                        // IsInLiteralOrComment is true, is left where it is.
                        if (before.Length == 0 ||
                            CodeTextScanning.IsInLiteralOrComment(line, index))
                        {
                            continue;
                        }
                        // For an opening brace, the next brace not flagged by IsInLiteralOrComment
                        // decides the layout: a } means this group holds only values and stays on
                        // one line.
                        if (line[index] == '{')
                        {
                            bool innermost = false;
                            int next = index;
                            while ((next = line.IndexOfAny(new char[] { '{', '}' }, next + 1)) > -1)
                            {
                                if (!CodeTextScanning.IsInLiteralOrComment(line,
                                    next))
                                {
                                    if (line[next] == '}')
                                    {
                                        innermost = true;
                                        break;
                                    }
                                    break;
                                }
                            }
                            string outerIndent = CodeTextScanning.IndentationOfDepth(depth);
                            // An innermost group such as {1, 2} is kept intact; when a comma and
                            // more text follow it, the text after the comma moves to a new line at
                            // the current depth.
                            if (innermost)
                            {
                                index = next;
                                lastIndex = next;
                                // With nothing or no comma after the group, the scan simply moves
                                // past its closing brace.
                                if (next + 1 >= line.Length ||
                                    CodeTextScanning.NextNonSpaceCharacter(line,
                                    next + 1) != ',')
                                {
                                    continue;
                                }
                                int commaIndex = line.IndexOf(',', next + 1);
                                // A comma that ends the line needs no break after it.
                                if (commaIndex + 1 >= line.Length)
                                {
                                    continue;
                                }
                                line = line.Substring(0,
                                    commaIndex + 1) + "\r\n" + indent +
                                    outerIndent +
                                    line.Substring(commaIndex + 1).TrimStart();
                                continue;
                            }
                            // An outer brace goes onto its own line at the current depth, and its
                            // contents start on the next line one level deeper.
                            depth++;
                            string innerIndent = CodeTextScanning.IndentationOfDepth(depth);
                            line = line.Substring(0, index).TrimEnd() + "\r\n" + indent + outerIndent + "{\r\n" +
                                indent + innerIndent + line.Substring(index + 1).TrimStart();
                            // Finds the moved brace again, searching from just after the
                            // previously handled brace.
                            index = CodeTextScanning.IndexOfInCode(line, '{', lastIndex + 1);
                        }
                        else
                        {
                            // For a closing brace the depth drops first, so its own line gets the
                            // indentation of the group that contains it.
                            depth--;
                            string closeIndent;
                            char following = index + 1 < line.Length ? CodeTextScanning.NextNonSpaceCharacter(line,
                                    index + 1) : '\0';
                            // A } followed by ;, ) or the end of the line closes the whole
                            // initializer: it goes on its own line one level further out, and the
                            // scan ends.
                            if (following == ';' ||
                                    following == ')' ||
                                    following == '\0')
                            {
                                closeIndent = CodeTextScanning.IndentationOfDepth(depth - 1);
                                line = line.Substring(0,
                                    index).TrimEnd() + "\r\n" + indent + closeIndent + line.Substring(index);
                                break;
                            }
                            closeIndent = CodeTextScanning.IndentationOfDepth(depth);
                            // A } followed by a comma keeps the comma beside it, and any text
                            // after the comma starts another line at the same depth.
                            if (following == ',')
                            {
                                int commaIndex = line.IndexOf(',', index + 1);
                                if (commaIndex == line.Length - 1)
                                {
                                    line = line.Substring(0,
                                        index).TrimEnd() +
                                        "\r\n" + indent + closeIndent + "},";
                                }
                                else
                                {
                                    line = line.Substring(0,
                                        index).TrimEnd() +
                                        "\r\n" + indent + closeIndent + "},\r\n" + indent + closeIndent +
                                        line.Substring(commaIndex + 1).TrimStart();
                                }
                            }
                            else if (index == line.Length - 1)
                            {
                                // A } at the very end of the line moves onto its own line.
                                line = line.Substring(0,
                                    index).TrimEnd() + "\r\n" + indent + closeIndent + "}";
                            }
                            else
                            {
                                string rest = line.Substring(index + 1).TrimStart();
                                // A member access such as }.ToList() stays attached to the brace;
                                // other trailing text moves to the next line.
                                if (rest.StartsWith('.'))
                                {
                                    line = line.Substring(0,
                                        index).TrimEnd() + "\r\n" + indent + closeIndent + "}" + rest;
                                }
                                else
                                {
                                    line = line.Substring(0,
                                        index).TrimEnd() + "\r\n" + indent + closeIndent + "}\r\n" + indent + closeIndent + rest;
                                }
                            }
                            // Relocates the handled brace after the rewrite so the next search
                            // continues after it.
                            index = CodeTextScanning.IndexOfInCode(line, '}', lastIndex + 1);
                        }
                        lastIndex = index;
                    }
                    // An unchanged length means no break was inserted, and the method falls
                    // through to return false.
                    if (line.Length != original.Length)
                    {
                        List<string> splitLines = CodeTextScanning.SplitIntoLines(line);
                        for (int i = 0; i < splitLines.Count; i++)
                        {
                            // lineIndex is advanced before each insert, so the caller's index ends
                            // on the last inserted line.
                            lineIndex++;
                            if (i == splitLines.Count - 1)
                            {
                                // The trailing comment goes on the last split line, behind
                                // CommentHandling.CommentedOutPrefix.
                                if (trailingComment.Length > 0)
                                {
                                    lines.Insert(lineIndex, splitLines[i] + " " + CommentHandling.CommentedOutPrefix + trailingComment);
                                }
                                else
                                {
                                    lines.Insert(lineIndex, splitLines[i]);
                                }
                            }
                            else
                            {
                                lines.Insert(lineIndex, splitLines[i]);
                            }
                            insertedIndexes.Add(lineIndex);
                        }
                        return true;
                    }
                }
                catch
                {
                    // On any exception, RemoveAt is called for each recorded insertion index, and
                    // false is returned.
                    if (insertedIndexes.Count > 0)
                    {
                        foreach (int insertedIndex in insertedIndexes)
                        {
                            lines.RemoveAt(insertedIndex);
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Splits an initializer that is written on a single line into one line per value.
        /// Example:
        /// 
        /// int[] values = { { 1, 2, 3, 4, 5 }, { 6, 7, 8, 9, 10 } };
        /// </summary>
        /// <param name="line">The line to analyze</param>
        /// <param name="lines">The lines into which the split lines are inserted</param>
        /// <param name="lineIndex">The index after which the lines are inserted</param>
        /// <param name="trailingComment">The comment to append to the last line</param>
        public static bool SplitInitializerLines(string line, List<string> lines, ref int lineIndex, string trailingComment)
        {
            // First tries a flat split. The first { and its match must hold more than one
            // top-level value and meet the test below; then the text before the {, the { itself,
            // each value on its own indented line, and the text from the closing brace onward are
            // inserted after lineIndex. For list = { new A(), new B() }; the inserted lines read
            // list =, then {, then new A() with a comma, then new B(), then };. Otherwise
            // SplitNestedInitializer handles the line.
            int openIndex = CodeTextScanning.IndexOfInCode(line, '{', 0);
            if (openIndex > -1)
            {
                int closeIndex = BracketMatching.ClosingBracketIndex(line, openIndex);
                if (closeIndex > -1)
                {
                    string contents = BracketMatching.TextInsideBrackets(line, openIndex);
                    if (contents.Length > 0)
                    {
                        List<string> values = CodeTextScanning.SplitAtTopLevel(contents, ',', false);
                        // A single value is never split by this branch.
                        if (values.Count > 1)
                        {
                            // && binds tighter than ||, so this reads: the first value starts with
                            // new, or _g80 is set and either With ends just before the brace or
                            // the first value contains =, or _g79 is set and the first value
                            // contains =.
                            if (CodeTextScanning.HasTokenAt(values[0], 0, CppReservedWords.NewReservedWord + " ", true, true) ||
                                (ConverterLanguages._g80 && (CodeTextScanning.HasTokenEndingAt(line, openIndex - 1, "With", true, true) ||
                                CodeTextScanning.IndexOfInCode(values[0], '=', 0) > -1) ||
                                ConverterLanguages._g79 && CodeTextScanning.IndexOfInCode(values[0], '=', 0) > -1))
                            {
                                // rest starts at the closing brace, so the last inserted line
                                // holds } and whatever follows it, such as };.
                                string rest = line.Substring(closeIndex).TrimStart();
                                string indent = CodeTextScanning.IndentationWithCommentSlashes(line);
                                lineIndex++;
                                // The caller's line stays in place; the head of the statement is
                                // inserted as a new line after it.
                                lines.Insert(lineIndex, line.Substring(0, openIndex).TrimEnd());
                                lineIndex++;
                                lines.Insert(lineIndex, indent + "{");
                                for (int i = 0; i < values.Count; i++)
                                {
                                    lineIndex++;
                                    // Every value but the last gets a trailing comma; values are
                                    // trimmed and indented one IndentText deeper than the line.
                                    if (i < values.Count - 1)
                                    {
                                        lines.Insert(lineIndex, indent + OutputFormatting.IndentText + values[i].Trim() + ",");
                                    }
                                    else
                                    {
                                        lines.Insert(lineIndex, indent + OutputFormatting.IndentText + values[i].Trim());
                                    }
                                }
                                lineIndex++;
                                lines.Insert(lineIndex, indent + rest);
                                return true;
                            }
                        }
                    }
                }
            }
            // Handle nested initializers on a single line.
            return SplitNestedInitializer(line, lines, ref lineIndex, trailingComment);
        }
        /// <summary>
        /// Searches the lines for the token.
        /// </summary>
        /// <param name="lines">The lines to search</param>
        /// <param name="token">The token to search for</param>
        /// <returns>True if the token was found</returns>
        public static bool FindTokenInLines(IReadOnlyList<string> lines, string token, int startIndex, int maxLines,
            bool exactMatch, bool matchAtStart, out int foundIndex)
        {
            // Looks at most maxLines lines from startIndex and returns the first whose trimmed
            // text matches the token in one of three modes. exactMatch compares whole lines,
            // matchAtStart wants the token at the start, and otherwise the token may appear
            // anywhere that IndexOfInCode finds it. Blank lines and lines starting with the
            // line-comment marker are skipped but still count towards maxLines.
            int lineCount = 0;
            for (int count = lines.Count, i = startIndex; i < count; i++)
            {
                string line = lines[i].Trim();
                lineCount++;
                // lineCount is raised before the test, so at most maxLines lines are examined, and
                // a maxLines of 0 examines none.
                if (lineCount > maxLines)
                {
                    break;
                }
                if (line.Length == 0 || OrdinalStringExtensions.StartsWithExact(line,
                    CommentHandling.LineCommentStart))
                {
                    continue;
                }
                // The end-of-line comment is cut off except in matchAtStart mode.
                if (!matchAtStart)
                {
                    string comment;
                    CommentHandling.ExtractEndOfLineComment(ref line, out comment);
                }
                // A leading attribute such as [Obsolete] is cut off before comparing, unless the
                // token itself starts with [; a line holding only the attribute is skipped.
                if ((exactMatch || matchAtStart) && line.StartsWith('[') && !token.StartsWith('['))
                {
                    // These are attributes.
                    int openIndex = line.IndexOf('[');
                    int closeIndex = BracketMatching.ClosingBracketIndex(line, openIndex);
                    if (closeIndex > -1)
                    {
                        if (closeIndex == line.Length - 1)
                        {
                            continue;
                        }
                        line = line.Substring(closeIndex + 1);
                    }
                }
                if (exactMatch)
                {
                    if (line.Length == token.Length && line == token)
                    {
                        foundIndex = i;
                        return true;
                    }
                }
                else if (matchAtStart)
                {
                    // The last flag passed to the scanners is false when the source is VB and true
                    // otherwise.
                    if (CodeTextScanning.HasTokenAt(line, 0, token,
                        false, !ConverterLanguages.SourceIsVb))
                    {
                        foundIndex = i;
                        return true;
                    }
                }
                else
                {
                    if (CodeTextScanning.IndexOfInCode(line, token, 0,
                        !ConverterLanguages.SourceIsVb) > -1)
                    {
                        foundIndex = i;
                        return true;
                    }
                }
            }
            foundIndex = -1;
            return false;
        }
        /// <summary>
        /// Applies seven rewrites in a fixed order to leave one space on each side of the = or ==
        /// after name, with later steps undoing what earlier ones over-produce. On a==b, step two
        /// makes a = =b, step four turns that into a ==b, and step six gives a == b. On a = 1, step
        /// one makes a = followed by two spaces and 1, and step three reduces it back to a = 1.
        /// </summary>
        public static void NormalizeSpacingAfterName(ref string code, string name)
        {
            // A line without an = or without the name is returned unchanged.
            if (code.IndexOf('=') > -1 && OrdinalStringExtensions.IndexOfExact(code, name) > -1)
            {
                // Normalize the spaces near the equal sign.
                code = CodeTextScanning.ReplaceOutsideLiterals(code,
                    name + " =",
                    name + " = ", true, true);
                code = CodeTextScanning.ReplaceOutsideLiterals(code,
                    name + "=",
                    name + " = ", true, true);
                code = CodeTextScanning.ReplaceOutsideLiterals(code,
                    name + " =  ",
                    name + " = ", true, true);
                // These two steps rejoin == and => that the earlier insertions split apart.
                code = CodeTextScanning.ReplaceOutsideLiterals(code,
                    name + " = =",
                    name + " ==", true, true);
                code = CodeTextScanning.ReplaceOutsideLiterals(code,
                    name + " = >",
                    name + " =>", true, true);
                code = CodeTextScanning.ReplaceOutsideLiterals(code,
                    name + " ==",
                    name + " == ", true, true);
                code = CodeTextScanning.ReplaceOutsideLiterals(code,
                    name + " ==  ",
                    name + " == ", true, true);
            }
        }
        // Remove the templating or generic part of the type and any qualifier.
        public static string GetUnqualifiedTypeName(string typeName)
        {
            // Turns :: into dots, strips a trailing generic list matched from the last >, and
            // keeps the text after the last dot. std::map<int, int> gives map,
            // System.Collections.Generic.List gives List, and a name without dots or generics
            // comes back unchanged.
            typeName = typeName.Replace("::", ".");
            if (typeName.EndsWith('>'))
            {
                int openIndex = BracketMatching.OpeningAngleBracketIndex(typeName, typeName.Length - 1);
                if (openIndex > -1)
                {
                    typeName = typeName.Substring(0, openIndex).TrimEnd();
                }
            }
            int dotIndex = typeName.LastIndexOf('.');
            if (dotIndex > -1)
            {
                return typeName.Substring(dotIndex + 1);
            }
            return typeName;
        }
        /// <summary>
        /// Determines if the code fragment begins with an assignment to a name.
        /// </summary>
        /// <param name="code">The fragment to examine</param>
        /// <returns>True if the fragment is an assignment</returns>
        public static bool StartsWithAssignment(string code)
        {
            // Skips one leading (, reads a possibly qualified name, and returns true when the next
            // token is a single =. x = 1 and (a = b) are assignments; x == 1 is not, and x += 1 is
            // not either, because the token after the name is +.
            if (code.Length > 0 && code[0] == '(')
            {
                code = code.Substring(1).TrimStart();
            }
            string name = IdentifierScanner.ReadQualifiedIdentifier(code, 0);
            if (IdentifierScanner.IsQualifiedIdentifier(name))
            {
                int afterName = OrdinalStringExtensions.IndexOfExact(code, name) + name.Length;
                if (CodeTextScanning.HasTokenAt(code, afterName, '=', true))
                {
                    int equalsIndex = code.IndexOf('=', afterName);
                    // A second = directly after the first makes the operator the == comparison.
                    if (equalsIndex + 1 >= code.Length || code[equalsIndex + 1] != '=')
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Determines if the preprocessor block starting at the index has an #else or #elif at the same level.
        /// </summary>
        /// <param name="lines">The lines to examine</param>
        /// <param name="startIndex">The index at which to start</param>
        public static bool HasElseOrElif(IReadOnlyList<string> lines, int startIndex)
        {
            // Calls the full overload and discards the two positions.
            int elseIndex, elifIndex;
            return HasElseOrElif(lines, startIndex, out elseIndex, out elifIndex);
        }
        /// <summary>
        /// Determines if the preprocessor block starting at the index has an #else or #elif at the same level.
        /// </summary>
        /// <param name="lines">The lines to examine</param>
        /// <param name="startIndex">The index at which to start</param>
        /// <param name="elseIndex">The index of the #else line</param>
        /// <param name="elifIndex">The index of the #elif line</param>
        public static bool HasElseOrElif(IReadOnlyList<string> lines, int startIndex, out int elseIndex, out int elifIndex)
        {
            // Counts #if lines upward and #endif lines downward, and only an #else or #elif met at
            // level 0 counts; reaching the block's #endif at level 0, or the end of lines, returns
            // false. Whitespace is removed first, so # else and #else both match, and #ifdef or
            // #ifndef also raise the level. If startIndex points at the #if itself, that line
            // raises the level to 1 and the block's own #else is no longer at level 0.
            elseIndex = -1;
            elifIndex = -1;
            int level = 0;
            for (int i = startIndex; i < lines.Count; i++)
            {
                string line = OrdinalStringExtensions.WithoutWhitespace(lines[i]);
                if (line.StartsWith('#'))
                {
                    if (OrdinalStringExtensions.StartsWithExact(line, "#if"))
                    {
                        level++;
                    }
                    else if (OrdinalStringExtensions.StartsWithExact(line, "#endif"))
                    {
                        if (level == 0)
                        {
                            return false;
                        }
                        level--;
                    }
                    else if (level == 0)
                    {
                        if (OrdinalStringExtensions.StartsWithExact(line, "#else"))
                        {
                            elseIndex = i;
                            return true;
                        }
                        if (OrdinalStringExtensions.StartsWithExact(line, "#elif"))
                        {
                            elifIndex = i;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Finds the matching #endif.
        /// </summary>
        /// <param name="lines">The lines to examine</param>
        /// <param name="ifIndex">The index of the #if line</param>
        /// <returns>The index of the matching #endif, or -1</returns>
        public static int FindMatchingEndif(IReadOnlyList<string> lines, int ifIndex)
        {
            // Counts nesting from 1 at the #if and returns the line where the count falls back to
            // 0; an #if nested inside raises the count, so its own #endif is passed over. Returns
            // -1 when the lines end first.
            int level = 1;
            for (int count = lines.Count, i = ifIndex + 1; i < count; i++)
            {
                // Lines are only trimmed, so a directive is recognized by its first characters
                // after the indentation.
                string line = lines[i].Trim();
                if (OrdinalStringExtensions.StartsWithExact(line, "#if"))
                {
                    level++;
                }
                else if (OrdinalStringExtensions.StartsWithExact(line, "#endif"))
                {
                    level--;
                    if (level == 0)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        // Finds the next line that is not empty and not a comment.
        public static int FindNextNonCommentLine(IReadOnlyList<string> lines, int startIndex)
        {
            // Besides blank lines and lines starting with the line-comment marker, lines that are
            // exactly ignore are passed over, compared without trimming. Returns -1 when no line
            // qualifies from startIndex on.
            for (int i = startIndex; i < lines.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(lines[i]) && !CodeTextScanning.HasTokenAt(lines[i], 0, CommentHandling.LineCommentStart, true,
                    true) && lines[i] != "ignore")
                {
                    return i;
                }
            }
            return -1;
        }
        // Finds the next line that is not empty.
        public static int FindNextNonEmptyLine(IReadOnlyList<string> lines, int startIndex)
        {
            // Same scan as FindNextNonCommentLine without the comment test, so comment lines are
            // returned.
            for (int i = startIndex; i < lines.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(lines[i]) && lines[i] != "ignore")
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Finds the next line of code that is not a comment or a preprocessor directive.
        /// </summary>
        /// <param name="lines">The lines to examine</param>
        /// <param name="startIndex">The index at which to start</param>
        /// <param name="skipElseBlocks">Skips the code in "#else" and "#elif" blocks</param>
        /// <returns>The index of the next line of code</returns>
        public static int FindNextCodeLine(IReadOnlyList<string> lines, int startIndex,
            bool skipElseBlocks = true)
        {
            // Returns the first line that is not blank, not a line comment, not ignore and not a
            // directive starting with #. With skipElseBlocks, an #else or #elif line makes the
            // scan jump past that branch to its #endif, so code of the first branch is what gets
            // returned. For #if A, x();, #else, y();, #endif starting at 0, the result is 1;
            // starting at 2, the scan skips to the #endif and continues after it.
            for (int i = startIndex; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.Length > 0 && !OrdinalStringExtensions.StartsWithExact(line, CommentHandling.LineCommentStart) &&
                    lines[i] != "ignore")
                {
                    if (line[0] != '#')
                    {
                        return i;
                    }
                    if (skipElseBlocks)
                    {
                        if (OrdinalStringExtensions.StartsWithExact(OrdinalStringExtensions.WithoutWhitespace(line), "#else") ||
                            OrdinalStringExtensions.StartsWithExact(OrdinalStringExtensions.WithoutWhitespace(line), "#elif"))
                        {
                            // level tracks #if blocks nested inside the skipped branch, so only
                            // the matching #endif ends the skip.
                            int level = 0;
                            while (i + 1 < lines.Count)
                            {
                                // Skip code in the "#else" until the "#endif".
                                i++;
                                if (OrdinalStringExtensions.StartsWithExact(OrdinalStringExtensions.WithoutWhitespace(lines[i]), "#if"))
                                {
                                    level++;
                                }
                                else if (OrdinalStringExtensions.StartsWithExact(OrdinalStringExtensions.WithoutWhitespace(lines[i]), "#endif"))
                                {
                                    if (level == 0)
                                    {
                                        // The loop stops on the #endif itself; the for loop's i++
                                        // then resumes on the line after it.
                                        break;
                                    }
                                    level--;
                                }
                            }
                        }
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Finds the previous line that is not empty and not a comment.
        /// </summary>
        /// <param name="lines">The lines to examine</param>
        /// <param name="startIndex">The index at which to start</param>
        /// <returns>The index of the previous line, or -1</returns>
        public static int FindPreviousNonCommentLine(IReadOnlyList<string> lines, int startIndex)
        {
            for (int i = startIndex; i > -1; i--)
            {
                string line = lines[i].Trim();
                if (line.Length > 0 && !OrdinalStringExtensions.StartsWithExact(line, CommentHandling.LineCommentStart) &&
                    lines[i] != "ignore")
                {
                    if (OrdinalStringExtensions.EndsWithExact(line, "*/"))
                    {
                        return -1;
                    }
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Finds the previous line of code that is not a comment or a preprocessor directive.
        /// </summary>
        /// <param name="lines">The lines to examine</param>
        /// <param name="startIndex">The index at which to start</param>
        /// <returns>The index of the previous line of code, or -1</returns>
        public static int FindPreviousCodeLine(IReadOnlyList<string> lines, int startIndex)
        {
            for (int i = startIndex; i > -1; i--)
            {
                string line = lines[i].Trim();
                if (line.Length > 0 && !OrdinalStringExtensions.StartsWithExact(line, CommentHandling.LineCommentStart) &&
                    lines[i] != "ignore")
                {
                    if (OrdinalStringExtensions.EndsWithExact(line, "*/"))
                    {
                        return -1;
                    }
                    if (line[0] != '#')
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        // Determines if a parenthesized expression is followed by a member access and
        // returns the bounds of the parentheses, adding them when they are missing.
        public static bool _g1874(ref string code, ref int startIndex,
            ref int openIndex, out int wrapStart, out int wrapEnd)
        {
            // Handles the group at openIndex, whose expression begins at startIndex, when a member
            // access follows. If the expression already sits in an outer pair followed by ., that
            // pair's bounds are returned; if the group itself is followed by ., a new pair is
            // inserted around the expression and startIndex and openIndex shift by one. For f(x).y
            // with start 0 and open 1, the code becomes (f(x)).y, wrapStart is 0, wrapEnd 5,
            // startIndex 1 and openIndex 2.
            wrapStart = -1;
            wrapEnd = -1;
            int closeIndex = BracketMatching.ClosingBracketIndex(code, openIndex);
            // An unmatched ( or a ) that ends the code leaves nothing to follow, so false is
            // returned with both bounds at -1.
            if (closeIndex == -1 || closeIndex == code.Length - 1)
            {
                return false;
            }
            if (startIndex > 0 && CodeTextScanning.PreviousNonSpaceCharacter(code,
                startIndex - 1) == '(' && CodeTextScanning.NextNonSpaceCharacter(code, closeIndex + 1) == ')')
            {
                // The first ) after the group is taken as the close of the outer pair.
                int outerClose = code.IndexOf(')', closeIndex + 1);
                if (outerClose < code.Length - 1 && code[outerClose + 1] == '.')
                {
                    wrapStart = code.LastIndexOf('(', startIndex - 1);
                    wrapEnd = outerClose;
                    return true;
                }
            }
            else if (code[closeIndex + 1] == '.')
            {
                // The ) goes in first so that startIndex, which lies before it, is still valid for
                // the second insert.
                code = code.Insert(closeIndex, ")");
                code = code.Insert(startIndex, "(");
                wrapStart = startIndex;
                // closeIndex + 2 accounts for both inserted characters and points at the added ).
                wrapEnd = closeIndex + 2;
                startIndex++;
                openIndex++;
                return true;
            }
            return false;
        }
        // Determines if an expression contains any operators.
        public static bool HasOperatorChars(string expression)
        {
            // Template argument lists are removed from the local copy first, so Foo<int> alone has
            // no operator while a - b does; the caller's string is unchanged because the ref call
            // targets the parameter.
            TemplateArgumentText.RemoveTemplateArgumentLists(ref expression);
            if (expression.Trim().IndexOfAny(OperatorChars) > -1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Trims spaces before index and reports the comparison operator that ends that text,
        /// trying ==, &lt;=, &lt;, &gt;=, &gt;, != in that order so the two-character forms win
        /// over &lt; and &gt;. A &gt; is reported only when it closes no angle-bracket pair, so
        /// List&lt;int&gt; before index gives an empty string, as does a lone =.
        /// </summary>
        public static string GetComparisonOperatorBefore(string code,
            int index)
        {
            ReadOnlySpan<char> before = code.AsSpan(0,
                    index).TrimEnd();
            if (before.Length > 0)
            {
                if (OrdinalStringExtensions.EndsWithExact(before, "=="))
                {
                    return "==";
                }
                else if (OrdinalStringExtensions.EndsWithExact(before, "<="))
                {
                    return "<=";
                }
                else if (before[before.Length - 1] == '<')
                {
                    return "<";
                }
                else if (OrdinalStringExtensions.EndsWithExact(before, ">="))
                {
                    return ">=";
                }
                else if (before[before.Length - 1] == '>')
                {
                    // The > searched for is the last one before index, which is the one ending the
                    // trimmed text.
                    if (BracketMatching.OpeningAngleBracketIndex(code, code.LastIndexOf('>',
                        index - 1)) == -1)
                    {
                        return ">";
                    }
                }
                else if (OrdinalStringExtensions.EndsWithExact(before, "!="))
                {
                    return "!=";
                }
            }
            return "";
        }
        /// <summary>
        /// Reads the operator at the first non-space character from index and reports whether it
        /// compares. For x += 1 from index 1, the + is followed by =, so += is returned with
        /// isComparison false. == (also written = =), !=, &lt;, &lt;=, &gt; and &gt;= set
        /// isComparison; &lt;&lt; and &gt;&gt; give an empty string.
        /// </summary>
        public static string GetOperatorAfter(string code,
            int index, out bool isComparison)
        {
            isComparison = false;
            if (index < code.Length)
            {
                char c = CodeTextScanning.NextNonSpaceCharacter(code, index);
                ReadOnlySpan<char> rest = code.AsSpan(
                    index).TrimStart();
                if (c == '=')
                {
                    // The second character is looked up after any spaces, so = = is read as ==.
                    int nextIndex = code.IndexOf('=', index) + 1;
                    if (CodeTextScanning.NextNonSpaceCharacter(code, nextIndex) == '=')
                    {
                        isComparison = true;
                        return "==";
                    }
                    return "=";
                }
                else if (c == '!' && OrdinalStringExtensions.StartsWithExact(rest, "!="))
                {
                    isComparison = true;
                    return "!=";
                }
                else if (c == '<')
                {
                    int nextIndex = code.IndexOf('<', index) + 1;
                    char next = CodeTextScanning.NextNonSpaceCharacter(code, nextIndex);
                    if (next == '=')
                    {
                        isComparison = true;
                        return "<=";
                    }
                    // A second < makes a shift, which falls through to the empty result.
                    if (next != '<')
                    {
                        isComparison = true;
                        return "<";
                    }
                }
                else if (c == '>')
                {
                    int nextIndex = code.IndexOf('>', index) + 1;
                    char next = CodeTextScanning.NextNonSpaceCharacter(code, nextIndex);
                    if (next == '=')
                    {
                        isComparison = true;
                        return ">=";
                    }
                    if (next != '>')
                    {
                        isComparison = true;
                        return ">";
                    }
                }
                else if (c == '+')
                {
                    if (OrdinalStringExtensions.StartsWithExact(rest, "+="))
                    {
                        return "+=";
                    }
                }
                else if (c == '-')
                {
                    if (OrdinalStringExtensions.StartsWithExact(rest, "-="))
                    {
                        return "-=";
                    }
                }
                else if (c == '*')
                {
                    if (OrdinalStringExtensions.StartsWithExact(rest, "*="))
                    {
                        return "*=";
                    }
                }
                else if (c == '/')
                {
                    if (OrdinalStringExtensions.StartsWithExact(rest, "/="))
                    {
                        return "/=";
                    }
                }
                else if (c == '|')
                {
                    if (OrdinalStringExtensions.StartsWithExact(rest, "|="))
                    {
                        return "|=";
                    }
                }
                else if (c == '&')
                {
                    if (OrdinalStringExtensions.StartsWithExact(rest, "&="))
                    {
                        return "&=";
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Changes any directive lines beginning with a "# " to "#".
        /// </summary>
        /// <param name="line">Code line to modify</param>
        /// <returns>Modified code line</returns>
        public static string RemoveSpaceAfterHash(string line)
        {
            // Each pass replaces every # followed by a space, and the loop repeats while the line
            // still starts with one, so a # with two spaces before define loses one space per pass
            // and ends as #define.
            while (CodeTextScanning.HasTokenAt(line, 0, "# ", true, true))
            {
                line = CodeTextScanning.ReplaceOutsideLiterals(line, "# ", "#", false, true);
            }
            return line;
        }
        /// <summary>
        /// Looks for a subname, used in a member access, or a whole name in the left operand of any operator
        /// before the token index and returns it.
        /// </summary>
        /// <param name="code">Code to look in</param>
        /// <param name="index">Index of the token to the right of the subject name or subname</param>
        /// <param name="category">Specifies which operators that follow the subname to find</param>
        /// <returns>A whole name, e.g. Class1::id[i], or a subname, e.g. id[i]</returns>
        public static string GetLeftOperand(string code, int index, PrecedenceGroup category = PrecedenceGroup.None)
        {
            // Walks backward from the operator at index one piece at a time (a name, a literal, a
            // bracket group or a member-access token) and, after each piece, asks
            // IsPrecededByOperator whether an operator from the category list comes before it; if
            // so the walk continues past it, otherwise the operand starts at that piece. For + in
            // a * b + c the Additive operand is a * b with its trailing space, while for * in a +
            // b * c it is just b. An index of 0 or less returns an empty string.
            if (index <= 0)
            {
                return "";
            }
            bool skipLogicalOperators = false;
            bool skipAndAlso = false;
            // Determine the set of operators from the operator at the index.
            if (category == PrecedenceGroup.None)
            {
                // Passing None asks for the category to be derived from the character at index; it
                // stays None for -> and for characters matched by no branch, and then no operator
                // continues the operand. An index at or past the end uses UnaryOps.
                if (index >= code.Length)
                {
                    category = PrecedenceGroup.UnaryOps;
                }
                else if (code[index] == '*' || code[index] == '/')
                {
                    category = PrecedenceGroup.Multiplicative;
                }
                else if (code[index] == '%')
                {
                    category = PrecedenceGroup.Multiplicative;
                }
                else if (code[index] == '+')
                {
                    // A + that starts ++ leaves the category at None.
                    if (index + 1 >= code.Length || code[index + 1] != '+')
                    {
                        category = PrecedenceGroup.Additive;
                    }
                }
                else if (code[index] == '-')
                {
                    if (index + 1 < code.Length && code[index + 1] == '>')
                    {
                        // A member access arrow.
                        category = PrecedenceGroup.None;
                    }
                    else if (index + 1 >= code.Length || code[index + 1] != '-')
                    {
                        category = PrecedenceGroup.Additive;
                    }
                }
                else if (code[index] == '&')
                {
                    // && needs text after it to count as LogicalAnd; a single & with anything
                    // after it is BitwiseAnd.
                    if (index + 2 < code.Length && code[index + 1] == '&')
                    {
                        category = PrecedenceGroup.LogicalAnd;
                    }
                    else if (index + 1 < code.Length)
                    {
                        category = PrecedenceGroup.BitwiseAnd;
                    }
                }
                else if (code[index] == '|')
                {
                    if (index + 2 < code.Length && code[index + 1] == '|')
                    {
                        category = PrecedenceGroup.LogicalOr;
                    }
                    else if (index + 1 < code.Length)
                    {
                        category = PrecedenceGroup.BitwiseOr;
                    }
                }
                else if (code[index] == '^')
                {
                    if (index + 1 >= code.Length || code[index + 1] != '^')
                    {
                        category = PrecedenceGroup.BitwiseXor;
                    }
                }
                else if (code[index] == '=')
                {
                    // A plain = maps to LogicalOr, the widest list, so the left side of an
                    // assignment spans every binary operator; == maps to Equality.
                    if (index + 1 < code.Length)
                    {
                        if (code[index + 1] == '=')
                        {
                            category = PrecedenceGroup.Equality;
                        }
                        else
                        {
                            category = PrecedenceGroup.LogicalOr;
                        }
                    }
                }
                else if (code[index] == '!')
                {
                    if (index + 1 < code.Length && code[index + 1] == '=')
                    {
                        category = PrecedenceGroup.Equality;
                    }
                }
                else if (code[index] == '<')
                {
                    // << selects BitShifts and a single < selects Relational; > is handled the
                    // same way below.
                    if (index + 1 < code.Length)
                    {
                        if (code[index + 1] == '<')
                        {
                            category = PrecedenceGroup.BitShifts;
                        }
                        else
                        {
                            category = PrecedenceGroup.Relational;
                        }
                    }
                }
                else if (code[index] == '>')
                {
                    if (index + 1 < code.Length)
                    {
                        if (code[index + 1] == '>')
                        {
                            category = PrecedenceGroup.BitShifts;
                        }
                        else
                        {
                            category = PrecedenceGroup.Relational;
                        }
                    }
                }
            }
            // The operand has to end in a closing bracket, a digit, a quote, a letter, _ or the >
            // of a generic list or arrow; any other character gives an empty result.
            char previous = CodeTextScanning.PreviousNonSpaceCharacter(code,
                index - 1);
            // Find the beginning of a subname.
            if (previous == ')' || previous == ']' || previous == '}' ||
                char.IsDigit(previous) || previous == '"' || previous == '\'' ||
                IdentifierScanner.IsLetterChar(previous) || previous == '_' || previous == '>')
            {
                // Set when a name was not preceded by an operator; if another name or closing
                // bracket then comes directly before it, the operand starts at that name, so in
                // int x = 1 the left operand of = is x.
                bool nameBeforeOperator = false;
                int position = index;
                int start = -1;
                // Remembers the last piece crossed (such as ., :, -, <, ( or an operator
                // character) and decides whether a reserved word just before it ends the operand.
                char previousToken = '\0';
                while (true)
                {
                    // Relocates the exact character that PreviousNonSpaceCharacter reported,
                    // searching backward from just before the current position.
                    position = code.LastIndexOf(previous, position - 1);
                    if (previous == ')')
                    {
                        // A call or parenthesized group is crossed in one step by jumping to its
                        // (; an unmatched ) ends the search with an empty result.
                        position = BracketMatching.OpeningBracketIndex(code, position);
                        if (position == -1)
                        {
                            return "";
                        }
                        if (IsPrecededByOperator(code, category, skipLogicalOperators, skipAndAlso, ref position))
                        {
                            // A negative position after the operator test is taken to mean the
                            // operand begins at 0.
                            if (position < 0)
                            {
                                // The subname is at the beginning.
                                start = 0;
                                break;
                            }
                            previousToken = code[position];
                        }
                        else
                        {
                            // With no operator before the (, the walk continues to the name in
                            // front of it, so f(x) is taken whole.
                            previousToken = '(';
                        }
                    }
                    else if (previous == ']')
                    {
                        // BracketChainStart crosses a whole chain such as a[1][2] back to its
                        // first [.
                        position = BracketMatching.BracketChainStart(code, position);
                        if (position == -1)
                        {
                            return "";
                        }
                        previousToken = '[';
                    }
                    else if (previous == '}')
                    {
                        position = BracketMatching.OpeningBracketIndex(code, position);
                        if (position == -1)
                        {
                            return "";
                        }
                        previousToken = '{';
                    }
                    else if (previous == '.')
                    {
                        previousToken = previous;
                    }
                    else if (previous == ':')
                    {
                        // :: continues a qualified name; a single colon ends the operand just
                        // after it.
                        if (position - 1 > -1 && code[position - 1] == ':')
                        {
                            previousToken = ':';
                            position--;
                        }
                        else
                        {
                            start = position + 1;
                            break;
                        }
                    }
                    else if (previous == '>')
                    {
                        // A > can end =>, -> or a generic list; each of these is crossed, and any
                        // other > ends the operand after it.
                        int openIndex;
                        if (SupportsMemberArrow && position - 1 > 0 && code[position - 1] == '-')
                        {
                            previousToken = '-';
                            position--;
                        }
                        else if (SupportsLambdaArrow && position - 1 > 0 && code[position - 1] == '=')
                        {
                            previousToken = '=';
                            position--;
                        }
                        else if (position - 1 > 0 && code[position - 1] == '-')
                        {
                            previousToken = '-';
                            position--;
                        }
                        else if ((openIndex = BracketMatching.OpeningAngleBracketIndex(code, position)) > -1)
                        {
                            position = openIndex;
                            previousToken = '<';
                        }
                        else
                        {
                            start = position + 1;
                            break;
                        }
                    }
                    else if (IdentifierScanner.IsLetterChar(previous) || previous == '_' || char.IsDigit(previous))
                    {
                        string word = IdentifierScanner.ReadQualifiedIdentifierBefore(code,
                            position);
                        // When the piece ends in a digit and the identifier read before it starts
                        // with a digit, TrailingNumericLiteral is used instead, so a literal such
                        // as 1.5 is crossed in one step.
                        if (char.IsDigit(previous) && word.Length > 0 &&
                            char.IsDigit(word[0]))
                        {
                            word = NumericLiterals.TrailingNumericLiteral(code.Substring(0,
                                position + 1));
                        }
                        else if (previousToken != '.' && previousToken != 0 && previousToken != '[' && previousToken != ':' && previousToken != '-')
                        {
                            // A reserved word met after a (, <, { or operator character is not
                            // part of the operand unless it is this, true, null, false, super or a
                            // type keyword, or a static_cast or dynamic_cast before <. The start
                            // is then set two past the word's last character, past one space.
                            if (previousToken != '<' || word != "static_cast" && word != "dynamic_cast")
                            {
                                if (CppReservedWords.IsReservedWord(word) ||
                                    CppReservedWords.IsExtensionKeyword(word))
                                {
                                    if (word != CppReservedWords.ThisReservedWord &&
                                        word != CppReservedWords.TrueReservedWord &&
                                        word != CppReservedWords.NullReservedWord &&
                                        word != CppReservedWords.FalseReservedWord &&
                                        word != CppReservedWords.SuperReservedWord &&
                                        !CppReservedWords.IsTypeKeyword(word))
                                    {
                                        // This is a keyword rather than part of the operand,
                                        // so the operand starts after the word.
                                        start = position + 2;
                                        break;
                                    }
                                }
                            }
                        }
                        // Moves position to the first character of the word.
                        position -= word.Length - 1;
                        if (IsPrecededByOperator(code, category, skipLogicalOperators,
                            skipAndAlso, ref position))
                        {
                            if (position < 0)
                            {
                                // The subname is at the beginning.
                                start = 0;
                                break;
                            }
                            previousToken = code[position];
                        }
                        else
                        {
                            nameBeforeOperator = true;
                            previousToken = code[position];
                        }
                        // A word starting with . or :: continues a member or scope chain, so the
                        // rule for adjacent names is switched off for it.
                        if (word.Length > 0 && word[0] == '.')
                        {
                            nameBeforeOperator = false;
                        }
                        else if (word.Length > 2)
                        {
                            if (word.AsSpan(0,
                                2).SequenceEqual("::".AsSpan()))
                            {
                                nameBeforeOperator = false;
                            }
                        }
                    }
                    else if (previous == '"')
                    {
                        // TrailingStringLiteral reads the literal that ends at position, and
                        // position moves to its opening quote.
                        string literal = CodeTextScanning.TrailingStringLiteral(code.Substring(0,
                            position + 1));
                        position -= literal.Length - 1;
                        if (IsPrecededByOperator(code, category, skipLogicalOperators,
                            skipAndAlso, ref position))
                        {
                            if (position > code.Length - 1)
                            {
                                start = code.Length - 1;
                                break;
                            }
                            previousToken = code[position];
                        }
                        else
                        {
                            // A string literal with no operator before it starts the operand.
                            start = position;
                            break;
                        }
                    }
                    else if (previous == '\'')
                    {
                        // A character literal is crossed to its opening quote and then handled
                        // like a string literal.
                        int openQuote = CodeTextScanning.CharLiteralStart(code, position);
                        if (openQuote > -1)
                        {
                            position = openQuote;
                            if (IsPrecededByOperator(code, category, skipLogicalOperators,
                                skipAndAlso, ref position))
                            {
                                if (position > code.Length - 1)
                                {
                                    start = code.Length - 1;
                                    break;
                                }
                                previousToken = code[position];
                            }
                            else
                            {
                                start = openQuote;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Any other character, such as an operator outside the category, a comma
                        // or an opening bracket, ends the operand one character after it, skipping
                        // one space.
                        start = position + 1;
                        if (start > -1 && code[start] == ' ')
                        {
                            // Skip the space.
                            start++;
                        }
                        break;
                    }
                    if (position == 0)
                    {
                        start = position;
                        break;
                    }
                    // Looks at the next character to the left for the following round; 0 means
                    // only spaces remain before the position.
                    previous = CodeTextScanning.PreviousNonSpaceCharacter(code,
                        position - 1);
                    if (previous == 0)
                    {
                        // The subname is at the beginning.
                        start = position;
                        break;
                    }
                    if (nameBeforeOperator)
                    {
                        // A name directly preceded by another name or operand starts the statement.
                        if (IdentifierScanner.IsLetterChar(previous) || previous == '_')
                        {
                            // A new keyword just before the name is included, so for new Foo the
                            // start moves back over new and its space.
                            if (previous == 'w' && CodeTextScanning.HasTokenEndingAt(code, position - 1, CppReservedWords.NewReservedWord, true, true))
                            {
                                start = position - 1 - CppReservedWords.NewReservedWord.Length;
                                break;
                            }
                            start = position;
                            break;
                        }
                        // A ], } or > right before a name means that name starts the operand, as
                        // in a[0] x.
                        if (previous == ']' || previous == '}' || previous == '>')
                        {
                            start = position;
                            break;
                        }
                        nameBeforeOperator = false;
                    }
                }
                if (start > -1)
                {
                    // With category None, a leading parenthesized group followed directly by text
                    // other than ., [, (, : or - counts as a cast, and only the text after its )
                    // is returned: (int)x gives x, while (a).b is kept whole.
                    if (code[start] == '(' && category == PrecedenceGroup.None)
                    {
                        // Skip a leading cast in parentheses.
                        string operand = code.Substring(start,
                            index - start);
                        int closeIndex = BracketMatching.ClosingBracketIndex(operand, 0);
                        if (closeIndex > -1)
                        {
                            if (closeIndex < operand.AsSpan().TrimEnd().Length - 1 &&
                                operand[closeIndex + 1] != '.' && operand[closeIndex + 1] != '[' &&
                                operand[closeIndex + 1] != '(' && operand[closeIndex + 1] != ':' &&
                                operand[closeIndex + 1] != '-')
                            {
                                return operand.Substring(closeIndex + 1);
                            }
                        }
                    }
                    return code.Substring(start, index - start);
                }
            }
            return "";
        }
        /// <summary>
        /// Looks for a subname, used in a member access, or a whole name in the operand after the operator token.
        /// </summary>
        /// <param name="code">Code to look in</param>
        /// <param name="index">Index of the token to the left of the subject name or subname</param>
        /// <param name="category">Specifies which operators that follow the subname to find</param>
        /// <returns>A whole name, e.g. Class1::id[i], or a subname, e.g. id[i]</returns>
        public static string GetRightOperand(string code,
            int index, PrecedenceGroup category = PrecedenceGroup.None)
        {
            // Mirror of GetLeftOperand: walks forward from index + 1 over names, literals, bracket
            // groups and member-access tokens, and after each piece asks IsFollowedByOperator
            // whether an operator from the category list continues the operand. For x = a + b * c;
            // with index 2, the = selects LogicalOr, the walk crosses + and *, stops at the ;, and
            // returns a + b * c with its leading space. An operator on the last character has no
            // operand, so an empty string is returned.
            if (index == code.Length - 1)
            {
                return "";
            }
            bool skipLogicalOperators = false;
            bool skipAndAlso = false;
            // None means derive the category; index is the last character of the operator, so
            // two-character operators are recognized by looking one place back. A negative index
            // uses UnaryOps and reads from the start of the code.
            if (category == PrecedenceGroup.None)
            {
                // Determine the set of operators from the operator at the index.
                if (index < 0)
                {
                    category = PrecedenceGroup.UnaryOps;
                }
                else if (code[index] == '!' || code[index] == '~')
                {
                    category = PrecedenceGroup.UnaryOps;
                }
                else if (code[index] == '*' || code[index] == '/')
                {
                    category = PrecedenceGroup.Multiplicative;
                }
                else if (code[index] == '%')
                {
                    category = PrecedenceGroup.Multiplicative;
                }
                else if (code[index] == '+')
                {
                    // The second + of ++ leaves the category at None.
                    if (index <= 0 || code[index - 1] != '+')
                    {
                        category = PrecedenceGroup.Additive;
                    }
                }
                else if (code[index] == '-')
                {
                    if (index <= 0 || code[index - 1] != '-')
                    {
                        category = PrecedenceGroup.Additive;
                    }
                }
                else if (code[index] == '&')
                {
                    if (index > 1 && code[index - 1] == '&')
                    {
                        category = PrecedenceGroup.LogicalAnd;
                    }
                    else if (index > 0)
                    {
                        category = PrecedenceGroup.BitwiseAnd;
                    }
                }
                else if (code[index] == '|')
                {
                    if (index > 1 && code[index - 1] == '|')
                    {
                        category = PrecedenceGroup.LogicalOr;
                    }
                    else if (index > 0)
                    {
                        category = PrecedenceGroup.BitwiseOr;
                    }
                }
                else if (code[index] == '^')
                {
                    if (index <= 0 || code[index - 1] != '^')
                    {
                        category = PrecedenceGroup.BitwiseXor;
                    }
                }
                else if (code[index] == '=')
                {
                    // <= and >= give Relational, == and != give Equality, and any other = (an
                    // assignment, including +=) gives LogicalOr, so the whole right side is taken.
                    if (index > 0)
                    {
                        if (code[index - 1] == '<' || code[index - 1] == '>')
                        {
                            category = PrecedenceGroup.Relational;
                        }
                        else if (code[index - 1] == '=' || code[index - 1] == '!')
                        {
                            category = PrecedenceGroup.Equality;
                        }
                        else
                        {
                            category = PrecedenceGroup.LogicalOr;
                        }
                    }
                }
                else if (code[index] == '<')
                {
                    if (index > 0)
                    {
                        if (code[index - 1] == '<')
                        {
                            category = PrecedenceGroup.BitShifts;
                        }
                        else
                        {
                            category = PrecedenceGroup.Relational;
                        }
                    }
                }
                else if (code[index] == '>')
                {
                    // >> gives BitShifts, -> keeps None, and any other > is Relational.
                    if (index > 0 && code[index - 1] == '>')
                    {
                        category = PrecedenceGroup.BitShifts;
                    }
                    else if (index > 0 && code[index - 1] == '-')
                    {
                        // A member access arrow.
                        category = PrecedenceGroup.None;
                    }
                    else
                    {
                        category = PrecedenceGroup.Relational;
                    }
                }
            }
            // The first character after index decides whether an operand starts here at all; a
            // character not in this list gives an empty result.
            char next = CodeTextScanning.NextNonSpaceCharacter(code, index + 1);
            // Counts conditional expressions crossed in LogicalOr mode, so the : of a conditional
            // does not end the operand.
            int questionDepth = 0;
            // The first character of the operand must be any of the following:
            if (next == '(' || next == '[' || next == '{' ||
                char.IsDigit(next) || next == '.' || next == '-' || next == '!' ||
                next == '~' || next == '&' || next == '"' ||
                next == '\'' || IdentifierScanner.IsLetterChar(next) ||
                next == '@' || next == '_')
            {
                int position = index;
                int end = -1;
                char previousToken = '\0';
                // True right after a generic list was crossed; a name directly after it ends the
                // operand, as in List<int> x.
                bool afterGeneric = false;
                while (true)
                {
                    bool genericUsed = false;
                    // Finds the exact position of the character NextNonSpaceCharacter reported,
                    // searching forward from the current position.
                    position = code.IndexOf(next, position + 1);
                    if (next == '(')
                    {
                        // A parenthesized group is crossed to its matching ); an unmatched ( gives
                        // an empty result.
                        position = BracketMatching.ClosingBracketIndex(code, position);
                        if (position == -1)
                        {
                            return "";
                        }
                        if (IsFollowedByOperator(code, category, skipLogicalOperators, skipAndAlso, ref position))
                        {
                            if (position < code.Length)
                            {
                                previousToken = code[position];
                            }
                        }
                        else
                        {
                            previousToken = ')';
                        }
                    }
                    else if (next == '[')
                    {
                        // An index group is crossed to its matching ]; an unmatched [ gives an
                        // empty result.
                        position = BracketMatching.ClosingSquareBracketIndex(code, position);
                        if (position == -1)
                        {
                            return "";
                        }
                        if (IsFollowedByOperator(code, category, skipLogicalOperators, skipAndAlso, ref position))
                        {
                            if (position < code.Length)
                            {
                                previousToken = code[position];
                            }
                        }
                        else
                        {
                            previousToken = ']';
                        }
                    }
                    else if (next == '{')
                    {
                        // A brace group is crossed to its matching } in the same way.
                        position = BracketMatching.ClosingBracketIndex(code, position);
                        if (position == -1)
                        {
                            return "";
                        }
                        if (IsFollowedByOperator(code, category, skipLogicalOperators, skipAndAlso, ref position))
                        {
                            if (position < code.Length)
                            {
                                previousToken = code[position];
                            }
                        }
                        else
                        {
                            previousToken = '}';
                        }
                    }
                    else
                    {
                        int genericClose;
                        // A < that opens a balanced generic list is crossed as one piece.
                        if (next == '<' && (genericClose = BracketMatching.ClosingAngleBracketIndex(code, position)) > -1)
                        {
                            afterGeneric = true;
                            genericUsed = true;
                            position = genericClose;
                            previousToken = '>';
                        }
                        else if (previousToken != 0 && next == '.')
                        {
                            // A . after a piece continues a member access.
                            previousToken = next;
                        }
                        else if (previousToken == 0 && (next == '-' || next == '+'))
                        {
                            // A leading sign, ! or ~ is taken as a prefix of the operand.
                            previousToken = next;
                        }
                        else if (previousToken == 0 && (next == '!' || next == '~'))
                        {
                            previousToken = next;
                        }
                        else if (IdentifierScanner.IsLetterChar(next) || next == '_' ||
                            next == '@' && (previousToken == 0 || previousToken == '.'))
                        {
                            // A new keyword and its space are skipped, so the type name after it
                            // is read next.
                            if (OrdinalStringExtensions.StartsWithExact(code.AsSpan(position), CppReservedWords.NewReservedWord + " "))
                            {
                                position += (CppReservedWords.NewReservedWord + " ").Length;
                            }
                            else if (previousToken == ']' || (afterGeneric && previousToken == '>'))
                            {
                                // A name directly after an index or generic arguments ends the operand.
                                end = position - 1;
                                if (end > -1 && code[end] == ' ')
                                {
                                    end--;
                                }
                                break;
                            }
                            string word = IdentifierScanner.ReadQualifiedIdentifier(code,
                                position);
                            // A reserved word right after a ) ends the operand unless it is this,
                            // true, null, false or super.
                            if (previousToken == ')')
                            {
                                if (CppReservedWords.IsReservedWord(word) ||
                                    CppReservedWords.IsExtensionKeyword(word))
                                {
                                    if (word != CppReservedWords.ThisReservedWord &&
                                        word != CppReservedWords.TrueReservedWord &&
                                        word != CppReservedWords.NullReservedWord &&
                                        word != CppReservedWords.FalseReservedWord &&
                                        word != CppReservedWords.SuperReservedWord)
                                    {
                                        // A keyword after the close paren ends the operand.
                                        end = position - 1;
                                        // Skip the space.
                                        if (end > -1 && code[end] == ' ')
                                        {
                                            end--;
                                        }
                                        break;
                                    }
                                }
                            }
                            // Moves to the last character of the word.
                            position += word.Length - 1;
                            if (position + 1 < code.Length)
                            {
                                // Generic arguments after the name, as in Foo<int>, are crossed in
                                // the same step.
                                if (CodeTextScanning.NextNonSpaceCharacter(code, position +
                                    1) == '<')
                                {
                                    int openIndex = code.IndexOf('<', position + 1);
                                    int closeIndex = BracketMatching.ClosingAngleBracketIndex(code, openIndex);
                                    if (closeIndex > -1)
                                    {
                                        position = closeIndex;
                                        previousToken = '>';
                                    }
                                }
                            }
                            if (IsFollowedByOperator(code, category, skipLogicalOperators, skipAndAlso, ref position))
                            {
                                if (position < code.Length)
                                {
                                    previousToken = code[position];
                                }
                            }
                            else if (position + 1 < code.Length)
                            {
                                char following = CodeTextScanning.NextNonSpaceCharacter(code, position + 1);
                                // With category None, a & or * after a name ends the operand.
                                if (category == PrecedenceGroup.None)
                                {
                                    if (following == '&' || following == '*')
                                    {
                                        end = position;
                                        break;
                                    }
                                }
                                // Two names in a row, as in int x, end the operand after the first
                                // one.
                                if (IdentifierScanner.IsIdentifierStartChar(following))
                                {
                                    end = position;
                                    break;
                                }
                                previousToken = code[position];
                            }
                        }
                        else if (next == '0' && position < code.Length - 1 && char.ToUpper(code[position + 1]) == 'X')
                        {
                            // A hexadecimal literal.
                            position += NumericLiterals.NumericLiteralLength(code.Substring(position)) - 1;
                            // A 0x literal is crossed whole through NumericLiteralLength; a .
                            // right after it continues as a member access.
                            if (position + 1 < code.Length && code[position + 1] == '.')
                            {
                                previousToken = code[position];
                                next = '.';
                                continue;
                            }
                            // Inside a conditional, or before a ? at LogicalOr level, the operand
                            // continues without an operator check, so the next round crosses the ?
                            // or the :.
                            bool continuesExpression = position + 1 < code.Length &&
                                (questionDepth > 0 || category == PrecedenceGroup.LogicalOr && CodeTextScanning.NextNonSpaceCharacter(code, position + 1) == '?');
                            if (!continuesExpression)
                            {
                                if (IsFollowedByOperator(code, category, skipLogicalOperators, skipAndAlso, ref position))
                                {
                                    if (position < code.Length)
                                    {
                                        previousToken = code[position];
                                    }
                                }
                                else
                                {
                                    end = position;
                                    break;
                                }
                            }
                        }
                        else if (next == '&' && position + 1 < code.Length && code[position + 1] != '&')
                        {
                            // An address-of operator.
                            string operandName = IdentifierScanner.ReadQualifiedIdentifier(code, position + 1);
                            string nameBefore = position > 0 ? IdentifierScanner.ReadQualifiedIdentifierBefore(code, position - 1) : "";
                            // A single & counts as a prefix when a name follows it, no name stands
                            // before it, and it is the first character after the operator (or
                            // after one space) or the name is a registered local; otherwise the
                            // operand ends before the &.
                            if (operandName.Length > 0 && nameBefore.Length == 0 &&
                                (position == index + 1 ||
                                code.AsSpan().Slice(index + 1, position - index - 1).SequenceEqual(" ".AsSpan()) ||
                                DeclarationRegistry.CurrentInstance.IsRegisteredLocal(operandName)))
                            {
                                if (position < code.Length)
                                {
                                    previousToken = code[position];
                                }
                                position++;
                            }
                            else
                            {
                                if (position == 0)
                                {
                                    return "";
                                }
                                end = position - 1;
                                if (end > -1 && code[end] == ' ')
                                {
                                    end--;
                                }
                                break;
                            }
                        }
                        else if (char.IsDigit(next) || (previousToken == 0 && next == '.') ||
                            ((next == '-' || next == '+') &&
                            (previousToken == 0 || previousToken == '=' || previousToken == '<' || previousToken == '>')))
                        {
                            // A numeric literal.
                            if (next == '.' && !NumericLiterals.IsNumericLiteral(GetRightOperand(code, position, PrecedenceGroup.None)))
                            {
                                // A . that does not start a numeric literal ends the operand
                                // before it.
                                end = position - 1;
                                break;
                            }
                            // Digits, a leading . and a sign at the start or after =, < or > begin
                            // a number; LeadingNumericLiteral measures it, and position moves to
                            // its last character.
                            position += NumericLiterals.LeadingNumericLiteral(code.Substring(position)).Length - 1;
                            if (position + 1 < code.Length && code[position + 1] == '.')
                            {
                                next = '.';
                                previousToken = code[position];
                                continue;
                            }
                            bool continuesExpression = position + 1 < code.Length &&
                                (questionDepth > 0 || category == PrecedenceGroup.LogicalOr && CodeTextScanning.NextNonSpaceCharacter(code, position + 1) == '?');
                            if (!continuesExpression)
                            {
                                if (IsFollowedByOperator(code, category, skipLogicalOperators, skipAndAlso, ref position))
                                {
                                    if (position < code.Length)
                                    {
                                        previousToken = code[position];
                                    }
                                }
                                else
                                {
                                    end = position;
                                    break;
                                }
                            }
                        }
                        else if (next == '"')
                        {
                            // The string literal is crossed to its closing quote; it continues the
                            // operand only when followed by ., [, a conditional part or an
                            // operator of the category.
                            position += CodeTextScanning.LeadingStringLiteral(code.Substring(position)).Length - 1;
                            bool followed = false;
                            if (position + 1 < code.Length)
                            {
                                if (code[position + 1] == '.')
                                {
                                    followed = true;
                                }
                                else if (code[position + 1] == '[')
                                {
                                    followed = true;
                                }
                                else if (questionDepth > 0)
                                {
                                    followed = true;
                                }
                                else if (category == PrecedenceGroup.LogicalOr && CodeTextScanning.NextNonSpaceCharacter(code, position + 1) == '?')
                                {
                                    followed = true;
                                }
                                else if (IsFollowedByOperator(code, category, skipLogicalOperators, skipAndAlso,
                                    ref position))
                                {
                                    followed = true;
                                }
                            }
                            if (followed)
                            {
                                // The literal is followed by an operator.
                                if (position < code.Length)
                                {
                                    previousToken = code[position];
                                }
                            }
                            else
                            {
                                end = position;
                                break;
                            }
                        }
                        else if (next == '\'')
                        {
                            // A character literal is crossed to its closing quote, with the same
                            // continuation rules as a number.
                            int closeQuote = CodeTextScanning.CharLiteralEnd(code, position);
                            if (closeQuote > -1)
                            {
                                position = closeQuote;
                                if (position + 1 < code.Length && code[position + 1] == '.')
                                {
                                    next = '.';
                                    previousToken = code[position];
                                    continue;
                                }
                                bool continuesExpression = position + 1 < code.Length &&
                                    (questionDepth > 0 || category == PrecedenceGroup.LogicalOr && CodeTextScanning.NextNonSpaceCharacter(code, position + 1) == '?');
                                if (!continuesExpression)
                                {
                                    if (IsFollowedByOperator(code, category, skipLogicalOperators, skipAndAlso, ref position))
                                    {
                                        if (position < code.Length)
                                        {
                                            previousToken = code[position];
                                        }
                                    }
                                    else
                                    {
                                        end = position;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (next == '?' && category == PrecedenceGroup.LogicalOr)
                        {
                            // At LogicalOr level a ? opens a conditional that belongs to the
                            // operand; the matching : below closes it.
                            questionDepth++;
                            position = code.IndexOf('?', position);
                            if (position < code.Length)
                            {
                                previousToken = code[position];
                            }
                        }
                        else if (next == ':' && questionDepth > 0)
                        {
                            // Only a : that closes a crossed ? is taken here; otherwise a single :
                            // ends the operand.
                            questionDepth--;
                            position = code.IndexOf(':', position);
                            if (position < code.Length)
                            {
                                previousToken = code[position];
                            }
                        }
                        else if (next == ':' && position + 1 < code.Length && code[position + 1] == ':')
                        {
                            // A scope operator.
                            previousToken = ':';
                            // :: continues a qualified name.
                            position++;
                        }
                        else if (next == '-' && position + 1 < code.Length && code[position + 1] == '>')
                        {
                            // A member access arrow.
                            previousToken = '>';
                            // -> is crossed as a member-access arrow.
                            position++;
                        }
                        else if (SupportsMemberArrow && next == '-' && position + 1 < code.Length && code[position + 1] == '>')
                        {
                            previousToken = '>';
                            position++;
                        }
                        else if (SupportsLambdaArrow && next == '=' && position + 1 < code.Length && code[position + 1] == '>')
                        {
                            // A lambda arrow.
                            previousToken = '>';
                            // => is crossed, so a lambda body belongs to the operand.
                            position++;
                        }
                        else
                        {
                            // Any other character ends the operand just before it, dropping one
                            // space.
                            end = position - 1;
                            if (end > -1 && code[end] == ' ')
                            {
                                end--;
                            }
                            break;
                        }
                    }
                    // Reaching the last character means the operand runs to the end of the code.
                    if (position >= code.Length - 1)
                    {
                        // The operand is the entire remainder.
                        end = code.Length - 1;
                        break;
                    }
                    // afterGeneric lasts only for the step right after the generic list.
                    if (!genericUsed)
                    {
                        afterGeneric = false;
                    }
                    next = CodeTextScanning.NextNonSpaceCharacter(code, position + 1);
                    // 0 from NextNonSpaceCharacter means only spaces remain, so the operand ends
                    // at the current position.
                    if (next == 0)
                    {
                        // The operand is the entire remainder.
                        end = position;
                        break;
                    }
                }
                if (end > -1)
                {
                    // The result starts right after index, so it includes any spaces between the
                    // operator and the operand.
                    return code.Substring(index + 1, end - index);
                }
            }
            return "";
        }
        /// <summary>
        /// Returns true, so =&gt; is treated as one token by both operator tests and both walkers.
        /// </summary>
        private static bool SupportsLambdaArrow
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Returns false; the -&gt; checks that do not depend on this property still apply.
        /// </summary>
        private static bool SupportsMemberArrow
        {
            get
            {
                return false;
            }
        }
        /// Determines if an operator of the category follows the index.
        /// 
        /// @param code                 Code text
        /// @param category             Operator category
        /// @param skipLogicalOperators Skips the "|", "&&" and "||" operators
        /// @param skipAndAlso          Skips the "AndAlso" operator
        /// @param position             Index before the operator; on return, the index of the
        ///                             last character of the operator
        /// @return                     True if an operator follows
        private static bool IsFollowedByOperator(string code, PrecedenceGroup category, bool skipLogicalOperators,
            bool skipAndAlso, ref int position)
        {
            // Tries the category's operators in list order against the text after position with
            // leading spaces removed, and accepts the first one HasTokenAt matches, unless it is
            // only the start of a longer operator (! of !=, + of ++ or +=, < of << or <=, and
            // similar) or a skipped logical operator. On success, position moves to the operator's
            // last character: for a + b with position 0 and category Additive, + is accepted and
            // position becomes 2. None accepts no operator at all.
            if (category == PrecedenceGroup.None)
            {
                return false;
            }
            // At the last character there is no text left to hold an operator.
            if (position + 1 < code.Length)
            {
                List<string> operators = GetOperators(category);
                if (operators != null)
                {
                    ReadOnlySpan<char> rest = code.AsSpan(position + 1).TrimStart();
                    foreach (string op in operators)
                    {
                        if (CodeTextScanning.HasTokenAt(rest, 0, op, false, true))
                        {
                            if (skipLogicalOperators)
                            {
                                if (op == "|" || op == "&&" || op == "||")
                                {
                                    continue;
                                }
                            }
                            else if (skipAndAlso && op == "AndAlso")
                            {
                                continue;
                            }
                            // Skip operators that are only the start of a longer operator.
                            if (op == "!" && OrdinalStringExtensions.StartsWithExact(rest, "!="))
                            {
                                continue;
                            }
                            if (op == "*" && OrdinalStringExtensions.StartsWithExact(rest, "*="))
                            {
                                continue;
                            }
                            if (op == "/" && OrdinalStringExtensions.StartsWithExact(rest, "/="))
                            {
                                continue;
                            }
                            if (op == "%" && OrdinalStringExtensions.StartsWithExact(rest, "%="))
                            {
                                continue;
                            }
                            if (op == "+" && (OrdinalStringExtensions.StartsWithExact(rest, "++") || OrdinalStringExtensions.StartsWithExact(rest, "+=")))
                            {
                                continue;
                            }
                            if (op == "=" && SupportsLambdaArrow && OrdinalStringExtensions.StartsWithExact(rest, "=>"))
                            {
                                continue;
                            }
                            if (op == "-" && SupportsMemberArrow && OrdinalStringExtensions.StartsWithExact(rest, "->"))
                            {
                                continue;
                            }
                            if (op == "-" && (OrdinalStringExtensions.StartsWithExact(rest, "--") || OrdinalStringExtensions.StartsWithExact(rest, "-=")))
                            {
                                continue;
                            }
                            if (op == "<" && (OrdinalStringExtensions.StartsWithExact(rest, "<<") || OrdinalStringExtensions.StartsWithExact(rest, "<=")))
                            {
                                continue;
                            }
                            if (op == ">" && (OrdinalStringExtensions.StartsWithExact(rest, ">>") || OrdinalStringExtensions.StartsWithExact(rest, ">=")))
                            {
                                continue;
                            }
                            if (op == "&" && (OrdinalStringExtensions.StartsWithExact(rest, "&=") || OrdinalStringExtensions.StartsWithExact(rest, "&&")))
                            {
                                continue;
                            }
                            if (op == "|" && (OrdinalStringExtensions.StartsWithExact(rest, "|=") || OrdinalStringExtensions.StartsWithExact(rest, "||")))
                            {
                                continue;
                            }
                            if (op == "^" && OrdinalStringExtensions.StartsWithExact(rest, "^="))
                            {
                                continue;
                            }
                            if (op == "=" && OrdinalStringExtensions.StartsWithExact(rest, "=="))
                            {
                                continue;
                            }
                            if (op == "not" && OrdinalStringExtensions.StartsWithExact(rest, "not in"))
                            {
                                continue;
                            }
                            if (op == "is" && OrdinalStringExtensions.StartsWithExact(rest, "is not"))
                            {
                                continue;
                            }
                            // Recompute the extent of the operator after any space.
                            int operatorIndex = OrdinalStringExtensions.IndexOfExact(code, op, position + 1);
                            // The search from position + 1 finds the first occurrence, which is
                            // the operator matched at the start of the trimmed rest.
                            position = operatorIndex + op.Length - 1;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// Determines if an operator of the category precedes the index.
        /// 
        /// @param code                 Code text
        /// @param category             Operator category
        /// @param skipLogicalOperators Skips the "|", "&&" and "||" operators
        /// @param skipAndAlso          Skips the "AndAlso" operator
        /// @param position             Index after the operator; on return, the index of the operator
        /// @return                     True if an operator precedes
        private static bool IsPrecededByOperator(string code, PrecedenceGroup category, bool skipLogicalOperators, bool skipAndAlso, ref int position)
        {
            // Backward counterpart of IsFollowedByOperator: the text before position, with
            // trailing spaces trimmed, must end with one of the category's operators, tried in
            // list order. On success, position becomes the operator's first character, found with
            // LastIndexOfText; for a * b with position 4 and category Multiplicative, position
            // becomes 2. None accepts no operator.
            if (category == PrecedenceGroup.None)
            {
                return false;
            }
            if (position > 0)
            {
                List<string> operators = GetOperators(category);
                if (operators != null)
                {
                    ReadOnlySpan<char> before = code.AsSpan(0, position).TrimEnd();
                    foreach (string op in operators)
                    {
                        if (CodeTextScanning.HasTokenEndingAt(before, before.Length - 1,
                            op, false, true))
                        {
                            if (skipLogicalOperators)
                            {
                                if (op == "|" || op == "&&" || op == "||")
                                {
                                    continue;
                                }
                            }
                            else if (skipAndAlso && op == "AndAlso")
                            {
                                continue;
                            }
                            // Skip the end of a compound assignment or comparison.
                            if ((op == "=") &&
                                (OrdinalStringExtensions.EndsWithExact(before, "!=") ||
                                OrdinalStringExtensions.EndsWithExact(before, "+=") ||
                                OrdinalStringExtensions.EndsWithExact(before, "-=") ||
                                OrdinalStringExtensions.EndsWithExact(before, "*=") ||
                                OrdinalStringExtensions.EndsWithExact(before, "/=") ||
                                OrdinalStringExtensions.EndsWithExact(before, "&=") ||
                                OrdinalStringExtensions.EndsWithExact(before, "|=") ||
                                OrdinalStringExtensions.EndsWithExact(before, "^=") ||
                                OrdinalStringExtensions.EndsWithExact(before, "<=") ||
                                OrdinalStringExtensions.EndsWithExact(before, ">=") ||
                                OrdinalStringExtensions.EndsWithExact(before, "%=")))
                            {
                                // A trailing = that ends a compound assignment or a <=, >= or !=
                                // is not taken as the = operator.
                                continue;
                            }
                            // Skip operators that are only the end of a longer operator.
                            if ((op == "+" && OrdinalStringExtensions.EndsWithExact(before, "++")) ||
                                (op == "-" && OrdinalStringExtensions.EndsWithExact(before, "--")) ||
                                (op == "<" && OrdinalStringExtensions.EndsWithExact(before, "<<")) ||
                                (op == ">" && OrdinalStringExtensions.EndsWithExact(before, ">>")) ||
                                (op == ">" && SupportsLambdaArrow && OrdinalStringExtensions.EndsWithExact(before, "=>")) ||
                                (op == ">" && SupportsMemberArrow && OrdinalStringExtensions.EndsWithExact(before, "->")) ||
                                (op == ">" && BracketMatching.OpeningAngleBracketIndex(before.ToString(), before.Length - 1) > -1) ||
                                (op == "&" && OrdinalStringExtensions.EndsWithExact(before, "&&")) ||
                                (op == "|" && OrdinalStringExtensions.EndsWithExact(before, "||")) ||
                                (op == "not" && OrdinalStringExtensions.EndsWithExact(before, "is not")) ||
                                (op == "in" && OrdinalStringExtensions.EndsWithExact(before, "not in")))
                            {
                                // Tails of longer operators such as ++, <<, =>, && or ||, and a >
                                // that closes an angle-bracket pair, are not operators of their
                                // own.
                                continue;
                            }
                            // Recompute the extent of the operator after any space.
                            int operatorIndex = OrdinalStringExtensions.LastIndexOfText(code, op, position);
                            position = operatorIndex;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Maps each precedence group to its cumulative list; None and any other group give null,
        /// which both operator tests treat as no operator.
        /// </summary>
        private static List<string> GetOperators(PrecedenceGroup category)
        {
            switch (category)
            {
                case PrecedenceGroup.UnaryOps:
                    {
                        return UnaryOperators;
                    }
                case PrecedenceGroup.Multiplicative:
                    {
                        return MultiplicativeOperators;
                    }
                case PrecedenceGroup.Additive:
                    {
                        return AdditiveOperators;
                    }
                case PrecedenceGroup.BitShifts:
                    {
                        return ShiftOperators;
                    }
                case PrecedenceGroup.Relational:
                    {
                        return RelationalOperators;
                    }
                case PrecedenceGroup.Equality:
                    {
                        return EqualityOperators;
                    }
                case PrecedenceGroup.BitwiseAnd:
                    {
                        return BitwiseAndOperators;
                    }
                case PrecedenceGroup.BitwiseXor:
                    {
                        return BitwiseXorOperators;
                    }
                case PrecedenceGroup.BitwiseOr:
                    {
                        return BitwiseOrOperators;
                    }
                case PrecedenceGroup.LogicalAnd:
                    {
                        return LogicalAndOperators;
                    }
                case PrecedenceGroup.LogicalOr:
                    {
                        return LogicalOrOperators;
                    }
            }
            return null;
        }
        /// <summary>
        /// Determines if the line defines a variable.
        /// </summary>
        /// <param name="line">The line to examine</param>
        /// <returns>True if the line is a variable definition</returns>
        public static bool DefinesVariable(string line)
        {
            // Recognizes a plain variable definition: the type, one space, the name, then the end,
            // a comma or =. For int a[10] = 0; the initializer is cut to int a[10], the suffix
            // [10] moves onto the type to give int[10] a, the space at 7 equals the type length,
            // and the line equals type plus name, so the result is true. For x = 5; the result is
            // false, because no space follows the first name.
            line = line.Trim().TrimEnd(';', ' ');
            if (CodeTextScanning.HasTokenAt(line, 0, "return", false, true) ||
                CodeTextScanning.HasTokenAt(line, 0, "throw", false, true))
            {
                return false;
            }
            // Check for statements.
            if (OrdinalStringExtensions.StartsWithExact(line, "break ") ||
                OrdinalStringExtensions.StartsWithExact(line, "continue ") || OrdinalStringExtensions.StartsWithExact(line, "case "))
            {
                return false;
            }
            // Template arguments are removed first, so a type such as Map<K, V> has no inner space
            // that could be taken for the type boundary.
            TemplateArgumentText.RemoveTemplateArgumentLists(ref line);
            // A leading transient or final is dropped together with one following character.
            if (CodeTextScanning.IndexOfWordInCode(line, "transient", 0, true) == 0)
            {
                line = line.Substring("transient".Length + 1);
            }
            if (CodeTextScanning.IndexOfWordInCode(line, "final", 0, true) == 0)
            {
                line = line.Substring("final".Length + 1);
            }
            // Remove the initialization part.
            int equalsIndex = CodeTextScanning.IndexOfInCode(line, '=', 0);
            if (equalsIndex > -1)
            {
                if (CodeTextScanning.HasTokenAt(line, equalsIndex, "=>", false, true))
                {
                    return false;
                }
                // Keep an '=' that is inside parentheses.
                if (!(line.IndexOf('(') > -1 && BracketMatching.IsInsideBracket(line, equalsIndex, BracketShape.Round)))
                {
                    line = line.Substring(0, equalsIndex).TrimEnd();
                }
            }
            bool hasArraySuffix;
            string arraySuffix;
            int spaceIndex;
            string firstName, typeName;
            if (line.EndsWith(']'))
            {
                int openBracket = BracketMatching.BracketChainStart(line, line.Length - 1);
                hasArraySuffix = true;
                arraySuffix = line.Substring(openBracket).Trim();
                line = line.Substring(0, openBracket).TrimEnd();
            }
            else
            {
                hasArraySuffix = false;
                arraySuffix = "";
            }
            // Analyze the type name that exists before the variable name.
            firstName = IdentifierScanner.ReadQualifiedIdentifier(line, 0);
            if (firstName.Length == 0)
            {
                return false;
            }
            if (hasArraySuffix)
            {
                typeName = firstName + arraySuffix;
                line = CodeTextScanning.ReplaceOutsideLiterals(line, firstName,
                    typeName, false, true);
                spaceIndex = CodeTextScanning.IndexOfInCode(line, ' ', 0);
            }
            else if (CodeTextScanning.NextNonSpaceCharacter(line, firstName.Length) == '[')
            {
                // Array types such as int[].
                int openBracket = line.IndexOf('[');
                int closeBracket = BracketMatching.ClosingSquareBracketIndex(line, openBracket);
                if (closeBracket > -1)
                {
                    typeName = line.Substring(0, 1 + closeBracket);
                    spaceIndex = CodeTextScanning.IndexOfInCode(line, ' ', closeBracket);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                typeName = firstName;
                spaceIndex = CodeTextScanning.IndexOfInCode(line, ' ', 0);
            }
            // The first space must come right after the type; a line with no space at all fails
            // here.
            if (spaceIndex != typeName.Length)
            {
                return false;
            }
            // Analyze the name of the variable.
            string variableName = IdentifierScanner.ReadSimpleIdentifier(line, spaceIndex + 1);
            // With no second space, the line must be exactly type and name, or type, name and a
            // comma.
            if (CodeTextScanning.IndexOfInCode(line, ' ', spaceIndex + 1) == -1)
            {
                // A statement that contains the type and the name only.
                if (line == typeName + " " + variableName)
                {
                    return true;
                }
                // A multiple variable definition:
                if (OrdinalStringExtensions.StartsWithExact(line, typeName + " " + variableName + ","))
                {
                    return true;
                }
                return false;
            }
            if (OrdinalStringExtensions.StartsWithExact(line, typeName + " " + variableName + " ="))
            {
                return true;
            }
            // Multiple variable definition:
            if (OrdinalStringExtensions.StartsWithExact(line, typeName + " " + variableName + ",") ||
                OrdinalStringExtensions.StartsWithExact(line, typeName + " " + variableName + " ,"))
            {
                return true;
            }
            return false;
        }
        // Determines if the line is a variable definition.
        public static bool IsVariableDefinition(string line, out bool isMemberPointer, out bool isRvalueReference)
        {
            // Decides whether a statement ending in ; defines a variable, after removing statement
            // forms, attributes and storage modifiers. A line without ; is accepted only as the
            // start of a lambda assigned with = [, ending in ) or ], in )mutable, or containing
            // )->. For int&& r = f(); a space is inserted after int, the rest starts with &&, and
            // isRvalueReference is set; int Foo::*p; sets isMemberPointer.
            isMemberPointer = false;
            isRvalueReference = false;
            line = line.Trim();
            if (!line.EndsWith(';'))
            {
                // Whitespace is removed, so = [ and =[ are treated alike.
                string compact = OrdinalStringExtensions.WithoutWhitespace(line);
                if (CodeTextScanning.IndexOfInCode(compact, "=[", 0, true) > -1)
                {
                    // The start of a lambda that is assigned to a variable.
                    if (line.EndsWith(')') ||
                        line.EndsWith(']'))
                    {
                        return true;
                    }
                    if (OrdinalStringExtensions.EndsWithExact(compact, ")mutable"))
                    {
                        return true;
                    }
                    if (OrdinalStringExtensions.IndexOfExact(compact, ")->") > -1)
                    {
                        return true;
                    }
                }
                return false;
            }
            int spaceIndex;
            string typeName, firstName, rest, variableName;
            char separator;
            if (OrdinalStringExtensions.StartsWithExact(line, "return "))
            {
                return false;
            }
            if (line == "return" || line == "return;")
            {
                return false;
            }
            // Check for statements.
            if (OrdinalStringExtensions.StartsWithExact(line, "goto ") ||
                OrdinalStringExtensions.StartsWithExact(line, "throw ") || OrdinalStringExtensions.StartsWithExact(line, "else "))
            {
                return false;
            }
            if (CodeTextScanning.HasTokenAt(line, 0, "for", false, true))
            {
                return false;
            }
            if (CodeTextScanning.HasTokenAt(line, 0, "delete", false, true))
            {
                return false;
            }
            TemplateArgumentText.RemoveTemplateArgumentLists(ref line);
            if (CodeTextScanning.HasTokenAt(line, 0, "decltype(", true, true))
            {
                return true;
            }
            // A line that is a single operand is not a definition.
            if (line.TrimEnd(';') == GetRightOperand(line, -1, PrecedenceGroup.None))
            {
                return false;
            }
            DeclarationParts.RemoveAttributeSpecifiers(ref line);
            // Remove the static modifier.
            if (CodeTextScanning.HasTokenAt(line, 0, "static ", true, true))
            {
                line = line.Substring("static".Length).TrimStart();
            }
            // A const name = ... line with no separate type is accepted once, with whitespace
            // removed, it starts with const, the name and =.
            if (CodeTextScanning.HasTokenAt(line, 0, "const", false, true))
            {
                string constName = IdentifierScanner.ReadQualifiedIdentifier(line,
                    "const".Length);
                if (OrdinalStringExtensions.StartsWithExact(OrdinalStringExtensions.WithoutWhitespace(line),
                    "const" + constName + "="))
                {
                    return true;
                }
            }
            // A line starting with * or & is rejected.
            if (line.StartsWith('*') || line.StartsWith('&'))
            {
                return false;
            }
            if (CodeTextScanning.HasTokenAt(line, 0, "void", false, true))
            {
                return false;
            }
            DeclarationCleanup.StripAttributeSpecifiers(ref line);
            DeclarationParts.RemoveConstexpr(ref line, false);
            DeclarationParts.RemoveStorageModifiers(ref line, false, false);
            line = CodeTextScanning.ReplaceToken(line, "volatile ", "", false, true);
            DeclarationCleanup.RemoveStorageSpecifiers(ref line);
            // Remove the extern modifier.
            line = CodeTextScanning.ReplaceToken(line, "extern ", "", false, true);
            // Remove the constexpr modifier.
            line = CodeTextScanning.ReplaceToken(line, "constexpr ", "", false, true);
            // Separate the type from the variable name.
            firstName = IdentifierScanner.ReadQualifiedIdentifier(line, 0);
            if (firstName == "decltype" && CodeTextScanning.NextNonSpaceCharacter(line, firstName.Length) == '(')
            {
                return true;
            }
            // An array type such as int[4] name or int*[4] name needs an identifier after the ].
            if (CodeTextScanning.NextNonSpaceCharacter(line, firstName.Length) == '[' ||
                OrdinalStringExtensions.StartsWithExact(OrdinalStringExtensions.WithoutWhitespace(line.Substring(firstName.Length)), "*["))
            {
                int openBracket = line.IndexOf('[');
                int closeBracket = BracketMatching.ClosingSquareBracketIndex(line, openBracket);
                if (closeBracket > -1)
                {
                    if (!IdentifierScanner.IsIdentifierStartChar(CodeTextScanning.NextNonSpaceCharacter(line,
                        closeBracket + 1)))
                    {
                        return false;
                    }
                    spaceIndex = CodeTextScanning.IndexOfInCode(line, ' ', closeBracket);
                    typeName = firstName;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Separate a pointer or reference token from the type.
                if (firstName.Length + 1 < line.Length)
                {
                    // int* p and int& r get a space after the type, so the space test below finds
                    // the type boundary.
                    if (line[firstName.Length] == '&' ||
                        line[firstName.Length] == '*')
                    {
                        line = line.Insert(firstName.Length, " ");
                    }
                }
                spaceIndex = CodeTextScanning.IndexOfInCode(line, ' ', 0);
                typeName = firstName;
                if (spaceIndex != typeName.Length)
                {
                    return false;
                }
            }
            // Get the name of the variable.
            rest = line.Substring(spaceIndex + 1).Trim();
            if (OrdinalStringExtensions.StartsWithExact(rest, "&&"))
            {
                // An rvalue reference.
                isRvalueReference = true;
                return true;
            }
            if (OrdinalStringExtensions.IndexOfExact(rest, "::*") > -1)
            {
                // A member pointer definition.
                isMemberPointer = true;
                return true;
            }
            // Pointer and reference marks before the name are dropped before it is read.
            rest = rest.TrimStart('*', '&', ' ');
            variableName = IdentifierScanner.ReadSimpleIdentifier(rest, 0);
            if (variableName.Length == 0)
            {
                return false;
            }
            separator = CodeTextScanning.NextNonSpaceCharacter(rest, variableName.Length);
            // Look for the separator that follows a variable name.
            if (separator == '=' ||
                (ConverterLanguages.TargetIsVb && separator == 0) || (!ConverterLanguages.TargetIsVb && separator == ';') ||
                separator == ',' || separator == '(' || separator == '[')
            {
                // The separators accepted after the name are =, a comma, ( and [, plus ; for
                // non-VB targets or the end of text for VB targets.
                return true;
            }
            return false;
        }
        // Determines if the line is a declaration without a statement prefix.
        public static bool IsDeclarationStatement(string line, out bool isConstructorCall)
        {
            // Works like DefinesVariable, but rejects lines that start with goto, throw, await,
            // return or yield (also Return for VB targets and delete for C++ targets), strips ref,
            // ref readonly, readonly ref and const prefixes, and handles a line that starts with a
            // parenthesized group. A missing space before = is inserted, so int x= 1 is matched as
            // type int and name x.
            isConstructorCall = false;
            line = line.Trim();
            if (CodeTextScanning.HasTokenAt(line, 0, "goto", false, true) ||
                CodeTextScanning.HasTokenAt(line, 0, "throw", false, true) || CodeTextScanning.HasTokenAt(line, 0, "await", false, true) ||
                CodeTextScanning.HasTokenAt(line, 0, "return", false, true) ||
                ConverterLanguages.TargetIsVb && CodeTextScanning.HasTokenAt(line, 0, "Return", false, true) ||
                CodeTextScanning.HasTokenAt(line, 0, "yield", false, true) ||
                (ConverterLanguages.TargetIsCpp && CodeTextScanning.HasTokenAt(line, 0, "delete", false, true)))
            {
                return false;
            }
            // Remove 'ref' modifiers.
            if (OrdinalStringExtensions.StartsWithExact(line, "ref readonly "))
            {
                line = line.Substring("ref readonly ".Length);
            }
            else if (OrdinalStringExtensions.StartsWithExact(line, "readonly ref "))
            {
                line = line.Substring("readonly ref ".Length);
            }
            else if (OrdinalStringExtensions.StartsWithExact(line, "ref "))
            {
                line = line.Substring("ref ".Length);
            }
            TemplateArgumentText.RemoveTemplateArgumentLists(ref line);
            // Remove any 'const' modifier.
            if (CodeTextScanning.IndexOfWordInCode(line, "const", 0, true) == 0)
            {
                line = line.Substring("const".Length + 1);
            }
            // For a line starting with a parenthesized group, the name after it (and after an
            // optional bracket group) must end the statement or be followed by =; such a line
            // returns true with isConstructorCall set, while an = directly after the group returns
            // false.
            if (line.StartsWith('('))
            {
                int openIndex = line.IndexOf('(');
                int closeIndex = BracketMatching.ClosingBracketIndex(line, openIndex);
                if (closeIndex > -1 &&
                    closeIndex + 1 < line.Length)
                {
                    char c = CodeTextScanning.NextNonSpaceCharacter(line, closeIndex + 1);
                    if (c == '=')
                    {
                        return false;
                    }
                    int nameStart;
                    if (c == '[')
                    {
                        int openBracket = line.IndexOf('[', closeIndex + 1);
                        int closeBracket = BracketMatching.ClosingSquareBracketIndex(line, openBracket);
                        if (closeBracket == -1)
                        {
                            return false;
                        }
                        nameStart = closeBracket + 1;
                    }
                    else
                    {
                        nameStart = closeIndex + 1;
                    }
                    string name = IdentifierScanner.ReadQualifiedIdentifier(line, nameStart);
                    if (name.Length > 0)
                    {
                        int afterName = OrdinalStringExtensions.IndexOfExact(line, name, nameStart) +
                            name.Length;
                        // Check for a constructor call when the type is not given.
                        if (afterName == line.TrimEnd(';').Length
                            || CodeTextScanning.NextNonSpaceCharacter(line, afterName) == '=')
                        {
                            isConstructorCall = true;
                            return true;
                        }
                    }
                    return false;
                }
            }
            // Get the type name.
            string firstName = IdentifierScanner.ReadQualifiedIdentifier(line, 0);
            string typeName;
            int spaceIndex;
            // Check for an array in the declaration:
            if (CodeTextScanning.NextNonSpaceCharacter(line, firstName.Length) == '[')
            {
                int openBracket = line.IndexOf('[');
                int closeBracket = BracketMatching.ClosingSquareBracketIndex(line, openBracket);
                if (closeBracket > -1)
                {
                    typeName = line.Substring(0, 1 + closeBracket);
                    spaceIndex = CodeTextScanning.IndexOfInCode(line, ' ', closeBracket);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                typeName = firstName;
                spaceIndex = CodeTextScanning.IndexOfInCode(line, ' ', 0);
            }
            // Must be at the space before the variable name.
            if (spaceIndex != typeName.Length)
            {
                return false;
            }
            // Make sure there is a space before the '='.
            int equalsIndex = CodeTextScanning.IndexOfInCode(line, '=', spaceIndex);
            if (equalsIndex > -1 && line[equalsIndex - 1] !=
                ' ')
            {
                line = line.Insert(equalsIndex, " ");
            }
            // Get the name of the variable.
            string variableName = IdentifierScanner.ReadSimpleIdentifier(line, spaceIndex + 1);
            if (CodeTextScanning.IndexOfInCode(line, ' ', spaceIndex + 1) == -1)
            {
                // Type and name alone, or type, name and a comma, form a declaration; with more
                // text, a = or a comma must follow the name.
                if (line.TrimEnd(';') == typeName + " " + variableName)
                {
                    return true;
                }
                if (OrdinalStringExtensions.StartsWithExact(line, typeName + " " + variableName + ","))
                {
                    return true;
                }
                return false;
            }
            if (OrdinalStringExtensions.StartsWithExact(line, typeName + " " + variableName + " ="))
            {
                return true;
            }
            if (OrdinalStringExtensions.StartsWithExact(line, typeName + " " + variableName + ",") ||
                OrdinalStringExtensions.StartsWithExact(line, typeName + " " + variableName + " ,"))
            {
                return true;
            }
            return false;
        }
        /// Determines if the code is entirely enclosed in one pair of parentheses.
        /// 
        /// @param code                    Code to examine
        /// @return                        True if the code is enclosed in parentheses
        public static bool IsEnclosedInParentheses(string code)
        {
            // True only when the ( at 0 is matched by the last character, so (a)+(b) is false
            // because its first pair closes at 2, while ((a)) is true.
            if (code.Length > 1 && code[0] == '(' && BracketMatching.ClosingBracketIndex(code, 0) == code.Length - 1)
            {
                return true;
            }
            return false;
        }
        /// Gets the code within enclosing parentheses.
        /// 
        /// @param code                    Code to examine
        /// @return                        The code without the enclosing parentheses
        public static string RemoveEnclosingParentheses(string code)
        {
            // Removes a single enclosing pair, so ((a)) becomes (a).
            if (IsEnclosedInParentheses(code))
            {
                return code.Substring(1, code.Length - 2);
            }
            return code;
        }
        // Returns false for names, literals, calls and indexed names, and true for other expressions.
        public static bool IsCompoundExpression(string expression)
        {
            // Names, literals and whole parenthesized groups count as simple. Text ending in ) is
            // simple when a name, with or without generic arguments, precedes its bracket chain,
            // as in f(x) or List<int>(3); text ending in ] is simple when a name precedes its
            // chain, as in a[i]. Anything else, such as a + b or f(x) + 1, is compound.
            expression = expression.Trim();
            if (IdentifierScanner.IsQualifiedIdentifier(expression) || NumericLiterals.IsNumericLiteral(expression) || CodeTextScanning.IsCharLiteral(expression) || CodeTextScanning.IsStringLiteralSequence(expression))
            {
                return false;
            }
            // Check for surrounding parentheses.
            if (IsEnclosedInParentheses(expression.Trim()))
            {
                return false;
            }
            if (expression.EndsWith(')'))
            {
                int openIndex = BracketMatching.BracketChainStart(expression, expression.Length - 1);
                // openIndex must be above 0; a chain that starts at the first character has no
                // name before it.
                if (openIndex > 0)
                {
                    string name = expression.Substring(0, openIndex).Trim();
                    if (name.EndsWith('>'))
                    {
                        int genericOpen = BracketMatching.OpeningAngleBracketIndex(name, name.Length - 1);
                        if (genericOpen > -1)
                        {
                            if (IdentifierScanner.IsQualifiedIdentifier(name.Substring(0, genericOpen).TrimEnd()))
                            {
                                return false;
                            }
                        }
                    }
                    else if (IdentifierScanner.IsQualifiedIdentifier(name))
                    {
                        return false;
                    }
                }
            }
            else if (expression.EndsWith(']'))
            {
                int openIndex = BracketMatching.BracketChainStart(expression, expression.Length - 1);
                if (openIndex > 0 && IdentifierScanner.IsQualifiedIdentifier(expression.Substring(0, openIndex).Trim()))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Replaces every [ and ] in the text through string.Replace, including any inside
        /// literals, so a[i] becomes a(i).
        /// </summary>
        public static string BracketsToParentheses(string code)
        {
            // Change square brackets to parentheses.
            if (code.Length > 0)
            {
                return code.Replace('[', '(').Replace(']', ')');
            }
            return code;
        }
        /// <summary>
        /// The reverse character swap: f(x) becomes f[x].
        /// </summary>
        public static string ParenthesesToBrackets(string code)
        {
            // Change parentheses to square brackets.
            if (code.Length > 0)
            {
                return code.Replace('(', '[').Replace(')', ']');
            }
            return code;
        }
        /// <summary>
        /// Removes spaces around member access operators.
        /// For example:
        /// b . Account (pdp);
        /// becomes:
        /// b.Account (pdp);
        /// </summary>
        /// <param name="code">The string to convert</param>
        public static void RemoveSpacesAroundMemberAccess(ref string code)
        {
            // Works in two passes. The first finds each space before a dot and cuts everything
            // between the dot and the last non-space character before it, when that character is
            // an identifier character, ) or ]. The second finds each dot followed by a space and
            // cuts the spaces up to the next identifier-start character, unless another dot comes
            // right before it.
            int index = -1;
            // The > 0 test also stops the loop when a match sits at index 0.
            while ((index = CodeTextScanning.IndexOfInCode(code, " .", index + 1, true)) > 0)
            {
                // Remove any space before ".".
                char c = CodeTextScanning.PreviousNonSpaceCharacter(code, index - 1);
                if (IdentifierScanner.IsIdentifierPartChar(c) || c == ')' || c == ']')
                {
                    // LastIndexOf from just before the space finds the character that
                    // PreviousNonSpaceCharacter returned.
                    int previousIndex = code.LastIndexOf(c, index - 1);
                    code = code.Substring(0, previousIndex + 1) + code.Substring(index + 1);
                }
            }
            int dotIndex = -1;
            while ((dotIndex = CodeTextScanning.IndexOfInCode(code, ". ", dotIndex + 1, true)) > 0)
            {
                // A dot preceded by another dot is left as it is, and there must be text after the
                // dot and its space.
                if (dotIndex + 2 < code.Length && CodeTextScanning.PreviousNonSpaceCharacter(code, dotIndex - 1) != '.')
                {
                    char c = CodeTextScanning.NextNonSpaceCharacter(code, dotIndex + 2);
                    if (IdentifierScanner.IsIdentifierStartChar(c))
                    {
                        int nextIndex = code.IndexOf(c, dotIndex + 2);
                        // Remove any spaces after ".".
                        code = code.Substring(0, dotIndex + 1) + code.Substring(nextIndex);
                    }
                }
            }
        }
        /// <summary>
        /// Prefixes the line with the marker text when it starts with ".." or does not
        /// consist only of periods and spaces.
        /// </summary>
        /// <param name="line">The line to convert</param>
        /// <returns>True if the line was changed</returns>
        public static bool _g1895(ref string line)
        {
            // Leaves empty lines alone; a line gets its indentation, then
            // CommentHandling.CommentedOutPrefix, then its trimmed text, when that text starts
            // with .. or holds anything besides dots and spaces. x = 1 and ... are both changed; a
            // lone . is not.
            if (line.Length > 0)
            {
                if (OrdinalStringExtensions.StartsWithExact(line.AsSpan().TrimStart(), "..") || !CodeTextScanning.ConsistsOnlyOf(line.Trim(), ". "))
                {
                    line = CodeTextScanning.IndentationWithCommentSlashes(line) + CommentHandling.CommentedOutPrefix + line.TrimStart();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Writes an else, from which the following if gets indented under it.
        /// </summary>
        /// <param name="output">Code buffer.</param>
        /// <param name="lines">Lines of code.</param>
        /// <param name="index">Index of the block to move under the else</param>
        /// <param name="indent">The indentation of the block</param>
        public static void NestElseIfInElse(StringBuilder output, List<string> lines, int index, string indent)
        {
            // Writes an else: header into output at the given indentation, indents the lines from
            // index through the end of that if statement by one IndentText (lines beginning with #
            // excepted), and inserts a closing } at indent after them. Braces are added to a
            // single-statement block first so FindIfStatementEnd can find the end; when no end is
            // found, nothing is written.
            FollowingLineSearch.AddBracesToSingleStatementBlock(lines, index);
            // Get the ending curly brace.
            int endIndex = StatementBlocks.FindIfStatementEnd(lines, index);
            if (endIndex == -1)
            {
                return;
            }
            output.Append("\r\n" + indent + "else:");
            for (int i = index; i <= endIndex; i++)
            {
                if (!lines[i].StartsWith('#'))
                {
                    lines[i] = OutputFormatting.IndentText +
                        lines[i];
                }
            }
            // Append the close brace.
            lines.Insert(endIndex + 1, indent + "}");
        }
        /// <summary>
        /// Changes an else if into an if nested in an else block.
        /// </summary>
        /// <param name="lines">Lines of code.</param>
        /// <param name="index">Index of the else if line</param>
        /// <param name="indent">The indentation of the block</param>
        public static void NestElseIfInElse(List<string> lines, int index, string indent)
        {
            // Rewrites the else if at index in place: that line becomes if plus its condition,
            // else and { are inserted before it, the lines from the { through the shifted end gain
            // one IndentText (lines starting with # excepted), and } is appended after them.
            // endIndex is raised once per insert, so it still marks the last line of the block.
            FollowingLineSearch.AddBracesToSingleStatementBlock(lines, index);

            // Get the ending curly brace.
            int endIndex = StatementBlocks.FindIfStatementEnd(lines, index);
            if (endIndex == -1)
            {
                return;
            }
            lines[index] = indent + "if " +
                lines[index].TrimStart().Substring("else if".Length).TrimStart();
            lines.Insert(index, indent + "else");
            endIndex++;
            lines.Insert(index + 1, indent + "{");
            endIndex++;
            for (int i = index + 1; i <= endIndex; i++)
            {
                if (!lines[i].StartsWith('#'))
                {
                    lines[i] = OutputFormatting.IndentText + lines[i];
                }
            }
            // Append the close brace.
            lines.Insert(endIndex + 1, indent + "}");
        }
        /// <summary>
        /// Determines if the assignment operator at the index has a left operand, also through
        /// chained conditional expressions.
        /// </summary>
        /// <param name="code">The line to check</param>
        /// <param name="index">The index after the operator</param>
        /// <param name="leftOperand">The left operand</param>
        /// <returns>True if this is an assignment</returns>
        public static bool TryGetAssignmentTarget(string code, int index,
            out string leftOperand)
        {
            // Finds the target of an assignment whose right side starts at index, looking back
            // through at most one conditional. A direct = gives its left operand; a ? means index
            // starts the true branch; a : means index starts the false branch and the walk goes
            // back through the true branch, the ? and the condition. For x = c ? a : b with index
            // 12, the : leads back to a, then to c, then to the = at 2, and leftOperand is x.
            leftOperand = "";
            if (index == 0)
            {
                return false;
            }
            char c = CodeTextScanning.PreviousNonSpaceCharacter(code, index - 1);
            if (c == '=')
            {
                int equalsIndex = code.LastIndexOf('=', index - 1);
                // An = that ends ==, !=, <= or >= is a comparison, not an assignment.
                if (equalsIndex > 0 && code[equalsIndex - 1] != '=' && code[equalsIndex - 1] != '!' && code[equalsIndex - 1] != '<' && code[equalsIndex - 1] != '>')
                {
                    string operand = GetLeftOperand(code, equalsIndex, PrecedenceGroup.None).Trim();
                    if (operand.Length > 0)
                    {
                        leftOperand = operand;
                        return true;
                    }
                }
            }
            else if (c == '?')
            {
                int questionIndex = code.LastIndexOf('?', index - 1);
                string condition = GetLeftOperand(code, questionIndex, PrecedenceGroup.None);
                if (condition.Length > 0)
                {
                    // LastIndexOfText from just before the ? finds where the condition text
                    // begins.
                    int conditionIndex = OrdinalStringExtensions.LastIndexOfText(code, condition, questionIndex - 1);
                    if (CodeTextScanning.PreviousNonSpaceCharacter(code, conditionIndex - 1) == '=')
                    {
                        int equalsIndex = code.LastIndexOf('=', conditionIndex - 1);
                        if (equalsIndex > 0 && code[equalsIndex - 1] != '=' && code[equalsIndex - 1] != '!' && code[equalsIndex - 1] != '<' && code[equalsIndex - 1] != '>')
                        {
                            string operand = GetLeftOperand(code, equalsIndex, PrecedenceGroup.None).Trim();
                            if (operand.Length > 0)
                            {
                                leftOperand = operand;
                                return true;
                            }
                        }
                    }
                }
            }
            else if (c == ':')
            {
                int colonIndex = code.LastIndexOf(':', index - 1);
                string whenTrue = GetLeftOperand(code, colonIndex, PrecedenceGroup.None);
                if (whenTrue.Length > 0)
                {
                    int whenTrueIndex = OrdinalStringExtensions.LastIndexOfText(code, whenTrue, colonIndex - 1);
                    if (CodeTextScanning.PreviousNonSpaceCharacter(code, whenTrueIndex - 1) == '?')
                    {
                        int questionIndex = code.LastIndexOf('?', whenTrueIndex - 1);
                        string condition = GetLeftOperand(code, questionIndex, PrecedenceGroup.None);
                        if (condition.Length > 0)
                        {
                            int conditionIndex = OrdinalStringExtensions.LastIndexOfText(code, condition, questionIndex - 1);
                            if (CodeTextScanning.PreviousNonSpaceCharacter(code, conditionIndex - 1) == '=')
                            {
                                int equalsIndex = code.LastIndexOf('=', conditionIndex - 1);
                                if (equalsIndex > 0 && code[equalsIndex - 1] != '=' && code[equalsIndex - 1] != '!' && code[equalsIndex - 1] != '<' && code[equalsIndex - 1] != '>')
                                {
                                    string operand = GetLeftOperand(code, equalsIndex, PrecedenceGroup.None).Trim();
                                    if (operand.Length > 0)
                                    {
                                        leftOperand = operand;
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
        /// Determines what type of block a line of code starts
        /// </summary>
        /// <param name="line">The line of code to analyze</param>
        public static BlockStartKind GetBlockType(string line)
        {
            // Classifies by the first token after the indentation: if, else if, elif, while and
            // for come first, then do-while detection, then switch. After that, a line ending in :
            // is OtherBlock, and anything else, including lines ending in ;, is NoBlock.
            ReadOnlySpan<char> trimmed = line.AsSpan().TrimStart();
            if (CodeTextScanning.HasTokenAt(trimmed, 0, "if", false, true))
            {
                return BlockStartKind.IfBlock;
            }
            if (CodeTextScanning.HasTokenAt(trimmed, 0, "else if", false, true))
            {
                return BlockStartKind.ElseIfBlock;
            }
            if (CodeTextScanning.HasTokenAt(trimmed, 0, "elif", false, true))
            {
                return BlockStartKind.ElseIfBlock;
            }
            if (CodeTextScanning.HasTokenAt(trimmed, 0, "while", false, true))
            {
                return BlockStartKind.WhileBlock;
            }
            if (CodeTextScanning.HasTokenAt(trimmed, 0, "for", false, true))
            {
                return BlockStartKind.ForBlock;
            }
            bool isWhile, other;
            // IsDoWhileLine tells a while that closes a do loop from a do start; isWhile selects
            // WhileBlock.
            if (StatementBlocks.IsDoWhileLine(line, out isWhile, out other))
            {
                if (isWhile)
                {
                    return BlockStartKind.WhileBlock;
                }
                else
                {
                    return BlockStartKind.DoWhileBlock;
                }
            }
            if (CodeTextScanning.HasTokenAt(trimmed, 0, CppKeywordNames.SwitchWord, false, true))
            {
                return BlockStartKind.SwitchBlock;
            }
            if (line.EndsWith(';'))
            {
                return BlockStartKind.NoBlock;
            }
            if (!line.EndsWith(':'))
            {
                return BlockStartKind.NoBlock;
            }
            return BlockStartKind.OtherBlock;
        }
        /// <summary>
        /// Writes the start of a block, changing an else if block into an if block nested in an else.
        /// </summary>
        /// <param name="line">The line to analyze.</param>
        /// <param name="blockType">The type of block.</param>
        /// <param name="output">The code buffer.</param>
        /// <param name="text">The text to write.</param>
        /// <param name="lines">The lines of code.</param>
        /// <param name="lineIndex">The index of the line.</param>
        /// <param name="elseAdded">True if an else was written.</param>
        /// <param name="state">The state of the enclosing blocks.</param>
        /// <param name="extraCode">Code to insert at the end of a loop body.</param>
        /// <param name="prefix">Text to write before the block text.</param>
        public static void WriteBlockStart(ref string line, BlockStartKind blockType, StringBuilder output, string text,
            List<string> lines, int lineIndex, out bool elseAdded, FunctionBodyState state, string extraCode = "", string prefix = "")
        {
            // For an else-if block with lines available, nests it into an else (writing else: into
            // output), rewrites line as an if one level deeper, and updates the open-if stack. For
            // while and for blocks with extra code, that code is inserted before the line the
            // block-end search returns. Finally text goes out on a new line at the line's
            // indentation after prefix, one IndentText deeper for else-if and do-while blocks.
            elseAdded = false;
            // Set the indentation.
            string indent = CodeTextScanning.IndentationWithCommentSlashes(line);
            if (blockType == BlockStartKind.ElseIfBlock && lines != null)
            {
                NestElseIfInElse(output, lines, lineIndex, indent);
                if (OrdinalStringExtensions.StartsWithExact(line.AsSpan().TrimStart(), "else if"))
                {
                    line = indent + OutputFormatting.IndentText + "if " + line.TrimStart().Substring("else if".Length).TrimStart();
                }
                else if (OrdinalStringExtensions.StartsWithExact(line.AsSpan().TrimStart(), "elif"))
                {
                    line = indent + OutputFormatting.IndentText + "if " + line.TrimStart().Substring("elif".Length).TrimStart();
                }
                elseAdded = true;
                // The else if is now an if block inside the else.
                if (state.OpenIfBlocks.Peek().ChainPart == IfChainPart.ElseIfBlock)
                {
                    // When the top open-if entry is in its ElseIfBlock part, it becomes an else
                    // with one extra level, and a new IfBlock entry is pushed for the nested if.
                    state.OpenIfBlocks.Peek().MarkAsElse();
                    state.OpenIfBlocks.Peek().AddExtraLevel();
                    state.OpenIfBlocks.Push(new OpenIfBlock(IfChainPart.IfBlock));
                }
            }
            else if (blockType == BlockStartKind.WhileBlock && extraCode.Length > 0 && lines != null)
            {
                // Insert the extra code at the end of the loop body.
                FollowingLineSearch.AddBracesToSingleStatementBlock(lines, lineIndex);
                int endIndex = StatementBlocks.FindWhileBlockEnd(lines, lineIndex, out bool found);
                if (endIndex > -1)
                {
                    // Inserting at endIndex places the code before the line FindWhileBlockEnd
                    // returns, one level inside the body.
                    lines.Insert(endIndex, indent + OutputFormatting.IndentText + extraCode);
                }
            }
            else if (blockType == BlockStartKind.ForBlock && extraCode.Length > 0 && lines != null)
            {
                // Insert the extra code at the end of the loop body.
                FollowingLineSearch.AddBracesToSingleStatementBlock(lines, lineIndex);
                int endIndex = StatementBlocks.FindForBlockEnd(lines, lineIndex);
                if (endIndex > -1)
                {
                    lines.Insert(endIndex, indent + OutputFormatting.IndentText + extraCode);
                }
            }
            output.Append("\r\n" + indent + prefix + (blockType == BlockStartKind.ElseIfBlock ||
                    blockType == BlockStartKind.DoWhileBlock ? OutputFormatting.IndentText : "") + text);
        }
        /// <summary>
        /// Inserts code after the block that the line starts.
        /// </summary>
        /// <param name="line">The line to analyze.</param>
        /// <param name="blockType">The type of block.</param>
        /// <param name="lines">The lines of code.</param>
        /// <param name="lineIndex">The index of the line.</param>
        /// <param name="extraCode">The code to insert</param>
        /// <param name="returnHandled">Set to true when a return statement was split.</param>
        /// <param name="addElse">True if the code should also be added to an else block.</param>
        public static void InsertCodeAfterBlock(ref string line, BlockStartKind blockType, List<string> lines, int lineIndex, string extraCode, ref bool returnHandled,
            bool addElse = true)
        {
            // Places extraCode after the line that starts a block. For a return line, the returned
            // value is first stored in OutputFormatting.SwitchValueVariable with the target's
            // declaration syntax, then extraCode follows, and a return of that variable comes
            // last. For if and else-if blocks, the code also goes into the else branch, and a new
            // else block is added when none exists and addElse is true.
            string trimmed = line.TrimStart();
            bool isReturn = false;
            switch (blockType)
            {
                case BlockStartKind.ReturnBlock:
                    {
                        isReturn = CodeTextScanning.HasTokenAt(trimmed, 0, CppReservedWords.ReturnReservedWord, false, true);
                        break;
                    }
            }
            // Set the indentation.
            string indent = CodeTextScanning.IndentationWithCommentSlashes(line);
            // Block bodies get one more IndentText than the starting line; other kinds use the
            // line's own indentation.
            extraCode = indent + (blockType == BlockStartKind.IfBlock || blockType == BlockStartKind.ElseIfBlock || blockType == BlockStartKind.WhileBlock || blockType == BlockStartKind.ForBlock ? OutputFormatting.IndentText : "") + extraCode;
            int insertIndex = lineIndex + 1;
            int nextIndex = FindNextCodeLine(lines, insertIndex, true);
            // When the block's next code line starts with {, the code goes after that brace,
            // inside the body.
            if (nextIndex > -1 && CodeTextScanning.HasTokenAt(lines[nextIndex], 0, '{', true))
            {
                insertIndex = nextIndex + 1;
            }
            lines.Insert(insertIndex, extraCode);
            // Only a ReturnBlock whose line starts with the return keyword takes this path.
            if (isReturn)
            {
                // Store the returned value in a variable and return it after the inserted code.
                string variableName = OutputFormatting.SwitchValueVariable;
                if (ConverterLanguages.TargetIsCSharp)
                {
                    line = CodeTextScanning.IndentationWithCommentSlashes(line) + "var " + variableName + " = " + trimmed.Substring("return".Length).TrimStart();
                }
                else if (ConverterLanguages.TargetIsJava)
                {
                    line = CodeTextScanning.IndentationWithCommentSlashes(line) + "var " + variableName + " = " + trimmed.Substring("return".Length).TrimStart();
                }
                else if (ConverterLanguages.TargetIsCpp)
                {
                    line = CodeTextScanning.IndentationWithCommentSlashes(line) + "auto " + variableName + " = " + trimmed.Substring("return".Length).TrimStart();
                }
                else if (ConverterLanguages.TargetIsVb)
                {
                    line = CodeTextScanning.IndentationWithCommentSlashes(line) + "Dim " + variableName + " = " + trimmed.Substring("Return".Length).TrimStart();
                }
                else if (ConverterLanguages.TargetIsPython)
                {
                    line = CodeTextScanning.IndentationWithCommentSlashes(line) + variableName + " = " + trimmed.Substring("return".Length).TrimStart();
                }
                // The return line ends with ; and sits right after the inserted extraCode.
                string returnLine = indent + CppReservedWords.ReturnReservedWord + " " + variableName + ";";
                insertIndex++;
                lines.Insert(insertIndex, returnLine);
                returnHandled = true;
                return;
            }
            // For loops, a second copy of extraCode, indented one more level with IndentLines, is
            // also inserted at endIndex + 1.
            if (blockType == BlockStartKind.WhileBlock)
            {
                // Insert the code at the end of the loop body.
                FollowingLineSearch.AddBracesToSingleStatementBlock(lines, lineIndex);
                int endIndex = StatementBlocks.FindWhileBlockEnd(lines, lineIndex, out bool found);
                if (endIndex > -1)
                {
                    extraCode = CodeTextScanning.IndentLines(extraCode, OutputFormatting.IndentText.Length);
                    lines.Insert(endIndex + 1, extraCode);
                    return;
                }
            }
            else if (blockType == BlockStartKind.ForBlock)
            {
                // Insert the code at the end of the loop body.
                FollowingLineSearch.AddBracesToSingleStatementBlock(lines, lineIndex);
                int endIndex = StatementBlocks.FindForBlockEnd(lines, lineIndex);
                if (endIndex > -1)
                {
                    extraCode = CodeTextScanning.IndentLines(extraCode, OutputFormatting.IndentText.Length);
                    lines.Insert(endIndex + 1, extraCode);
                    return;
                }
            }
            else if (blockType == BlockStartKind.IfBlock || blockType == BlockStartKind.ElseIfBlock)
            {
                FollowingLineSearch.AddBracesToSingleStatementBlock(lines, lineIndex);
                int endIndex = StatementBlocks.FindIfStatementEnd(lines, lineIndex);
                if (endIndex > -1)
                {
                    bool inserted = false;
                    // Search for an "else" to which the code is added.
                    for (int i = lineIndex + 1; i < endIndex; i++)
                    {
                        // Nested if statements inside the range are jumped over whole, so only an
                        // else or else if of this statement is used.
                        string current = lines[i].Trim();
                        CommentHandling.ExtractEndOfLineComment(ref current, out _);
                        if (StatementBlocks.IsIfLine(current))
                        {
                            int blockEnd = StatementBlocks.FindIfStatementEnd(lines, i);
                            if (blockEnd <= -1)
                            {
                                break;
                            }
                            i = blockEnd;
                            continue;
                        }
                        else if (addElse && StatementBlocks.IsElseIfLine(current))
                        {
                            // Change the else if into an if inside an else, and add the code there.
                            NestElseIfInElse(lines, i, CodeTextScanning.IndentationWithCommentSlashes(lines[i]));
                            // After nesting, i holds else and i + 1 holds {, so inserting at i + 2
                            // puts the code at the top of the new else body.
                            lines.Insert(i + 2, extraCode);
                            inserted = true;
                            break;
                        }
                        else if (addElse && current == "else")
                        {
                            FollowingLineSearch.AddBracesToSingleStatementBlock(lines, i);
                            int openIndex = FindNextCodeLine(lines, i + 1, true);
                            if (openIndex > -1)
                            {
                                // Check that the else block has an open curly brace.
                                if (CodeTextScanning.HasTokenAt(lines[openIndex], 0, '{', true))
                                {
                                    // The code is added only when the else body starts with {;
                                    // inserted is set either way, so no second else is created.
                                    lines.Insert(openIndex + 1, extraCode);
                                }
                                inserted = true;
                                break;
                            }
                        }
                    }
                    // Without an else branch, one is built after the if statement holding only
                    // extraCode.
                    if (addElse && !inserted)
                    {
                        // Add an else block with the code after the if block.
                        lines.Insert(endIndex + 1, indent + "else");

                        lines.Insert(endIndex + 2, indent + "{");
                        lines.Insert(endIndex + 3, extraCode);
                        lines.Insert(endIndex + 4, indent + "}");
                    }
                }
            }
        }
        /// <summary>
        /// Concatenate a stack of tokens into one string and insert period between them.
        /// </summary>
        /// <param name="symbols">The token stack to analyze</param>
        /// <returns>A string of strings joined by a period character </returns>
        public static string JoinWithPeriods(Stack<string> symbols)
        {
            // Stack.CopyTo writes the items in pop order, top first, so reading the array from its
            // end joins them in push order: pushing a, b and c gives a.b.c. Empty items are
            // skipped, and a null or empty stack gives an empty string.
            if (symbols != null && symbols.Count > 0)
            {
                string[] symbolArray = new string[symbols.Count];
                symbols.CopyTo(symbolArray, 0);
                string result = "";
                for (int i = symbolArray.Length - 1; i > -1; i--)
                {
                    // Empty symbols are skipped.
                    if (result.Length == 0)
                    {
                        result = symbolArray[i];
                    }
                    else
                    {
                        if (symbolArray[i].Length > 0)
                        {
                            result += "." + symbolArray[i];
                        }
                    }
                }
                return result;
            }
            return "";
        }
        /// Gets the prefix up until the last member access operator that is not inside
        /// parentheses or brackets.
        /// 
        /// @param code				                Code to handle
        /// @return 	Prefix
        public static string GetPrefixBeforeLastMemberAccess(string code)
        {
            // Walks back over the dots from the end, passing any inside ( ) or [ ], and returns
            // the text before the last dot outside them, trimmed at its start. For a.b(c.d).e the
            // result is a.b(c.d); text with no dot, or whose dot is at index 0, gives an empty
            // string.
            int dotIndex = code.Length;

            while (true)
            {
                dotIndex = code.LastIndexOf('.', dotIndex - 1);
                if (dotIndex == -1)
                {
                    return "";
                }
                if (code.IndexOf('(') > -1)
                {
                    if (BracketMatching.IsInsideBracket(code, dotIndex, BracketShape.Round))
                    {
                        continue;
                    }
                }
                if (code.IndexOf('[') > -1)
                {
                    if (BracketMatching.IsInsideBracket(code, dotIndex, BracketShape.Square))
                    {
                        continue;
                    }
                }
                break;
            }

            if (dotIndex > 0)
            {
                return code.Substring(0, dotIndex).TrimStart();
            }
            return "";
        }
        /// <summary>
        /// Removes or replaces separator characters inside numeric literals.
        /// </summary>
        /// <param name="code">The source string.</param>
        /// <param name="separator">The separator character to look for.</param>
        /// <param name="replacement">The character to replace the separator with, or 0 to delete it.</param>
        public static void ReplaceDigitSeparators(ref string code, char separator, char replacement)
        {
            // Removes or replaces each separator found by IndexOfInCode only when it sits inside a
            // numeric literal: the characters before it must be digits or the letters of a 0x or
            // 0b literal, and a digit must follow it. With separator ' and replacement 0, 12'345
            // becomes 12345; with replacement _, it becomes 12_345. A separator at index 0 or 1 is
            // left alone.
            int index = -1;
            while ((index = CodeTextScanning.IndexOfInCode(code, separator, index + 1)) > -1)
            {
                if (index > 1)
                {
                    // A separator that is the last character ends the whole scan.
                    if (index == code.Length - 1)
                    {
                        return;
                    }

                    bool isNumber = true;
                    // Determines if letters other than hex digits exist in the current token.
                    bool hasLetters = false;
                    // Used to handle the x of a hexadecimal literal.
                    bool isHex = false;
                    // The backward scan stops at index 1, so the first character of the code is
                    // never examined.
                    for (int i = index - 1; i > 0; i--)
                    {
                        char c = code[i];
                        if (c != replacement)
                        {
                            // Handle escape sequences.
                            if (separator == '\'' && c == '\\')
                            {
                                isNumber = false;
                                break;
                            }
                            if (!char.IsDigit(c))
                            {
                                // Process the character just before the separator.
                                if (i == index - 1 && !char.IsDigit(c) && c != replacement &&
                                    NumericLiterals.HexLetters.IndexOf(c) == -1)
                                {
                                    // A non-digit, non-hex character right before the separator
                                    // rules out a number, unless it is the x of a 0x prefix.
                                    if (c != 'x' && c != 'X' || (i <= 0 || code[i - 1] != '0'))
                                    {
                                        isNumber = false;
                                        break;
                                    }
                                }
                                // A character that is not a letter, such as a space or an
                                // operator, ends the backward scan at the start of the token.
                                if (!IdentifierScanner.IsLetterChar(c))
                                {
                                    break;
                                }
                                char before;
                                if (NumericLiterals.HexLetters.IndexOf(c) == -1)
                                {
                                    if (c == 'X' || c == 'x')
                                    {
                                        // A "0x" prefix starts a hexadecimal literal.
                                        if (i > 0 && code[i - 1] == '0')
                                        {
                                            if (i - 1 == 0)
                                            {
                                                isHex = true;
                                            }
                                            else
                                            {
                                                before = code[i - 2];
                                                if (!IdentifierScanner.IsLetterChar(before) && before != '_' &&
                                                    !char.IsDigit(before))
                                                {
                                                    isHex = true;
                                                }
                                            }
                                        }
                                    }
                                    if (isHex)
                                    {
                                        break;
                                    }
                                    isNumber = false;
                                    break;
                                }
                                else
                                {
                                    bool isBinary = false;
                                    if (c == 'B' || c == 'b')
                                    {
                                        // A "0b" prefix starts a binary literal.
                                        if (i > 0 && code[i - 1] == '0')
                                        {
                                            if (i - 1 == 0)
                                            {
                                                isBinary = true;
                                            }
                                            else
                                            {
                                                before = code[i - 2];
                                                if (!IdentifierScanner.IsLetterChar(before) && before != '_' &&
                                                    !char.IsDigit(before))
                                                {
                                                    isBinary = true;
                                                }
                                            }
                                        }
                                    }
                                    if (isBinary)
                                    {
                                        break;
                                    }

                                    hasLetters = true;
                                }
                            }
                        }
                    }

                    // Letters without a 0x prefix mean the token is not a number.
                    if (hasLetters && !isHex)
                    {
                        isNumber = false;
                    }

                    // The forward check runs only for numbers. A literal suffix ends it (l, L, u
                    // or U; f or F and, for C++ sources, d or D when not hex; m or M for C++ to C#
                    // when not hex); other letters cancel the replacement unless they are hex
                    // digits of a 0x literal, and a non-digit right after the separator cancels it
                    // too.
                    bool replace = isNumber;
                    if (isNumber)
                    {
                        // Check the characters after the separator.
                        for (int i = index + 1; i < code.Length; i++)
                        {
                            char c = code[i];
                            if (c != separator)
                            {
                                if (IdentifierScanner.IsLetterChar(c))
                                {
                                    // Allow literal suffixes.
                                    if (!isHex && (c == 'f' || c == 'F' || (ConverterLanguages.SourceIsCpp && (c == 'd' || c == 'D'))) ||
                                        (c == 'l' || c == 'L' || c == 'u' || c == 'U') ||
                                        (ConverterLanguages.IsCppToCSharp && !isHex && (c == 'm' || c == 'M')))
                                    {
                                        break;
                                    }
                                    if (isHex)
                                    {
                                        if (NumericLiterals.HexLetters.IndexOf(c) > -1)
                                        {
                                            continue;
                                        }
                                    }
                                    replace = false;
                                    break;
                                }
                                else if (!char.IsDigit(c))
                                {
                                    if (i != index + 1)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        replace = false;
                                        break;
                                    }
                                }
                            }
                        }

                        if (replace)
                        {
                            // Either replace the separator or delete it.
                            if (replacement == 0)
                            {
                                // index steps back after a deletion so that the next search, from
                                // index + 1, starts at the character that moved into its place.
                                code = code.Remove(index, 1);
                                index--;
                            }
                            else
                            {
                                code = OrdinalStringExtensions.ReplaceCharactersAt(code, index, 1, replacement.ToString());
                            }
                        }
                    }

                    // When nothing was replaced, index advances over the rest of the token
                    // (letters, digits, . and _), so its other separators are not looked at again.
                    if (!isNumber || !replace)
                    {
                        do
                        {
                            index++;
                        }
                        while (index != code.Length &&
                            (IdentifierScanner.IsLetterChar(code[index]) || char.IsDigit(code[index]) || code[index] == '.' ||
                            code[index] == '_'));
                    }
                }
            }
        }
        /// <summary>
        /// True for the first characters of arithmetic, comparison, logical, bitwise and assignment
        /// operators; ?, :, . and brackets are not counted.
        /// </summary>
        public static bool IsOperatorStartChar(char c)
        {
            // Determines if the character is the first character of an operator.
            switch (c)
            {
                case '!':
                case '%':
                case '&':
                case '*':
                case '+':
                case '-':
                case '/':
                case '<':
                case '=':
                case '>':
                case '^':
                case '|':
                case '~':
                    {
                        return true;
                    }
            }
            return false;
        }
    }
}
