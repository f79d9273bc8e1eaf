/*
 * Text and line-list helpers for statement rewriting. StatementHelper detects a ternary '?',
 * extracts the operand before a position and finds the catch that follows a block.
 * FunctionTryBlockHelper reuses its brace counting to move braces in the line list, turning a
 * function-try-block into a try inside the body. ReplacementStatement adjusts one initializer-list
 * element to its element type, using ExpressionCorrector for bool literals.
 */
using System.Collections.Generic;

namespace CPlusPlusToCSharpConvert
{
    internal static class StatementHelper
    {
        // a '?' outside literals that has its ':' later in the statement
        public static bool IsTernaryQuestion(string text, int index)
        {
            // The '?' must be the first code match found at index itself. A '?' whose next
            // non-blank character is ':' is not treated as a ternary.
            if (CodeAnalysisHelper.NextIndexOfCode(text, "?", index, true) != index || CrossPlatform.NextNonWhitespaceChar(text, index + 1) == ':')
                return false;
            // Each later code ':' is checked, and both colons of '::' are passed over. In 'a ?
            // b::c : d' the scope colons are skipped and the lone ':' returns true; if no lone
            // colon exists the result is false.
            for (int colon = index; (colon = CodeAnalysisHelper.NextIndexOfCode(text, ":", colon + 1, true)) > -1; colon++)
                if (text[colon - 1] != ':' && (colon + 1 >= text.Length || text[colon + 1] != ':'))
                    return true;
            return false;
        }

        // the operand before index down to an operator binding less tightly than stopAt (LogicalOr: '||' is included)
        public static string GetStatementPrecedingIndex(string text, int index, OperatorKind stopAt)
        {
            // The walk goes left from index-1. A ')' or ']' jumps to its opening bracket, so a
            // whole call or subscript stays inside the operand.
            int i = index - 1;
            for (; i >= 0; i--)
            {
                char c = text[i];
                if (c == ')' || c == ']')
                {
                    i = text.MatchingOpenParen(i);
                    // An unmatched closing bracket gives up and returns everything before index.
                    if (i < 0)
                        return text.Substring(0, index);
                }
                else if (c == '(' || c == '[' || c == ',' || c == ';' || c == '?' || c == '{' || (c == ':' && (i == 0 || text[i - 1] != ':') && (i + 1 >= text.Length || text[i + 1] != ':')))
                    break;
                else if (c == '=' && (i == 0 || "=!<>".IndexOf(text[i - 1]) < 0) && (i + 1 >= text.Length || text[i + 1] != '='))
                    break;
                else if (stopAt != OperatorKind.LogicalOr && c == '|' && i > 0 && text[i - 1] == '|')
                    break;
                else if (CodeAnalysisHelper.MatchesBefore(text, i, "return", false, true))
                {
                    // Moving i forward before the break shifts the operand's start one character
                    // further right than the other stop characters do.
                    i++;
                    break;
                }
            }
            // The operand is the untrimmed text strictly between the stop and index; with no stop,
            // i is -1 and the operand starts at 0. For example, 'x = a + b' with index at its end
            // stops at '=' and returns ' a + b'.
            return text.Substring(i + 1, index - i - 1);
        }

        // the 'catch' following the end of the block that begins at or after start
        public static int GetIndexOfCatchStartingAfterFinishedCatch(List<string> lines, int start, bool skipBlankLines)
        {
            int end = FunctionTryBlockHelper.EndOfBlock(lines, start);
            if (end < 0)
                return -1;
            if (lines[end].Trim().TrimStart('}').TrimStart().StartsWith(CppKeywords.Catch))
                return end;
            for (int i = end + 1; i < lines.Count; i++)
            {
                if (skipBlankLines && lines[i].Trim().Length == 0)
                    continue;
                // Only the first line after the block is tested, after skipping blank lines when
                // skipBlankLines is set. Anything else there means no catch.
                return CodeAnalysisHelper.MatchesAt(lines[i], 0, CppKeywords.Catch, true, true) ? i : -1;
            }
            return -1;
        }
    }

    // 'int f() try { ... } catch (...) { ... }' becomes 'int f() { try { ... } catch (...) { ... } }'
    internal static class FunctionTryBlockHelper
    {
        // the line where the braces opened from start close again
        internal static int EndOfBlock(List<string> lines, int start)
        {
            int depth = 0;
            bool opened = false;
            for (int i = start; i < lines.Count; i++)
            {
                // Leading '}' characters on the start line are dropped, so a line like '} catch
                // (...) {' opens a new block instead of closing the previous one. The block ends
                // at the '}' that brings depth back to 0 after at least one '{'.
                foreach (char c in i == start ? lines[i].TrimStart().TrimStart('}') : lines[i])
                {
                    if (c == '{')
                    {
                        depth++;
                        opened = true;
                    }
                    else if (c == '}' && --depth == 0 && opened)
                        return i;
                }
            }
            return -1;
        }

        public static int FindCatchForFunctionTryBlock(List<string> lines, int tryLineIndex) => StatementHelper.GetIndexOfCatchStartingAfterFinishedCatch(lines, tryLineIndex, true);

        public static void ReplaceTryForFunctionTryBlock(ref string text, List<string> lines, int tryLineIndex)
        {
            int tryIndex = CrossPlatform.IndexOfWord(text, CppKeywords.Try, 0, true);
            // The '{ ' goes before the first 'try' found, turning 'int f() try {' into 'int f() {
            // try {'.
            text = text.Substring(0, tryIndex) + "{ " + text.Substring(tryIndex);
            int catchIndex = FindCatchForFunctionTryBlock(lines, tryLineIndex);
            // The brace that closes the added '{' goes on its own line after the first handler's
            // block, indented like the try line. If no handler is found, nothing is inserted.
            int end = catchIndex > -1 ? EndOfBlock(lines, catchIndex) : -1;
            if (end > -1)
                lines.Insert(end + 1, CrossPlatform.LeadingWhitespace(lines[tryLineIndex]) + "}");
        }

        // a further handler: the function's closing brace moves below it
        public static void ReplaceCatchForFunctionTryBlock(List<string> lines, int catchIndex)
        {
            // This acts only when the line above the handler is just '}'. Once that line is
            // removed, the handler sits at catchIndex-1, which is why the block search starts
            // there.
            if (catchIndex < 1 || lines[catchIndex - 1].Trim() != "}")
                return;
            string closing = lines[catchIndex - 1];
            lines.RemoveAt(catchIndex - 1);
            int end = EndOfBlock(lines, catchIndex - 1);
            if (end > -1)
                lines.Insert(end + 1, closing);
        }
    }

    internal static class ExpressionCorrector
    {
        // integer literals used as conditions become bool literals
        public static bool CorrectPrimitiveCaseInExpression(ref string expression, bool isInitializer)
        {
            // Only an expression that is exactly 0 or 1 after trimming changes. For example, ' 1 '
            // becomes 'true', while '01' or 'x' are kept and false is returned.
            string corrected = expression.Trim() switch { "0" => "false", "1" => "true", _ => expression };
            bool changed = corrected != expression;
            expression = corrected;
            return changed;
        }
    }

    // The element of an initializer list written for the declared element type.
    internal sealed class ReplacementStatement
    {
        private readonly string elementType, prefix, suffix;
        private readonly bool ternaryCleanedUp;

        public ReplacementStatement(string elementType, string prefix, string suffix, bool ternaryCleanedUp)
        {
            this.elementType = elementType;
            this.prefix = prefix;
            this.suffix = suffix;
            this.ternaryCleanedUp = ternaryCleanedUp;
        }

        public void Apply(ref string element, bool isNested)
        {
            string value = element.Trim();
            // Whole numbers gain '.0' for float and double, so '3' becomes '3.0', while '3.5'
            // fails long.TryParse and is left alone.
            if ((elementType == "float" || elementType == "double") && long.TryParse(value, out _))
                value += ".0";
            else if (elementType == "bool")
                ExpressionCorrector.CorrectPrimitiveCaseInExpression(ref value, true);
            // A top-level element that contains a code '?' is parenthesized unless ternaries were
            // already cleaned up. With an empty prefix and suffix, 'a ? 1 : 2' becomes '(a ? 1 :
            // 2)'.
            if (!ternaryCleanedUp && CodeAnalysisHelper.NextIndexOfCode(value, "?", 0, true) > -1 && !isNested)
                value = "(" + value + ")";
            element = prefix + value + suffix;
        }
    }
}
