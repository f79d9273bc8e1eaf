/*
 * Rewrites single lines or whole line lists of C++ source text in place: it decides whether a
 * parenthesized type reads as a cast, expands Windows pointer typedef names, substitutes the
 * entries of StringifyDefines, rewrites STDMETHOD and TRY/CATCH/THROW macros, strips literal
 * prefixes and _T/TEXT wrappers, removes marked wrapped portions, appends "()" after a keyword,
 * and unwraps quoted standalone calls. The text helpers take their string by ref and replace it
 * with the rewritten copy, while the line-list helpers remove entries from the caller's list.
 * Several loops restart their search just past the last match, so each replacement must not
 * recreate its own search target at the same position. Those loops stop early, leaving partly
 * converted text, once AppCore.AbortingProject is set. Shared static state such as
 * CondCompDirectives, StringifyDefines, the Options flags and the WrappedPortion markers is read
 * but not changed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class Translator
{
    /// <summary>
    /// Judges from the shape of originalType whether it reads as a cast type: true means treat it
    /// as a cast, false means not a cast, and bSkip set with false means the caller should leave
    /// the text as it is. Any case that none of the tests below rejects ends at the final return
    /// true.
    /// </summary>
    private static bool IfNotNullAdjustTypeCast(string fullTypeName, string originalType, List<string> lines, int index, out bool bSkip)
    {
		bSkip = false;

		// originalType must not be empty, or this indexing throws; a type ending in '=' is an
		// assignment, not a cast.
		char chLast = originalType[originalType.Length - 1];
		if (chLast == '=')
			return false;

		// Text starting with RefClassKeyword is only accepted when a '[' follows the keyword
		// directly.
		if (CppToCs.StartsWith(originalType, 0, ExceptionConverters.RefClassKeyword, true, true))
		{
			int nSpacePos = CppToCs.IndexOfEx(originalType, ExceptionConverters.RefClassKeyword);
			char chSpacePlusOne = CppToCs.GetCharAt(originalType, nSpacePos + ExceptionConverters.RefClassKeyword.Length);
			if (chSpacePlusOne != '[')
				return false;
		}

		if (chLast == '>' && originalType.IndexOf('=') > -1) // means not a typecast
			return false;

		if (chLast == ']')
		{
			// With nBrace at 0 or below, neither test runs and control falls through to the final
			// return true.
			int nBrace = CppToCs.ReverseIndexOfEx(originalType, originalType.Length - 1);
			if (nBrace > 0)
			{
				// A ')' before the bracket position, or a parenthesis in fullTypeName whose match
				// lands back on nBrace, marks the bracketed text as part of a cast.
				if (CppToCs.GetPrecedingCharAt(originalType, nBrace - 1) == ')')
					return true;
				if (ParenMatch.FindMatchingParenth(fullTypeName, nBrace, lines, index, out bool _) == nBrace)
					return true;
				return false;
			}
		}
		else if (CppToCs.IsLetter(chLast) || Char.IsDigit(chLast) || chLast == '_')
		{
			// Ends in an identifier character: the first '(' in the text decides which test
			// applies.
			int nOpenBrace = originalType.IndexOf('(', 0);

			// Balanced parentheses not followed by ':' count as a cast; an unmatched '(' skips
			// both this test and the word test below and ends at the final return true.
			if (nOpenBrace > -1)
			{
				int nCloseBrace = originalType.MatchingCloseParen(nOpenBrace);
				if (nCloseBrace > -1)
				{
					if (CppToCs.GetCharAt(originalType, nCloseBrace + 1) == ':') // such as (short(short))i;
					{
						bSkip = true; // because this is out of our scope.  a target project side should handle it by reformatting.
						return false;
					}

					return true;
				}
			}

			if (nOpenBrace == -1)
			{
				string lastWord = CppToCs.GetLastWord(originalType, -1);
				if (lastWord.Length > 0)
				{
					// A single word is a cast type: for " int ", the last word "int" and the
					// trimmed text both have length 3.
					if (lastWord.Length == originalType.AsSpan().Trim().Length)
						return true;
					if (lastWord == "asm" || lastWord == "const" || lastWord == "volatile" || lastWord == "override" || lastWord == "final" || lastWord == "sealed")
						return true;
					else if (lastWord == CppToCs.CppObscuredBoolName)
						return true;
					else if (CppToCs.IndexOfWholeWord(originalType, "class", 0, true) > -1 || CppToCs.IndexOfWholeWord(originalType, "struct", 0, true) > -1 ||
						CppToCs.IndexOfWholeWord(originalType, "enum", 0, true) > -1 || CppToCs.IndexOfWholeWord(originalType, "union", 0, true) > -1 ||
						CppToCs.IndexOfWholeWord(originalType, "namespace", 0, true) > -1) // this may be typecast from conditional expr to bool
						return true;
					// Several words ending in an ordinary identifier, without a type keyword, are
					// left untouched through bSkip.
					bSkip = true;
					return false;
				}
			}
		}

		// Reached for other last characters, such as ')' or a '>' in text with no '='.
		return true;
	}

	/// <summary>
	/// Every directive in CondCompDirectives removes its own chunk from the same list, one after
	/// another in collection order.
	/// </summary>
	internal static void RemoveDuplicatedLinesKeptOnlyForDebug(List<string> lines)
    {
		foreach (ConditionalCompilationDirective cd in CondCompDirectives)
		{
			cd.RemoveConditionalChunkLines(lines);
		}
	}

	/// <summary>
	/// Finds the first line from nStart that holds stringToFind as a whole word and forms a
	/// complete call; index is -1 when none does. IfHasEndIf is true only for a match outside a
	/// template, which must also end with ';'.
	/// </summary>
	private static bool FindDebugOrReleaseLines(List<string> lines, string stringToFind, int nStart, out int index, out bool IfHasEndIf)
    {
		IfHasEndIf = false;
		for (int i = nStart; i < lines.Count; i++)
		{
			string candidate = lines[i].Trim(); // ProcessingLines should be trimmed already, so I want to avoid waste of speeds.
			// Lines shorter than two characters and lines starting with the comment marker are
			// never candidates.
			if (candidate.Length < 2 || candidate.StartsWith(Comment.SpaceMarker))
				continue;
			if (candidate.IndexOfWholeWord(stringToFind, 0, true) > -1)
			{
				// Inside a template method or class, a complete parameter list is enough; no ';'
				// is required and IfHasEndIf stays false.
				if (TemplateMethodXml.IsInsideTemplateMethodOrClass(candidate, lines, i))
				{
					if (FunctionCall.FuncCallHasAllParameters(candidate, "", true, out bool _))
					{
						index = i;
						return true;
					}
				}
				else
				{
					string ignore;
					// The trailing comment is dropped first so that the ';' test sees the end of
					// the statement itself.
					Comment.RemoveLastComment(ref candidate, out ignore);
					if (candidate.EndsWith(';') && FunctionCall.FuncCallHasAllParameters(candidate, "", false, out bool _))
					{
						index = i;
						IfHasEndIf = true;
						return true;
					}
				}
			}
		}
		index = -1;
		return false;
	}

	/// <summary>
	/// Like FindDebugOrReleaseLines, but matches by IndexOfEx plus IsValidPartRemaining instead of
	/// whole words, and only lines inside a template method or class can match.
	/// </summary>
	private static bool FindTheseTemplateLines(List<string> lines, string stringToFind, int nStart, out int index)
	{
		for (int i = nStart; i < lines.Count; i++)
		{
			string candidate = lines[i].Trim(); // ProcessingLines should be trimmed already, so I want to avoid waste of speeds.
			if (candidate.Length < 2 || candidate.StartsWith(Comment.SpaceMarker)) // skip blank, comment lines 
				continue;
			int nStringToFindPos = candidate.IndexOfEx(stringToFind, 0, true);
			if (nStringToFindPos > -1 && CppToCs.IsValidPartRemaining(candidate, nStringToFindPos) && TemplateMethodXml.IsInsideTemplateMethodOrClass(candidate, lines, i))
			{
				if (FunctionCall.FuncCallHasAllParameters(candidate, "", true, out bool _))
				{
					index = i;
					return true;
				}
			}
		}
		index = -1;
		return false;
	}

	/// <summary>
	/// Inserts a space before startingPoint when it sits between an identifier character and a
	/// letter or digit: with '*', "ab*c" becomes "ab *c".
	/// </summary>
	private static void ConvertReinterpretCast(ref string text, char startingPoint)
	{
		int cPosition = -1;
		// After an insert, the next search finds the same character one place further on, but the
		// space now in front of it stops a second insert.
		while ((cPosition = text.IndexOfEx(startingPoint, cPosition + 1)) > -1)
		{
			if (AppCore.AbortingProject)
				return;
			// Only positions with at least two characters before and one after are examined, so a
			// match at index 0 or 1 or at the end is never spaced.
			if (cPosition - 1 > 0 && cPosition + 1 < text.Length)
			{
				if (CppToCs.IsLetter(text[cPosition - 1]) || Char.IsDigit(text[cPosition - 1]) || text[cPosition - 1] == '_')
				{
					if (CppToCs.IsAlpha(text[cPosition + 1]) || Char.IsDigit(text[cPosition + 1]))
					{
						text = text.Insert(cPosition, " ");
					}
				}
			}
		}
	}

	/// <summary>
	/// Each typedef name becomes its base type followed by " *", so a cast such as (LPDWORD)p reads
	/// as (DWORD *)p; every call works on the output of the one before, and LPINT and PINT both
	/// become "int *".
	/// </summary>
	private static void PreserveReinterpretCasts(ref string text)
	{
		text = text.ReplaceEx("LPBOOL", "BOOL *", true, true);
		text = text.ReplaceEx("LPBYTE", "BYTE *", true, true);
		text = text.ReplaceEx("LPCOLORREF", "DWORD *", true, true);
		text = text.ReplaceEx("LPDWORD", "DWORD *", true, true);
        text = text.ReplaceEx("LPINT", "int *", true, true);
		text = text.ReplaceEx("LPLONG", "long *", true, true);
		text = text.ReplaceEx("LPVOID", "void *", true, true);
		text = text.ReplaceEx("LPWORD", "WORD *", true, true);
		text = text.ReplaceEx("PBOOL", "BOOL *", true, true);
		text = text.ReplaceEx("PBOOLEAN", "BOOLEAN *", true, true);
		text = text.ReplaceEx("PBYTE", "BYTE *", true, true);
		text = text.ReplaceEx("PCHAR", "CHAR *", true, true);
		text = text.ReplaceEx("PDWORD", "DWORD *", true, true);
		text = text.ReplaceEx("PDWORDLONG", "DWORDLONG *", true, true);
		text = text.ReplaceEx("PDWORD_PTR", "DWORD_PTR *", true, true);
		text = text.ReplaceEx("PDWORD32", "DWORD32 *", true, true);
		text = text.ReplaceEx("PDWORD64", "DWORD64 *", true, true);
		text = text.ReplaceEx("PFLOAT", "FLOAT *", true, true);
		text = text.ReplaceEx("PHANDLE", "HANDLE *", true, true);
		text = text.ReplaceEx("PHKEY", "HKEY *", true, true);
		text = text.ReplaceEx("PINT", "int *", true, true);
		text = text.ReplaceEx("PINT_PTR", "INT_PTR *", true, true);
		text = text.ReplaceEx("PINT32", "INT32 *", true, true);
		text = text.ReplaceEx("PINT64", "INT64 *", true, true);
		text = text.ReplaceEx("PLONG", "LONG *", true, true);
		text = text.ReplaceEx("PLONGLONG", "LONGLONG *", true, true);
		text = text.ReplaceEx("PLONG_PTR", "LONG_PTR *", true, true);
		text = text.ReplaceEx("PLONG32", "LONG32 *", true, true);
		text = text.ReplaceEx("PLONG64", "LONG64 *", true, true);
		text = text.ReplaceEx("PSHORT", "SHORT *", true, true);
		text = text.ReplaceEx("PSIZE_T", "SIZE_T *", true, true);
		text = text.ReplaceEx("PSSIZE_T", "SSIZE_T *", true, true);
		text = text.ReplaceEx("PSTR", "CHAR *", true, true);
		text = text.ReplaceEx("PTBYTE", "TBYTE *", true, true);
		text = text.ReplaceEx("PTCHAR", "TCHAR *", true, true);
		text = text.ReplaceEx("PUCHAR", "UCHAR *", true, true);
		text = text.ReplaceEx("PUINT", "UINT *", true, true);
		text = text.ReplaceEx("PUINT_PTR", "UINT_PTR *", true, true);
		text = text.ReplaceEx("PUINT32", "UINT32 *", true, true);
		text = text.ReplaceEx("PUINT64", "UINT64 *", true, true);
		text = text.ReplaceEx("PULONG", "ULONG *", true, true);
		text = text.ReplaceEx("PULONGLONG", "ULONGLONG *", true, true);
		text = text.ReplaceEx("PULONG_PTR", "ULONG_PTR *", true, true);
		text = text.ReplaceEx("PULONG32", "ULONG32 *", true, true);
		text = text.ReplaceEx("PULONG64", "ULONG64 *", true, true);
		text = text.ReplaceEx("PUSHORT", "USHORT *", true, true);
		text = text.ReplaceEx("PVOID", "void *", true, true);
		text = text.ReplaceEx("PWCHAR", "WCHAR *", true, true);
		text = text.ReplaceEx("PWORD", "WORD *", true, true);
	}

	/// <summary>
	/// Replaces whole-word uses of each StringifyDefines key with its mapped value, but only where
	/// the word stands as an operand inside an expression rather than as an operator or function
	/// name.
	/// </summary>
	private static void StringifyDefinesInternal(ref string text)
	{
		foreach (string define in StringifyDefines.Keys)
		{
			int cPosition = -1;
			while ((cPosition = text.IndexOfWholeWord(define, cPosition + 1, true)) > -1)
			{
				if (AppCore.AbortingProject)
					return;
				int nDirectlyAfterDefine = cPosition + define.Length;
				// When the key ends the text, there is no following character to test.
				if (nDirectlyAfterDefine < text.Length)
				{
					char chAfterwards = text.GetCharAt(nDirectlyAfterDefine);
					// A key followed by '(' or by an operator or punctuation character keeps its
					// name.
					if (chAfterwards == '(' || chAfterwards == '?' || chAfterwards == ':' || chAfterwards == ')' || chAfterwards == ',' || chAfterwards == ';' ||
						chAfterwards == ']' || chAfterwards == '=' || chAfterwards == '!' || chAfterwards == '+' || chAfterwards == '-' || chAfterwards == '*' ||
						chAfterwards == '/' || chAfterwards == '<' || chAfterwards == '>' || chAfterwards == '~' || chAfterwards == '|' || chAfterwards == '&' ||
						chAfterwards == '^')
						continue;
				}
				if (cPosition > 0)
				{
					char ch = text.GetPrecedingCharAt(cPosition - 1);
					// For "not" and "compl", a preceding '?', ':', '=', '|', '&' or '^' does not
					// prevent replacement, while the other listed characters block every key.
					if (ch == '(' || ch == ',' || ch == '[' || ch == '+' || ch == '-' || ch == '*' || ch == '/' || ch == '<' || ch == '>' || ch == '!' || ch == '~' ||
						(define != "not" && define != "compl" && (ch == '?' || ch == ':' || ch == '=' || ch == '|' || ch == '&' || ch == '^')))
						continue;
				}
				// A match at the start of the text, or with only whitespace before it, is never
				// replaced.
				if (cPosition != 0 && (!String.IsNullOrWhiteSpace(text.Substring(0, cPosition))))
				{ // don't convert if it is macro definition.  too messy..
					text = text.ReplaceSubstring(cPosition, define.Length, StringifyDefines[define]);
				}
			}
		}
	}

	private static void ConvertStdMethodMacroDefinition(ref string text)
	{
		// Without a parenthesis none of the macro forms can match.
		if (text.IndexOf('(') == -1)
			return;
		// e.g. "STDMETHOD(Foo)(int a)": the macro paren spans 9..13, the 14 characters from 0 are
		// replaced, giving "virtual HRESULT STDMETHODCALLTYPE Foo(int a)".
		if (CppToCs.StartsWith(text, 0, "STDMETHOD(", true, true))
		{
			int nNewStart = CppToCs.IndexOfEx(text, "STDMETHOD(");
			int nBraceStart = text.IndexOf('(');
			int nBraceEnd = text.MatchingCloseParen(nBraceStart);
			if (nBraceEnd > -1)
			{
				string content = text.InnerTextInsideBracesRaw(nBraceStart, nBraceEnd);
				if (content.Length > 0)
				{
					text = text.ReplaceSubstring(nNewStart, 1 + nBraceEnd - nNewStart, "virtual HRESULT STDMETHODCALLTYPE " + content);
					return;
				}
			}
		}
		else if (text.IndexOf('_') > -1 && CppToCs.StartsWith(text, 0, "STDMETHOD_(", true, true))
		{
			int nNewStart = CppToCs.IndexOfEx(text, "STDMETHOD_(");
			int nBraceStart = text.IndexOf('(');
			int nBraceEnd = text.MatchingCloseParen(nBraceStart);
			if (nBraceEnd > -1)
			{
				string content = text.InnerTextInsideBraces(nBraceStart, nBraceEnd);
				if (content.Length > 0)
				{
					List<string> splitted = CppToCs.DelimitStringAndTrim(content, ',', false);
					if (splitted.Count == 2)
					{
						string returnType = splitted[0].Trim();
						string functionName = splitted[1].Trim();
						text = text.ReplaceSubstring(nNewStart, 1 + nBraceEnd - nNewStart, "virtual " + returnType + " STDMETHODCALLTYPE " +  functionName);
						return;
					}
				}
			}
		}
		else if (text.IndexOf('_') > -1 && CppToCs.StartsWith(text, 0, "STDMETHODIMP_(", true, true))
		{
			int nNewStart = CppToCs.IndexOfEx(text, "STDMETHODIMP_(");
			int nBraceStart = text.IndexOf('(');
			int nBraceEnd = text.MatchingCloseParen(nBraceStart);
			if (nBraceEnd > -1)
			{
				string content = text.InnerTextInsideBraces(nBraceStart, nBraceEnd);
				if (content.Length > 0)
				{
					List<string> splitted = CppToCs.DelimitStringAndTrim(content, ',', false);
					if (splitted.Count == 1)
					{
						string returnType = splitted[0].Trim();
						text = text.ReplaceSubstring(nNewStart, 1 + nBraceEnd - nNewStart, returnType + " STDMETHODCALLTYPE");
					}
				}
			}
		}
	}

	/// <summary>
	/// Maps TRY/CATCH/THROW macro lines to the keywords in ExceptionConverters and keeps the line's
	/// leading spaces, except for the END_CATCH forms; a line matching no form, or with the wrong
	/// argument count, is returned unchanged.
	/// </summary>
	private static void ConvertExceptions(ref string text)
	{
		string textTrimmed = text.Trim();

		if (textTrimmed == "TRY")
		{
			text = text.GetFrontSpaces() + ExceptionConverters.TryBlockStart;
			return;
		}
		else if (textTrimmed == "END_CATCH" || textTrimmed == "END_CATCH_ALL")
		{
			// The END_CATCH forms are replaced by the literal text "ignore" with no indentation.
			text = "ignore";
			return;
		}
		else if (textTrimmed.StartsWith("CATCH(") || textTrimmed.StartsWith("AND_CATCH("))
		{
			// Because the trimmed text starts with the macro name, the first '(' in the text is
			// the macro's own parenthesis.
			int nBraceStart = text.IndexOf('(');
			int nBraceEnd = text.MatchingCloseParen(nBraceStart);
			if (nBraceEnd > -1)
			{
				string content = text.InnerTextInsideBraces(nBraceStart, nBraceEnd);
				if (content.Length > 0)
				{
					List<string> splitted = CppToCs.DelimitStringAndTrim(content, ',', false);
					if (splitted.Count == 2)
					{
						string type = splitted[0].Trim();
						string variable = splitted[1].Trim();
						// e.g. "CATCH(CMyError, e)" becomes the catch keyword followed by "
						// (CMyError e)".
						text = text.GetFrontSpaces() + ExceptionConverters.CatchKeyword + " (" + type + " " + variable + ")";
						return;
					}
				}
			}
		}
		else if (textTrimmed.StartsWith("CATCH_ALL(") || textTrimmed.StartsWith("AND_CATCH_ALL("))
		{
			int nBraceStart = text.IndexOf('(');
			string content = text.InnerTextInsideBraces(nBraceStart);
			if (content.Length > 0)
			{ // variable name such as e
				List<string> splitted = CppToCs.DelimitStringAndTrim(content, ',', false);
				if (splitted.Count == 1)
				{
					// A single name such as e gets type Exception or System.Exception by option;
					// with neither option set, the line stays unchanged.
					if (Options._bUseNativeCSComponents || Options._bUseVisualCPP)
					{
						text = text.GetFrontSpaces() + ExceptionConverters.CatchKeyword + " (Exception " + content + ")";
						return;
					}
					else if (Options._bUseCSExceptions)
					{
						text = text.GetFrontSpaces() + ExceptionConverters.CatchKeyword + " (System.Exception " + content + ")";
						return;
					}
				}
			}
		}
		else
		{
			// The first word must equal the whole token "THROW_LAST();", semicolon included, to
			// become a bare rethrow.
			if (textTrimmed.GetFirstWord() == "THROW_LAST();")
			{
				text = text.GetFrontSpaces() + ExceptionConverters.ThrowKeyword + ";";
				return;
			}
			else if (textTrimmed.StartsWith("THROW("))
			{
				int nBraceStart = text.IndexOf('(');
				string content = text.InnerTextInsideBraces(nBraceStart);
				if (content.Length > 0)
				{
					List<string> splitted = CppToCs.DelimitStringAndTrim(content, ',', false);
					if (splitted.Count == 1)
					{
						// e.g. "THROW(e)" becomes the throw keyword followed by " e;".
						text = text.GetFrontSpaces() + ExceptionConverters.ThrowKeyword + " " + content + ";";
					}
				}
			}
		}
	}

	/// <summary>
	/// First pass: strips the L, u or u8 prefix before each string literal and an 's' suffix after
	/// it, so L"abc"s becomes "abc". Second pass: unwraps _T, TEXT and _TEXT calls around a quoted
	/// literal.
	/// </summary>
	private static void ConvertmacroMadeStrings(ref string text)
	{
		MacroMadeStrings.RemoveAtStartOfLine(ref text);
		int cPosition = -1;
		int nDoubleStringPos;
		while ((cPosition = text.IndexOfEx("\"", cPosition + 1, true)) > -1) // normal string
		{
			if (AppCore.AbortingProject)
				return;
			if (cPosition > 0)
			{
				// A 'u' directly before the quote is handled by its own branch; for u8"x" the
				// character before the quote is '8', so the two-character branch removes "u8".
				if (text[cPosition - 1] == 'L')
				{
					text = text.Remove(cPosition - 1, 1);
					--cPosition;
				}
				else if (text[cPosition - 1] == 'u')
				{
					text = text.Remove(cPosition - 1, 1);
					--cPosition;
				}
				else if (CppToCs.IsString(text, cPosition - 1, @"u8", false, true))
				{
					text = text.Remove(cPosition - 2, 2);
					cPosition -= 2;
				}
			}

			// Jumping to the closing quote makes the next search start after the literal, so
			// quotes inside it are never treated as openings.
			nDoubleStringPos = text.MatchingDoubleQuote(cPosition); // to consider L"asdf""asdf"
			if (nDoubleStringPos == -1)
				return;
			if (nDoubleStringPos + 1 < text.Length && text[nDoubleStringPos + 1] == 's')
				text = text.Remove(nDoubleStringPos + 1, 1);
			cPosition = nDoubleStringPos;
		}

		string[] macroStrings = new string[] { "_T", "TEXT", "_TEXT" };
		foreach (string macroString in macroStrings)
		{
			int searchFrom1 = -1;
			while ((searchFrom1 = text.IndexOfWholeWord(macroString + "(", searchFrom1 + 1, true)) > -1)
			{
				if (AppCore.AbortingProject)
					return;
				int brace = text.IndexOf('(', searchFrom1);
				int braceEnd = text.MatchingCloseParen(brace);
				if (braceEnd > -1)
				{
					string innerContent = text.InnerTextInsideBraces(brace, braceEnd);
					// Only a single literal is unwrapped: _T("abc") becomes "abc", while _T(x) is
					// kept.
					if (innerContent.StartsWith("\"") && innerContent.EndsWith("\""))
						text = text.ReplaceSubstring(searchFrom1, 1 + braceEnd - searchFrom1, innerContent);
				}
			}
		}
	}

	/// <summary>
	/// Drops the L, u and u8 prefixes of character literals, e.g. L'a' becomes 'a', but only where
	/// the quote after the prefix has a matching closing quote.
	/// </summary>
	private static void ConvertCharInQuotes(ref string text)
	{
		int cPosition = -1;
		while ((cPosition = text.IndexOfEx(@"L'", cPosition + 1, true)) > -1)
		{
			if (AppCore.AbortingProject)
				return;
			if (text.MatchingSingleQuote(cPosition + 1) > -1)
				text = text.Remove(cPosition, 1);
		}
		cPosition = -1;
		while ((cPosition = text.IndexOfEx(@"u'", cPosition + 1, true)) > -1)
		{
			if (AppCore.AbortingProject)
				return;
			if (text.MatchingSingleQuote(cPosition + 1) > -1)
				text = text.Remove(cPosition, 1);
		}
		cPosition = -1;
		while ((cPosition = text.IndexOfEx("u8'", cPosition + 1, true)) > -1)
		{
			if (AppCore.AbortingProject)
				return;
			if (text.MatchingSingleQuote(cPosition + "u8".Length) > -1)
				text = text.Remove(cPosition, "u8".Length);
		}
	}

	/// <summary>
	/// Removes lines between WrappedPortionStart and WrappedPortionEnd, marker lines included. A
	/// WrappedPortionSuspendStart line pauses removal until a WrappedPortionSuspendEnd line, and
	/// both of those lines are removed as well.
	/// </summary>
	internal static void RemoveWrappedPortions(List<string> lines)
	{
		bool bInsideWrapped = false;
		bool bSuspended = false;
		int i = -1;
		// i starts at -1 and is advanced first, and RemoveAt is paired with i-- so the line that
		// moves into the freed slot is read next.
		while (i < lines.Count - 1)
		{
			if (AppCore.AbortingProject)
				return;
			i++;
			bool bRemove;
			string line = lines[i];
			if (!bInsideWrapped && line.EndsWith(WrappedPortionStart))
			{
				bInsideWrapped = true;
				bRemove = true;
			}
			else if (bSuspended && line.EndsWith(WrappedPortionSuspendEnd))
			{
				bSuspended = false;
				bInsideWrapped = true;
				bRemove = true;
			}
			else if (bInsideWrapped)
			{
				bRemove = true;
				if (line.EndsWith(WrappedPortionEnd))
				{
					bInsideWrapped = false;
				}
				else if (line.EndsWith(WrappedPortionSuspendStart))
				{
					bInsideWrapped = false;
					bSuspended = true;
				}
				else if (Options._bUseCSExceptions && CppToCs.StartsWith(line, 0, "#define", true, true))
				{
					bRemove = false;
				}
			}
			else
			{
				bRemove = false;
			}
			if (bRemove)
			{
				lines.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// For each occurrence of CppObscuredBoolName followed by a space, inserts "()" after the next
	/// word, its template arguments and any ::member. e.g. text " Foo;" after the keyword gets
	/// nextWord Foo and becomes " Foo();".
	/// </summary>
	private static void AppendEmptyArgumentList(ref string text)
	{
		int cPosition = -1;
		while ((cPosition = text.IndexOfWholeWord(CppToCs.CppObscuredBoolName + " ", cPosition + 1, true)) > -1)
		{
			if (AppCore.AbortingProject)
				return;
			int nAfterKeyword = cPosition + CppToCs.CppObscuredBoolName.Length;
			string nextWord = CppToCs.GetNextWord(text, nAfterKeyword);
			int nAfterNextWord = CppToCs.IndexOfEx(text, nextWord, nAfterKeyword) + nextWord.Length;
			int nInsertPos;
			if (CppToCs.GetCharAt(text, nAfterNextWord) == '<')
			{
				int nAngleStart = text.IndexOf('<', nAfterNextWord);
				int nAngleEnd = text.MatchingCloseAngle(nAngleStart);
				// An unmatched '<' or an empty member ends the whole method, so later occurrences
				// are not processed.
				if (nAngleEnd == -1)
					return;
				if (nAngleEnd + 1 < text.Length && CppToCs.StartsWith(text, nAngleEnd + 1, "::", false, true))
				{
					int nMemberStart = nAngleEnd + 1 + "::".Length;
					string member = MacroMadeStrings.GetOperand(text, nMemberStart - 1, Operators.UnaryOps);
					if (member.Length == 0)
						return;
					// A trailing "()" is left out of the member length, so the insert point lands
					// before the existing parens; the '(' found there then prevents a second pair.
					if (member.EndsWith("()"))
						member = member.Substring(0, member.Length - "()".Length);
					nInsertPos = nMemberStart + member.Length;
				}
				else
				{
					nInsertPos = nAngleEnd + 1;
				}
			}
			else
			{
				nInsertPos = nAfterNextWord;
			}
			bool bInsert = false;
			if (cPosition > 0)
			{
				char chBefore = CppToCs.GetPrecedingCharAt(text, cPosition - 1);
				// A ')' or ']' before the keyword returns from the method rather than skipping
				// this one occurrence.
				if (chBefore == ')' || chBefore == ']')
					return;
			}
			if (nInsertPos == text.Length)
			{
				bInsert = true;
			}
			else
			{
				char chNext = CppToCs.GetCharAt(text, nInsertPos);
				// No parens are added where the word is followed by '&', '(', '*', '[', a letter
				// or a digit, as in a declaration or an existing call.
				if (chNext != '&' && chNext != '(' && chNext != '*' && chNext != '[' && !CppToCs.IsLetter(chNext) && !Char.IsDigit(chNext))
					bInsert = true;
			}
			if (bInsert)
				text = text.Insert(nInsertPos, "()");
		}
	}

	/// <summary>
	/// When the text ends in a parenthesis holding a quoted string and IsStandAlone accepts what
	/// precedes it, cppText becomes just the quoted string and true is returned; e.g. text ending
	/// in ("abc") becomes "abc".
	/// </summary>
	private static bool StandAloneStatement(ref string cppText)
	{
		if (cppText.EndsWith(')'))
		{
			int nOpenBrace = cppText.MatchingOpenParen(cppText.Length - 1);

			if (nOpenBrace > -1)
			{
				string inside = cppText.InnerTextInsideBraces(nOpenBrace);
				string left = cppText.Substring(0, nOpenBrace).TrimEnd();
				if (CppToCs.IsQuoted(inside) && IsStandAlone(left))
				{
					cppText = inside;
					return true;
				}
			}
		}

		return false;
	}
}
