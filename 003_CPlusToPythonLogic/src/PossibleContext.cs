/*
 * Rewrites one line of converted source text, held in a ref string, by finding member accesses,
 * indexers, property uses and function calls and splicing in another form: getter or setter calls,
 * bare functions, attributes, casts, indexer assignments or object construction. Each method
 * either tests a match at a given position or scans the text for a word, checks the argument count
 * with SplitArguments, then replaces the matched span in place. The scanning loops read
 * AppCore.bCancelled on each pass and return when it is set. When a property or indexer turns out
 * to be assigned, the rewrite goes through ProcessAsPossiblePointerIndexerSetter, which turns
 * `target op value` into a single setter call.
 */
using System;
using System.Collections.Generic;

internal static class PossibleContext
{
	/// <summary>
	/// Sentinel for the sQualifier parameter of ProcessAsPossibleStatementEnd, meaning the property
	/// may follow any object before the dot; it is only compared with sQualifier, never searched
	/// for in the text.
	/// </summary>
	public const string AnyQualifier = "<any>";

	/// <summary>
	/// Matches `.method` at nPosition and replaces only the method name, keeping the dot; e.g. with
	/// text `p.get`, nPosition 1 and sMethod `get`, the span starts at 2 and is 3 long. Returns
	/// whether the match was found and rewritten.
	/// </summary>
	public static bool RemoveAsPointerMethodCall(ref string pUnknownConvertedText, int nPosition, string sMethod, string sReplacementText)
	{
		if (nPosition < pUnknownConvertedText.Length && pUnknownConvertedText.StartsWithAt(nPosition, $".{sMethod}", false, true))
		{
			pUnknownConvertedText = pUnknownConvertedText.Remove(nPosition + 1, sMethod.Length, sReplacementText);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Like RemoveAsPointerMethodCall but requires `.method(` and an argument count equal to
	/// nExpectedArgCount. An empty argument list matches only a count of 0, and a non-empty one
	/// never matches 0. For `.at(i, j)` the split gives 2 arguments, so it is rewritten only when
	/// nExpectedArgCount is 2.
	/// </summary>
	public static bool RemoveAsPossiblePointerMethodCall(ref string pUnknownConvertedText, int nPosition, string sMethod, string sReplacementText, int nExpectedArgCount)
	{
		if (pUnknownConvertedText.IndexOf('(') > -1 && nPosition < pUnknownConvertedText.Length && pUnknownConvertedText.StartsWithAt(nPosition, $".{sMethod}(", false, true))
		{
			// GetBetween is given just the open paren here, so the argument text is taken from
			// that paren onward rather than between two known indices.
			int nOpenParen = pUnknownConvertedText.IndexOf('(', nPosition);
			string sArguments = pUnknownConvertedText.GetBetween(nOpenParen);

			if (sArguments.Length == 0 && nExpectedArgCount > 0)
				return false;
			if (sArguments.Length > 0 && nExpectedArgCount == 0)
				return false;
			if ((sArguments.Length == 0 && nExpectedArgCount == 0) || (sArguments.Length > 0 && sArguments.SplitArguments(',', false).Count == nExpectedArgCount))
			{
				pUnknownConvertedText = pUnknownConvertedText.Remove(nPosition + 1, sMethod.Length, sReplacementText);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Turns `x[args]` at nPosition into a getter or setter call when the bracket holds
	/// nExpectedCommaCount arguments; that value is compared with the number of split arguments,
	/// not with a count of commas. Returns false if nPosition is not on '[', the bracket is
	/// unclosed, it is empty or the count differs.
	/// </summary>
	public static bool TryProcessAsPointerIndexer(ref string pUnknownConvertedText, int nPosition, int nExpectedCommaCount, string sGetter, string sSetter)
	{
		int nOpenBracket = -1;

		if (nPosition < pUnknownConvertedText.Length && pUnknownConvertedText.CharAt(nPosition) == '[')
		{
			nOpenBracket = pUnknownConvertedText.IndexOf('[', nPosition);

			if (nOpenBracket != nPosition && pUnknownConvertedText[nOpenBracket - 1] == ' ')
			{
				pUnknownConvertedText = pUnknownConvertedText.Remove(nOpenBracket - 1, 1);
				nOpenBracket--;
			}
		}
		else
			return false;

		int nCloseBracket = pUnknownConvertedText.IndexOfClosingBracket(nOpenBracket);

		if (nCloseBracket == -1)
			return false;

		string sArguments = pUnknownConvertedText.GetBetween(nOpenBracket, nCloseBracket);

		// An empty pair of brackets is never converted, whatever count is expected.
		if (sArguments.Length > 0 && nExpectedCommaCount == sArguments.SplitArguments(',', false).Count)
		{
			// The assignment test is made while the brackets are still in place, since
			// IsAssignedAt is given the bracket position.
			bool bAssigned = pUnknownConvertedText.IsAssignedAt(nOpenBracket, out string sValue, out string sOperator);

			// Both swaps keep the length, so nCloseBracket stays valid for the second one.
			pUnknownConvertedText = pUnknownConvertedText.ReplaceAt(nOpenBracket, '(');
			pUnknownConvertedText = pUnknownConvertedText.ReplaceAt(nCloseBracket, ')');

			if (bAssigned)
			{
				// For `v[i] += 2;` with setter `set` and getter `get`, the text becomes `v.set(i)
				// += 2;` here, and the setter helper is pointed at the name just after the
				// inserted dot (nOpenBracket + 1). It then finishes as `v.set(i, v.get(i) + 2);`.
				pUnknownConvertedText = pUnknownConvertedText.Insert(nOpenBracket, "." + sSetter);
				ProcessAsPossiblePointerIndexerSetter(ref pUnknownConvertedText, sSetter, nOpenBracket + 1, sOperator, sValue, sSetter);
			}
			else
				pUnknownConvertedText = pUnknownConvertedText.Insert(nOpenBracket, "." + sGetter); // add indexer-getter method name

			return true;
		}
		return false;
	}

	/// <summary>
	/// Replaces `argument.member` (from nStartPosition up to the end of the member) with
	/// `function(argument)`, unless the member is followed by '(', which marks a method call. E.g.
	/// `s.length` with nStartPosition 0, nPosition 1, member `length`, function `len`, argument
	/// `s`: the member ends at 1 + 1 + 6 = 8, so the span 0..8 becomes `len(s)`.
	/// </summary>
	public static void ReplaceMemberWithFunctionCall(ref string pUnknownConvertedText, string sArgument, string sMember, string sFunction, ref int nStartPosition, ref int nPosition)
	{
		if (nPosition >= pUnknownConvertedText.Length)
			return;

		if (pUnknownConvertedText.StartsWithAt(nPosition, "." + sMember, false, true))
		{
			int nEndOfMember = nPosition + 1 + sMember.Length;

			if (nEndOfMember < pUnknownConvertedText.Length && pUnknownConvertedText.CharAt(nEndOfMember) == '(')
				return;

			pUnknownConvertedText = pUnknownConvertedText.Remove(nStartPosition, nEndOfMember - nStartPosition, sFunction + "(" + sArgument + ")");
			// Moves nStartPosition past `function(` so it points at the argument inside the new
			// call; with `len` that adds 4.
			nStartPosition += sFunction.Length + 1;
		}
	}

	/// <summary>
	/// Scans the whole text for a property and rewrites each use: assigned uses become a setter
	/// call and read uses become `getter()`. An empty setter or getter leaves that kind of use
	/// alone.
	/// </summary>
	public static void ProcessAsPossibleStatementEnd(ref string pUnknownConvertedText, string sQualifier, string sProperty, string sSetter, string sGetter, bool bMatchCase)
	{
		string sSearchText;
		// The search pattern depends on the qualifier: `.prop` for any object, the bare name when
		// the qualifier is empty, or `qualifier.prop` for a fixed one.
		if (sQualifier == AnyQualifier)
			sSearchText = "." + sProperty;
		else if (sQualifier.Length == 0)
			sSearchText = sProperty;
		else
			sSearchText = sQualifier + "." + sProperty;

		int nFoundPosition = -1;
		// The pre-increment resumes one character past the last hit, and the search starts at 0
		// the first time.
		while ((nFoundPosition = pUnknownConvertedText.IndexOfUnquoted(sSearchText, ++nFoundPosition, bMatchCase)) > -1)
		{
			if (AppCore.bCancelled) return;

			int nPropertyPosition;

			if (sQualifier == AnyQualifier)
			{
				// A space before the dot is skipped, so only an object written directly against
				// the dot counts.
				if (nFoundPosition > 0 && pUnknownConvertedText[nFoundPosition - 1] == ' ')
					continue;

				string sObject = pUnknownConvertedText.GetQualifier(nFoundPosition + 1);

				// Uses on a type name or on a known static member are left unchanged, since they
				// are not instance properties.
				if (sObject.Length > 0 && (Program.Types.IsTypeName(sObject) || Program.Types.IsStaticMember(sObject + "." + sProperty)))
					continue;

				// The property starts one past the found dot.
				nPropertyPosition = nFoundPosition + 1;
			}
			else if (sQualifier.Length > 0)
				nPropertyPosition = nFoundPosition + sQualifier.Length + 1;
			else
			{
				// With no qualifier, a bare name that is itself reached through member access is
				// skipped, so only the unqualified name is rewritten.
				if (pUnknownConvertedText.IsMemberAccess(nFoundPosition))
					continue;

				nPropertyPosition = nFoundPosition;
			}

			if (pUnknownConvertedText.IsMemberAssigned(sProperty, nPropertyPosition, out string sValue, out string sOperator))
			{
				if (sSetter.Length > 0)
				{
					bool bEndsWithSemicolon;

					// A trailing semicolon is stripped from both the text and the value before the
					// setter rewrite, then added back once at the end, so it stays outside the
					// generated call.
					if (pUnknownConvertedText.EndsWith(';'))
					{
						pUnknownConvertedText = pUnknownConvertedText.TrimEnd(';');
						sValue = sValue.TrimEnd(';');
						bEndsWithSemicolon = true;
					}
					else
						bEndsWithSemicolon = false;

					ProcessAsPossiblePointerIndexerSetter(ref pUnknownConvertedText, sProperty, nPropertyPosition, sOperator, sValue, sSetter);

					if (bEndsWithSemicolon)
						pUnknownConvertedText += ";";
				}
			}
			else if (sGetter.Length > 0)
			{
				int nEndOfPropertyPosition = nPropertyPosition + sProperty.Length;

				// The getter is only applied when the property is not already followed by '('; a
				// property at the very end of the text also qualifies.
				if (nEndOfPropertyPosition == pUnknownConvertedText.Length || pUnknownConvertedText.CharAt(nEndOfPropertyPosition) != '(')
					pUnknownConvertedText = pUnknownConvertedText.Remove(nPropertyPosition, sProperty.Length, sGetter + "()");
			}
		}
	}

	/// <summary>
	/// Applies the same setter and getter rewrite as ProcessAsPossibleStatementEnd, but to one
	/// property at a known position instead of scanning the text.
	/// </summary>
	public static void ProcessAsPossiblePointerMethodCall(ref string pUnknownConvertedText, string sProperty, string sSetter, string sGetter, int nPosition)
	{
		bool bHasGetter = sGetter.Length > 0;
		bool bHasSetter = sSetter.Length > 0;

		if (pUnknownConvertedText.IsMemberAssigned(sProperty, nPosition, out string sValue, out string sOperator))
		{
			if (bHasSetter)
			{
				bool bEndsWithSemicolon;

				if (pUnknownConvertedText.EndsWith(';'))
				{
					pUnknownConvertedText = pUnknownConvertedText.TrimEnd(';');
					sValue = sValue.TrimEnd(';');
					bEndsWithSemicolon = true;
				}
				else
					bEndsWithSemicolon = false;

				ProcessAsPossiblePointerIndexerSetter(ref pUnknownConvertedText, sProperty, nPosition, sOperator, sValue, sSetter);

				if (bEndsWithSemicolon)
					pUnknownConvertedText += ";";
			}
		}
		else if (bHasGetter)
		{
			int nEndOfVariablePosition = nPosition + sProperty.Length;

			if (nEndOfVariablePosition == pUnknownConvertedText.Length || pUnknownConvertedText.CharAt(nEndOfVariablePosition) != '(')
				pUnknownConvertedText = pUnknownConvertedText.Remove(nPosition, sProperty.Length, sGetter + "()");
		}
	}

	/// <summary>
	/// Rewrites `name(args) op value`, with the name at nPosition, into `setter(args, value)`, or
	/// for a compound operator into `setter(args, left op value)`. The left side keeps the name,
	/// turned from `set` into `get` when it is literally `set`. The semicolon is handled as in the
	/// callers.
	/// </summary>
	public static void ProcessAsPossiblePointerIndexerSetter(ref string pUnknownConvertedText, string sName, int nPosition, string sOperator, string sValue, string sSetter)
	{
		bool bEndsWithSemicolon = false;
		if (pUnknownConvertedText.EndsWith(';'))
		{
			pUnknownConvertedText = pUnknownConvertedText.TrimEnd(';');
			sValue = sValue.TrimEnd(';');
			bEndsWithSemicolon = true;
		}

		int nNewPosition = nPosition + sName.Length;
		int nEndPosition;

		// When the name is followed by '(', the operator search starts after the matching ')', so
		// an operator inside the arguments is not taken as the assignment.
		if (pUnknownConvertedText.CharAt(nNewPosition) == '(')
		{
			int nOpenParen = pUnknownConvertedText.IndexOf('(', nNewPosition);
			int nCloseParen = pUnknownConvertedText.IndexOfClosingBracket(nOpenParen);

			if (nCloseParen > -1)
				nEndPosition = pUnknownConvertedText.IndexOfUnquoted(sOperator, nCloseParen, true);
			else
				nEndPosition = pUnknownConvertedText.IndexOfUnquoted(sOperator, nNewPosition, true);
		}
		else
			nEndPosition = pUnknownConvertedText.IndexOfUnquoted(sOperator, nNewPosition, true);

		// The text is cut just before the operator and trailing blanks are trimmed; from here on
		// it holds only the left side.
		pUnknownConvertedText = pUnknownConvertedText.Substring(0, nEndPosition).TrimEnd();
		string sLeftSide = pUnknownConvertedText;

		// Only the literal word `set` is switched to `get`, so a compound assignment reads the old
		// value through the getter, e.g. `v.set(i)` becomes `v.get(i)` in sLeftSide.
		if (sLeftSide.Substring(nPosition).TrimStart().StartsWithWord("set"))
			sLeftSide = sLeftSide.Remove(nPosition, "set".Length, "get");

		sLeftSide = sLeftSide.TrimStart();

		string sSecondArg;

		// If the left side ends in a parenthesised group, its contents become the leading
		// arguments of the setter call and the group is removed from the text. For `v.set(i)` that
		// gives sSecondArg `i, ` and text `v.set`; an empty group gives no leading arguments.
		if (pUnknownConvertedText[pUnknownConvertedText.Length - 1] == ')')
		{
			int nClosingParen = pUnknownConvertedText.Length - 1;
			int nOpenParen = pUnknownConvertedText.IndexOfOpeningParen(nClosingParen);
			string sOtherParameters = pUnknownConvertedText.GetBetween(nOpenParen, nClosingParen);

			if (sOtherParameters.Length > 0)
				sSecondArg = sOtherParameters + ", ";
			else
				sSecondArg = "";

			pUnknownConvertedText = pUnknownConvertedText.Remove(nOpenParen, 1 + nClosingParen - nOpenParen);
		}
		else
			sSecondArg = "";

		string sMethodCall;

		// Only plain assignment and the seven compound operators are handled; for any other
		// operator the method returns without adding a call or restoring the semicolon.
		switch (sOperator)
		{
			case "=":
				sMethodCall = sSetter + "(" + sSecondArg + sValue + ")";
				break;

			case "+=":
			case "-=":
			case "*=":
			case "/=":
			case "&=":
			case "|=":
			case "^=":
				// The first character of the compound operator is the binary operator, e.g. `+`
				// from `+=`, so `+= 2` yields `left + 2`.
				char cOperator = sOperator[0];
				sMethodCall = sSetter + "(" + sSecondArg + sLeftSide + " " + cOperator + " " + sValue + ")";
				break;

			default:
				return;
		}

		// The name at nPosition is replaced by the full call; any parenthesised arguments were
		// already removed, so for the example the text becomes `v.set(i, v.get(i) + 2)`.
		pUnknownConvertedText = pUnknownConvertedText.Remove(nPosition, sName.Length, sMethodCall);

		if (bEndsWithSemicolon)
			pUnknownConvertedText += ";";
	}

	/// <summary>
	/// Turns each one-argument call `statement(x)` into `x.method()`; when IsSimpleOperand rejects
	/// the argument it is parenthesised, e.g. `(a + b).method()`. Calls with zero, several or
	/// unbalanced arguments stay as they are.
	/// </summary>
	public static void RemoveAsPossibleStatementEnd(ref string pUnknownConvertedText, string sStatement, string sMethodName)
	{
		int nStatementPos = -1;
		while ((nStatementPos = pUnknownConvertedText.IndexOfWord(sStatement, ++nStatementPos, true)) > -1)
		{
			if (AppCore.bCancelled) return;

			int nOpenParen = pUnknownConvertedText.IndexOfCallOpenParen(nStatementPos, sStatement, out _);

			if (nOpenParen > -1)
			{
				int nCloseParen = pUnknownConvertedText.IndexOfClosingBracket(nOpenParen);

				if (nCloseParen > -1)
				{
					string sArguments = pUnknownConvertedText.GetBetween(nOpenParen, nCloseParen);

					if (sArguments.Length > 0 && sArguments.SplitArguments(',', false).Count == 1)
					{
						if (sArguments.IsSimpleOperand())
							pUnknownConvertedText = pUnknownConvertedText.Remove(nStatementPos, 1 + nCloseParen - nStatementPos, $"{sArguments}.{sMethodName}()");
						else
							pUnknownConvertedText = pUnknownConvertedText.Remove(nStatementPos, 1 + nCloseParen - nStatementPos, $"({sArguments}).{sMethodName}()");
					}
				}
			}
		}
	}

	/// <summary>
	/// Same rewrite, but a complex argument whose inferred type equals eTypeName is used without
	/// parentheses. Otherwise it is wrapped in sWrappingMethod when one is given, or in plain
	/// parentheses.
	/// </summary>
	public static void RemoveAsPossibleStatementEnd(ref string pUnknownConvertedText, string sStatement, string sMethodName, TypeName eTypeName, string sWrappingMethod)
	{
		int nStatementPos = -1;
		while ((nStatementPos = pUnknownConvertedText.IndexOfWord(sStatement, ++nStatementPos, true)) > -1)
		{
			if (AppCore.bCancelled) return;

			int nOpenParen = pUnknownConvertedText.IndexOfCallOpenParen(nStatementPos, sStatement, out _);

			if (nOpenParen > -1)
			{
				int nCloseParen = pUnknownConvertedText.IndexOfClosingBracket(nOpenParen);

				if (nCloseParen > -1)
				{
					string sArguments = pUnknownConvertedText.GetBetween(nOpenParen, nCloseParen);

					if (sArguments.Length > 0 && sArguments.SplitArguments(',', false).Count == 1)
					{
						if (sArguments.IsSimpleOperand())
							pUnknownConvertedText = pUnknownConvertedText.Remove(nStatementPos, 1 + nCloseParen - nStatementPos, $"{sArguments}.{sMethodName}()");
						else if (TypeInference.GetTypeNameOfExpression(sArguments) == eTypeName)
							pUnknownConvertedText = pUnknownConvertedText.Remove(nStatementPos, 1 + nCloseParen - nStatementPos, $"{sArguments}.{sMethodName}()");
						else if (sWrappingMethod.Length > 0)
							pUnknownConvertedText = pUnknownConvertedText.Remove(nStatementPos, 1 + nCloseParen - nStatementPos, $"{sWrappingMethod}({sArguments}).{sMethodName}()");
						else
							pUnknownConvertedText = pUnknownConvertedText.Remove(nStatementPos, 1 + nCloseParen - nStatementPos, $"({sArguments}).{sMethodName}()");
					}
				}
			}
		}
	}

	/// <summary>
	/// Same choice of argument form as the typed RemoveAsPossibleStatementEnd, but the result is an
	/// attribute access `x.attribute` with no call parentheses.
	/// </summary>
	public static void ConvertFunctionToAttribute(ref string pUnknownConvertedText, string sStatement, string sAttributeName, TypeName eTypeName, string sWrappingMethod)
	{
		int nStatementPos = -1;
		while ((nStatementPos = pUnknownConvertedText.IndexOfWord(sStatement, ++nStatementPos, true)) > -1)
		{
			if (AppCore.bCancelled) return;

			int nOpenParen = pUnknownConvertedText.IndexOfCallOpenParen(nStatementPos, sStatement, out _);

			if (nOpenParen > -1)
			{
				int nCloseParen = pUnknownConvertedText.IndexOfClosingBracket(nOpenParen);

				if (nCloseParen > -1)
				{
					string sArguments = pUnknownConvertedText.GetBetween(nOpenParen, nCloseParen);

					if (sArguments.Length > 0 && sArguments.SplitArguments(',', false).Count == 1)
					{
						if (sArguments.IsSimpleOperand())
							pUnknownConvertedText = pUnknownConvertedText.Remove(nStatementPos, 1 + nCloseParen - nStatementPos, $"{sArguments}.{sAttributeName}");
						else if (TypeInference.GetTypeNameOfExpression(sArguments) == eTypeName)
							pUnknownConvertedText = pUnknownConvertedText.Remove(nStatementPos, 1 + nCloseParen - nStatementPos, $"{sArguments}.{sAttributeName}");
						else if (sWrappingMethod.Length > 0)
							pUnknownConvertedText = pUnknownConvertedText.Remove(nStatementPos, 1 + nCloseParen - nStatementPos, $"{sWrappingMethod}({sArguments}).{sAttributeName}");
						else
							pUnknownConvertedText = pUnknownConvertedText.Remove(nStatementPos, 1 + nCloseParen - nStatementPos, $"({sArguments}).{sAttributeName}");
					}
				}
			}
		}
	}

	/// <summary>
	/// Replaces just the function name in each call whose argument count matches nExpectedArgCount,
	/// leaving the arguments in place; returns whether any call was rewritten.
	/// </summary>
	public static bool ReplaceAsPossibleFunctionCall(ref string pUnknownConvertedText, string sFunction, string sReplacement, int nExpectedArgCount)
	{
		if (pUnknownConvertedText.IndexOf('(') == -1)
			return false;

		bool bReplaced = false;
		int nFunctionPosition = -1;
		while ((nFunctionPosition = pUnknownConvertedText.IndexOfWord(sFunction, ++nFunctionPosition, true)) > -1)
		{
			if (AppCore.bCancelled) return false;

			int nOpenParen = pUnknownConvertedText.IndexOfCallOpenParen(nFunctionPosition, sFunction, out _);

			if (nOpenParen > -1)
			{
				string sArguments = pUnknownConvertedText.GetBetween(nOpenParen);

				// The same empty-versus-non-empty argument rule as
				// RemoveAsPossiblePointerMethodCall applies; skipped calls do not end the scan.
				if (sArguments.Length == 0 && nExpectedArgCount > 0)
					continue;
				if (sArguments.Length > 0 && nExpectedArgCount == 0)
					continue;

				if ((sArguments.Length == 0 && nExpectedArgCount == 0) || (sArguments.Length > 0 && sArguments.SplitArguments(',', false).Count == nExpectedArgCount))
				{
					// A plain name that is a user-defined function is not replaced, and the method
					// returns false at once; rewrites already made earlier in this call remain in
					// the text. Names with a dot are always replaceable, and so are names with a
					// colon when Options.bScopeResolutionFunctions is set.
					if (sFunction.IndexOf('.') == -1 && (!Options.bScopeResolutionFunctions || sFunction.IndexOf(':') == -1) && Program.Types.IsUserFunction(sFunction))
						return false;

					pUnknownConvertedText = pUnknownConvertedText.Remove(nFunctionPosition, sFunction.Length, sReplacement);
					bReplaced = true;
				}
			}
		}
		return bReplaced;
	}

	/// <summary>
	/// Turns each `obj.method()` into `function(obj)`. A null keepsMethod means no object is kept,
	/// since the null-conditional call yields null, which is not true. E.g. `s.size()` with
	/// function `len`: the dot is at 1, the object `s` starts at 0 and `()` is at 6, so the span
	/// 0..7 becomes `len(s)`.
	/// </summary>
	public static bool ConvertMethodCallToFunction(ref string pUnknownConvertedText, string sMethod, string sFunction, Predicate<string> keepsMethod = null)
	{
		if (pUnknownConvertedText.IndexOf('.') == -1)
			return false;

		bool bConverted = false;
		int nMethodPosition = -1;
		while ((nMethodPosition = pUnknownConvertedText.IndexOfUnquoted("." + sMethod + "()", ++nMethodPosition, true)) > -1)
		{
			if (AppCore.bCancelled) return false;

			string sObject = pUnknownConvertedText.GetExpressionBefore(nMethodPosition, ExpressionOptions.None).Trim();

			if (sObject.Length > 0 && keepsMethod?.Invoke(sObject) != true)
			{
				int nStartPosition = pUnknownConvertedText.LastIndexOfBefore(sObject, nMethodPosition);
				// One past the `()` index is the ')' itself, so the replaced span ends on the
				// closing paren.
				int nEndPosition = pUnknownConvertedText.IndexOfFrom("()", nMethodPosition) + 1;
				pUnknownConvertedText = pUnknownConvertedText.Remove(nStartPosition, 1 + nEndPosition - nStartPosition, sFunction + "(" + sObject.Trim() + ")");
				bConverted = true;
			}
		}
		return bConverted;
	}

	/// <summary>
	/// Replaces each call written with empty parentheses by sReplacement without parentheses; calls
	/// with arguments stay as they are.
	/// </summary>
	public static bool ReplaceParameterlessCall(ref string pUnknownConvertedText, string sFunction, string sReplacement)
	{
		bool bReplaced = false;
		int nFunctionPosition = -1;
		while ((nFunctionPosition = pUnknownConvertedText.IndexOfWord(sFunction, ++nFunctionPosition, true)) > -1)
		{
			if (AppCore.bCancelled) return false;

			int nOpenParen = pUnknownConvertedText.IndexOfCallOpenParen(nFunctionPosition, sFunction, out _);

			if (nOpenParen > -1)
			{
				int nCloseParen = pUnknownConvertedText.IndexOfClosingBracket(nOpenParen);

				if (nCloseParen > -1 && pUnknownConvertedText.GetBetween(nOpenParen, nCloseParen).Length == 0)
				{
					// The parentheses come after the name, so removing them first leaves
					// nFunctionPosition valid for the name replacement.
					pUnknownConvertedText = pUnknownConvertedText.Remove(nOpenParen, 1 + nCloseParen - nOpenParen);
					pUnknownConvertedText = pUnknownConvertedText.Remove(nFunctionPosition, sFunction.Length, sReplacement);
					bReplaced = true;
				}
			}
		}
		return bReplaced;
	}

	/// <summary>
	/// Rewrites `obj.method(x)` at nPosition as `obj[x]`. The return value reports only that the
	/// call prefix matched; with no arguments, more than one argument or no closing paren it still
	/// returns true, unchanged.
	/// </summary>
	public static bool ConvertMethodCallToIndexer(ref string pUnknownConvertedText, string sObject, int nPosition, string sMethod)
	{
		if (pUnknownConvertedText.StartsWithAt(nPosition, sObject + "." + sMethod + "(", false, true))
		{
			int nOpenParen = pUnknownConvertedText.IndexOf('(', nPosition + sObject.Length + 1 + sMethod.Length);
			int nCloseParen = pUnknownConvertedText.IndexOfClosingBracket(nOpenParen);

			if (nCloseParen > -1)
			{
				string sArguments = pUnknownConvertedText.GetBetween(nOpenParen, nCloseParen);

				if (sArguments.Length > 0)
				{
					List<string> lsArguments = sArguments.SplitArguments(',', false);

					if (lsArguments.Count == 1)
						pUnknownConvertedText = pUnknownConvertedText.Remove(nPosition, 1 + nCloseParen - nPosition, sObject + "[" + lsArguments[0].Trim() + "]");
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rewrites a one-argument setter call that starts the text and ends it, or is followed by one
	/// more character such as ';', into an assignment. E.g. `o.setX(5);` with object `o`, method
	/// `setX` and property `x`: the paren closes at 8, which is Length - 2, so the text becomes
	/// `o.x = 5;`.
	/// </summary>
	public static bool ConvertSetterCallToAssignment(ref string pUnknownConvertedText, string sObject, string sMethod, string sProperty)
	{
		int nCallPosition = pUnknownConvertedText.IndexOfUnquoted(sObject + "." + sMethod + "(", 0, true);
		bool bQualified;

		// With no object and no dotted call found, the text must begin with the bare `method(`;
		// the result then has no object prefix.
		if (nCallPosition == -1 && sObject.Length == 0)
		{
			if (!pUnknownConvertedText.StartsWithAt(0, sMethod + "(", true, false))
				return false;

			nCallPosition = pUnknownConvertedText.IndexOfUnquoted(sMethod + "(", 0, true);
			bQualified = false;
		}
		else
		{
			if (sObject.Length > 0)
			{
				if (!pUnknownConvertedText.StartsWithAt(0, sObject + "." + sMethod + "(", true, false))
					return false;
			}
			else
			{
				// With no object but a dotted call found, the search hit is the dot itself. The
				// expression before it must start the text, and it is kept while the span from the
				// dot on becomes `.property = arg`, e.g. `a.b.setX(1)` becomes `a.b.x = 1`.
				string sExpression = pUnknownConvertedText.GetExpressionBefore(nCallPosition, ExpressionOptions.None);

				if (sExpression.Length > 0 && !pUnknownConvertedText.StartsWithAt(0, sExpression + "." + sMethod + "(", true, false))
					return false;
			}
			bQualified = true;
		}

		if (nCallPosition > -1)
		{
			int nOpenParen;
			if (bQualified)
				nOpenParen = pUnknownConvertedText.IndexOf('(', nCallPosition + sObject.Length + 1 + sMethod.Length);
			else
				nOpenParen = pUnknownConvertedText.IndexOf('(', nCallPosition + sMethod.Length);

			int nCloseParen = pUnknownConvertedText.IndexOfClosingBracket(nOpenParen);

			if (nCloseParen > -1)
			{
				string sArguments = pUnknownConvertedText.GetBetween(nOpenParen, nCloseParen);

				if (sArguments.Length > 0 && sArguments.SplitArguments(',', false).Count == 1)
				{
					bool bAtStatementEnd = nCloseParen == pUnknownConvertedText.Length - 1 || nCloseParen == pUnknownConvertedText.Length - 2;

					if (bAtStatementEnd)
					{
						if (bQualified)
							pUnknownConvertedText = pUnknownConvertedText.Remove(nCallPosition, 1 + nCloseParen - nCallPosition, sObject + "." + sProperty + " = " + sArguments);
						else
							pUnknownConvertedText = pUnknownConvertedText.Remove(nCallPosition, 1 + nCloseParen - nCallPosition, sProperty + " = " + sArguments);

						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Rewrites the first `obj.method(k, v)` as `obj[k] = v`, only when it has exactly two
	/// arguments and closes at or one before the end of the text. Returns true whenever the call
	/// text is found, even if nothing was rewritten.
	/// </summary>
	public static bool ConvertSetterCallToIndexerAssignment(ref string pUnknownConvertedText, string sObject, string sMethod)
	{
		if (pUnknownConvertedText.IndexOf('.') == -1)
			return false;

		int nCallPosition = pUnknownConvertedText.IndexOfUnquoted(sObject + "." + sMethod + "(", 0, true);

		if (nCallPosition > -1)
		{
			int nOpenParen = pUnknownConvertedText.IndexOf('(', nCallPosition + sObject.Length + 1 + sMethod.Length);
			int nCloseParen = pUnknownConvertedText.IndexOfClosingBracket(nOpenParen);

			if (nCloseParen > -1)
			{
				string sArguments = pUnknownConvertedText.GetBetween(nOpenParen, nCloseParen);

				if (sArguments.Length > 0)
				{
					List<string> lsArguments = sArguments.SplitArguments(',', false);

					if (lsArguments.Count == 2)
					{
						bool bAtStatementEnd = nCloseParen == pUnknownConvertedText.Length - 1 || nCloseParen == pUnknownConvertedText.Length - 2;

						if (bAtStatementEnd)
							pUnknownConvertedText = pUnknownConvertedText.Remove(nCallPosition, 1 + nCloseParen - nCallPosition, sObject + "[" + lsArguments[0].Trim() + "] = " + lsArguments[1].Trim());
					}
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unwraps each call of sFunction with the expected argument count, keeping only the argument
	/// text; e.g. `f(x)` becomes `x`. The name must be directly followed by '('.
	/// </summary>
	public static void RemoveFunctionWrapper(ref string pUnknownConvertedText, string sFunction, int nExpectedArgCount, bool bMatchCase)
	{
		if (pUnknownConvertedText.IndexOf('(') == -1)
			return;

		int nFunctionPosition = -1;
		while ((nFunctionPosition = pUnknownConvertedText.IndexOfWord(sFunction, ++nFunctionPosition, bMatchCase)) > -1)
		{
			if (AppCore.bCancelled) return;

			int nEndOfFunction = nFunctionPosition + sFunction.Length;

			if (nEndOfFunction < pUnknownConvertedText.Length && pUnknownConvertedText.CharAt(nEndOfFunction) == '(')
			{
				int nOpenParen = pUnknownConvertedText.IndexOf('(', nFunctionPosition);
				int nCloseParen = pUnknownConvertedText.IndexOfClosingBracket(nOpenParen);

				if (nCloseParen > -1)
				{
					string sArguments = pUnknownConvertedText.GetBetween(nOpenParen, nCloseParen);

					if ((sArguments.Length == 0 && nExpectedArgCount == 0) || (sArguments.Length > 0 && sArguments.SplitArguments(',', false).Count == nExpectedArgCount))
						pUnknownConvertedText = pUnknownConvertedText.Remove(nFunctionPosition, 1 + nCloseParen - nFunctionPosition, sArguments);
				}
			}
		}
	}

	/// <summary>
	/// Replaces each `function(x)` with a cast `(type)(x)`. It scans from the end backwards, so
	/// rewrites later in the text do not shift positions still to be visited.
	/// </summary>
	public static void ReplaceFunctionWithCast(ref string pUnknownConvertedText, string sFunction, string sCastType, bool bMatchCase = true)
	{
		if (pUnknownConvertedText.IndexOf('(') == -1)
			return;

		int nFunctionPosition = pUnknownConvertedText.Length;
		while (nFunctionPosition > 0 && (nFunctionPosition = pUnknownConvertedText.LastIndexOfWord(sFunction, nFunctionPosition - 1, bMatchCase)) > -1)
		{
			if (AppCore.bCancelled) return;

			if (pUnknownConvertedText.CharAt(nFunctionPosition + sFunction.Length) == '(')
			{
				int nOpenParen = pUnknownConvertedText.IndexOf('(', nFunctionPosition);
				int nCloseParen = pUnknownConvertedText.IndexOfClosingBracket(nOpenParen);

				// When the call is followed by a member access, the whole call is parenthesised
				// first so the member applies to the cast result. E.g. `toInt(x).y` with cast
				// `int` becomes `(toInt(x)).y`, then `((int)(x)).y`.
				if (nCloseParen > -1 && pUnknownConvertedText.Length > nCloseParen + 1 && pUnknownConvertedText[nCloseParen + 1] == '.')
				{
					pUnknownConvertedText = pUnknownConvertedText.Insert(nCloseParen, ")");
					pUnknownConvertedText = pUnknownConvertedText.Insert(nFunctionPosition, "(");
					// The inserted '(' moves the function name one place right.
					nFunctionPosition++;
				}

				pUnknownConvertedText = pUnknownConvertedText.Remove(nFunctionPosition, sFunction.Length, "(" + sCastType + ")");
			}
		}
	}

	/// <summary>
	/// Turns each matching call `f(args)` into `(new Class(args)).member`. An empty argument list
	/// is accepted for any nExpectedArgCount of 0 or below.
	/// </summary>
	public static void ConvertFunctionToObjectMember(ref string pUnknownConvertedText, string sFunction, string sMember, string sClassName, int nExpectedArgCount)
	{
		if (pUnknownConvertedText.IndexOf('(') == -1)
			return;

		int nFunctionPosition = -1;
		while ((nFunctionPosition = pUnknownConvertedText.IndexOfWord(sFunction, ++nFunctionPosition, true)) > -1)
		{
			if (AppCore.bCancelled) return;

			if (pUnknownConvertedText.CharAt(nFunctionPosition + sFunction.Length) == '(')
			{
				int nOpenParen = pUnknownConvertedText.IndexOf('(', nFunctionPosition);
				int nCloseParen = pUnknownConvertedText.IndexOfClosingBracket(nOpenParen);

				if (nCloseParen != -1)
				{
					string sArguments = pUnknownConvertedText.GetBetween(nOpenParen, nCloseParen);

					if ((sArguments.Length == 0 && nExpectedArgCount <= 0) || (sArguments.Length > 0 && sArguments.SplitArguments(',', false).Count == nExpectedArgCount))
						pUnknownConvertedText = pUnknownConvertedText.Remove(nFunctionPosition, 1 + nCloseParen - nFunctionPosition, "(new " + sClassName + "(" + sArguments + "))." + sMember);
				}
			}
		}
	}

	/// <summary>
	/// Reverses ConvertFunctionToObjectMember: each construction of sClassName followed by
	/// `.member` becomes `function(args)`. Matching is case-insensitive when Options.bIgnoreCase is
	/// set.
	/// </summary>
	public static void ConvertObjectMemberToFunction(ref string pUnknownConvertedText, string sMember, string sFunction, string sClassName, int nExpectedArgCount)
	{
		if (pUnknownConvertedText.IndexOf('(') == -1)
			return;

		int nNewPosition = -1;
		while ((nNewPosition = pUnknownConvertedText.IndexOfWord(Keywords.New + " " + sClassName + "(", ++nNewPosition, !Options.bIgnoreCase)) > -1)
		{
			if (AppCore.bCancelled) return;

			int nOpenParen = pUnknownConvertedText.IndexOf('(', nNewPosition);
			int nCloseParen = pUnknownConvertedText.IndexOfClosingBracket(nOpenParen);

			if (nCloseParen != -1 && nCloseParen + 1 < pUnknownConvertedText.Length)
			{
				int nStartPosition;

				// Two shapes are accepted: `Keywords.New Class(args).member`, starting at the
				// keyword, or the parenthesised `(Keywords.New Class(args)).member`, starting at
				// the '(' before the keyword.
				if (pUnknownConvertedText.StartsWithAt(nCloseParen + 1, "." + sMember, false, true))
					nStartPosition = nNewPosition;
				else
				{
					if (!pUnknownConvertedText.StartsWithAt(nCloseParen + 1, ")." + sMember, false, true) || pUnknownConvertedText.PreviousNonBlankChar(nNewPosition - 1) != '(')
						continue;

					nStartPosition = pUnknownConvertedText.LastIndexOf('(', nNewPosition);
				}

				// The span ends just after the member name. E.g. with Keywords.New being `new`,
				// `(new C(a)).m` has its close paren at 8 and `m` at 11, so the span 0..12 becomes
				// `function(a)`.
				int nEndPosition = pUnknownConvertedText.IndexOfFrom(sMember, nCloseParen) + sMember.Length;
				string sArguments = pUnknownConvertedText.GetBetween(nOpenParen, nCloseParen);

				if ((sArguments.Length == 0 && nExpectedArgCount <= 0) || (sArguments.Length > 0 && sArguments.SplitArguments(',', false).Count == nExpectedArgCount))
					pUnknownConvertedText = pUnknownConvertedText.Remove(nStartPosition, nEndPosition - nStartPosition, sFunction + "(" + sArguments + ")");
			}
		}
	}
}
