/*
 * Strips pointer-dereference asterisks and address-of ampersands that sit next to a reference
 * parameter's name in one line of source text, the phrase, and reports an error where the
 * construct has no equivalent. Every method takes the phrase by ref and replaces it with an edited
 * copy. The callers that track a name by position (openParenIndex at its start, index just past
 * it) get both values re-found after each edit, because removing characters shifts everything
 * behind them. IsAsteriskNotDereference and RemoveRefParamAmpReferenceIfAllowed look at the text
 * before a mark to tell an arithmetic or bitwise operator from a prefix.
 * DereferenceRefParamUpdatePhraseAndIndex then tidies the surrounding parentheses and spacing. The
 * scanning loops poll AppCore.CancelConversion and return early when it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Copyright_LorriVik.AppStructures;
using Copyright_LorriVik.Enums;
using Copyright_LorriVik.Exceptions;
using Copyright_LorriVik.Extensions;

namespace CPlusToPythonLogic
{
	internal static class CSharpToPythonReferenceParameters
	{
		/// <summary>
		/// Handles a dereferenced name that is followed by an indexer. phrase[index] is read
		/// directly, so index must be inside the phrase. The asterisk is dropped only when
		/// IsParenthesizedDereference accepts its position.
		/// </summary>
		public static void SpecialReferenceParametersConversion(ref string phrase, string addChar, ref int openParenIndex, ref int index)
		{
			if (phrase[index] == '[' && (openParenIndex - 1) > -1 && phrase.GetFirstCharOtherThanSpace(openParenIndex - 1) == '*')
			{
				int asteriskIndex = phrase.LastIndexOf('*', openParenIndex);
				if (phrase.IsParenthesizedDereference(asteriskIndex))
				{
					phrase = phrase.Remove(asteriskIndex, 1);
					phrase = phrase.FixOperatorSpacing();

					// Rather than adjusting by the removed length, the name is searched for again
					// from index, or from the start when index has run off the end. index is then
					// set just past the name, so the caller's scan resumes after it.
					if (index >= phrase.Length)
						openParenIndex = phrase.IndexOf(addChar);
					else
						openParenIndex = phrase.IndexOf(addChar, index);

					index = openParenIndex + addChar.Length;
				}
			}
		}

		/// <summary>
		/// Removes a leading '&amp;' from each argument of every parenthesised group and records
		/// the argument positions per callee name. For example, "Swap(&amp;a, b)" becomes "Swap(a,
		/// b)" and GroupingsFound["Swap"] gains 0. Arguments without '&amp;' are only trimmed, and
		/// all arguments are rejoined with ", ".
		/// </summary>
		public static void RefParamConversionOtherThanDereference(ref string phrase, Dictionary<string, List<int>> GroupingsFound)
		{
			int openParen = -1;
			while ((openParen = phrase.IndexOf('(', openParen + 1)) > -1)
			{
				if (AppCore.CancelConversion)
				{
					return;
				}
				string beginningPhrase = phrase.GetDelineatedPhrase(openParen);
				// Groups that have no '&' anywhere are left untouched, so their original spacing
				// is kept.
				if (beginningPhrase.Length == 0 || beginningPhrase.IndexOf('&') == -1)
				{
					continue;
				}

				List<string> beginningVarNames = beginningPhrase.DelineateParameters();
				string newBeginningPhrase = "";
				for (int y = 0; y < beginningVarNames.Count; y++)
				{

					if (y > 0)
					{
						newBeginningPhrase += ", ";
					}
					if (beginningVarNames[y].StartsWith("&", true) == true)
					{
						int potentialVarIndex = -1;
						// For a generic call such as "F<T>(&x)", the name is taken from before the
						// delimiter that matches the '>', not from the character just before '('.
						if (phrase.GetFirstCharOtherThanSpace(openParen - 1) == '>')
						{
							int startAngleIdx = phrase.LastIndexOf('>', openParen);
							int prevParen = phrase.GetPreviousDelineationIndex(startAngleIdx);
							if (prevParen > -1)
							{
								potentialVarIndex = prevParen - 1;
							}
						}
						else
						{
							potentialVarIndex = openParen - 1;
						}
						if (potentialVarIndex > -1)
						{
							string varName = phrase.GetCurrentWord(potentialVarIndex);
							if (varName.Length > 0)
							{
								if (GroupingsFound.ContainsKey(varName) == false)
								{
									GroupingsFound.Add(varName, new List<int>());
								}
								// Positions are appended on every call that is found, so a name
								// called twice collects its indices twice.
								GroupingsFound[varName].Add(y);
							}
						}
						newBeginningPhrase += beginningVarNames[y].TrimStart('&', ' ');
					}
					else
					{
						newBeginningPhrase += beginningVarNames[y].Trim();
					}
				}
				int closeParen = phrase.GetNextDelineationIndex(openParen);
				// The splice only changes text after openParen, and the search continues from
				// openParen + 1, so parenthesised groups nested inside the rewritten one are still
				// visited.
				phrase = phrase.Substring(0, openParen + 1) + newBeginningPhrase + phrase.Substring(closeParen);
			}
		}

		/// <summary>
		/// Removes a '*' prefix from the name at openParenIndex. It returns true, with
		/// openParenIndex and index moved to the name's new position, only when a removal happened.
		/// It returns false and leaves the phrase alone for indexing, member access, ++/-- (when
		/// allowMemberCalls is set), and for asterisks that are judged to be multiplication.
		/// </summary>
		public static bool HandleRefParamRemoveAsteriskDereference(ref string phrase, string addChar, bool allowMemberCalls, ref int openParenIndex, ref int index)
		{
			if (openParenIndex > 0)
			{
				char indexCharacter = phrase.GetFirstCharOtherThanSpace(openParenIndex - 1);

				//cast test
				if (indexCharacter == '(')
				{
					// This is the cast test: for "*(p)" the '(' that opens the group is located,
					// and the group is accepted only when the ')' at index is its match.
					var endParenIndex = phrase.LastIndexOf('(', openParenIndex - 1);
					if (endParenIndex > 0)
					{
						var castEndIndex = phrase.GetNextDelineationIndex(endParenIndex);
						if (castEndIndex > -1 && index < phrase.Length && phrase[index] == ')' && phrase.IndexOf(')', index) == castEndIndex)
						{
							indexCharacter = phrase.GetFirstCharOtherThanSpace(endParenIndex - 1);
							if (indexCharacter == '*')
							{
								// The closing parenthesis is removed first so that endParenIndex
								// still points at the opening one.
								phrase = phrase.Remove(castEndIndex, 1);
								phrase = phrase.Remove(endParenIndex, 1);

								// Only the opening parenthesis lay before the name, so both
								// positions shift back by exactly one.
								openParenIndex--;
								index--;
							}
						}
					}
				}

				if (indexCharacter == '*')
				{
					if (index < phrase.Length)
					{
						char nextChar = phrase[index];
						if (nextChar == '[')
						{
							return false;
						}
						if (nextChar == '.')
						{
							return false;
						}

						if (allowMemberCalls)
						{
							if (nextChar == '+' && phrase.Contains("++", true, index) == true)
							{
								return false;
							}
							if (nextChar == '-' && phrase.Contains("--", true, index) == true)
							{
								return false;
							}
						}
					}

					int asteriskIndex = phrase.LastIndexOf('*', openParenIndex - 1);

					// In "a * p", for example, the asterisk is multiplication and must stay.
					if (IsAsteriskNotDereference(phrase, asteriskIndex))
					{
						return false;
					}

					phrase = phrase.Remove(asteriskIndex, 1);
					DereferenceRefParamUpdatePhraseAndIndex(ref phrase, asteriskIndex, addChar);

					// The name is located again from index because
					// DereferenceRefParamUpdatePhraseAndIndex may have removed parentheses and
					// changed the spacing.
					if (index >= phrase.Length)
						openParenIndex = phrase.IndexOf(addChar);
					else
						openParenIndex = phrase.IndexOf(addChar, index);

					index = openParenIndex + addChar.Length;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Removes the '*' before every occurrence of replacementText, with no check for operators
		/// or member access. Cancellation returns false even if earlier occurrences were already
		/// edited.
		/// </summary>
		public static bool RemovePreviousReferenceParamAsterisks(ref string phrase, string replacementText)
		{
			bool replacementOccurred = false;

			int phraseIndex = -1;
			while ((phraseIndex = phrase.IndexOf(replacementText, phraseIndex + 1, true)) > -1)
			{
				if (AppCore.CancelConversion)
				{
					return false;
				}

				if (phrase.Length > (phraseIndex - 1) && phrase.GetFirstCharOtherThanSpace(phraseIndex - 1) == '*')
				{
					int asteriskIndex = phrase.LastIndexOf('*', phraseIndex);

					phrase = phrase.Remove(asteriskIndex, 1);
					DereferenceRefParamUpdatePhraseAndIndex(ref phrase, asteriskIndex, replacementText);
					replacementOccurred = true;
				}
			}
			return replacementOccurred;
		}

		public static bool RemovePreviousReferenceParamAsterisksExceptMemberAccess(ref string phrase, string replacementText)
		{
			bool replacementOccurred = false;

			int phraseIndex = -1;
			while ((phraseIndex = phrase.IndexOf(replacementText, phraseIndex + 1, true)) > -1)
			{
				if (AppCore.CancelConversion)
				{
					return false;
				}
				if (phrase.Length > (phraseIndex - 1) && phrase.GetFirstCharOtherThanSpace(phraseIndex - 1) == '*')
				{
					// An occurrence followed by '[' or '.' is skipped, and so is one whose
					// asterisk is multiplication; the search then moves on to the next occurrence.
					if (phraseIndex + replacementText.Length < phrase.Length)
					{
						char nextChar = phrase[phraseIndex + replacementText.Length];
						if (nextChar == '[')
						{
							continue;
						}
						if (nextChar == '.')
						{
							continue;
						}
					}

					int asteriskIndex = phrase.LastIndexOf('*', phraseIndex);

					if (IsAsteriskNotDereference(phrase, asteriskIndex))
					{
						continue;
					}

					phrase = phrase.Remove(asteriskIndex, 1);
					DereferenceRefParamUpdatePhraseAndIndex(ref phrase, asteriskIndex, replacementText);
					replacementOccurred = true;
				}
			}
			return replacementOccurred;
		}

		/// <summary>
		/// Judges from the nearest non-space character before the asterisk. After '(', '*', '+',
		/// ',', '-', '/', '=' or '[', or at position 0, the asterisk is a prefix and the result is
		/// false. After a digit, after ']', or after a group that follows an operator-delimiter
		/// character, it is treated as a binary operator.
		/// </summary>
		private static bool IsAsteriskNotDereference(String phrase, int asteriskIndex)
		{
			if (asteriskIndex > 0)
			{
				char indexCharacter = phrase.GetFirstCharOtherThanSpace(asteriskIndex - 1);

				switch (indexCharacter)
				{
					case '(':
					case '*':
					case '+':
					case ',':
					case '-':
					case '/':
					case '=':
					case '[':
						return false;
				}

				if (indexCharacter.IsOperatorDelimiterChar())
				{
					// The text before the asterisk is checked against "return" so that "return *p"
					// still counts as a dereference.
					if (phrase.Substring(0, asteriskIndex).Trim() != "return")
					{
						return true;
					}
				}
				else if (char.IsDigit(indexCharacter))
				{
					return true;
				}

				if (indexCharacter == ']')
				{
					return true;
				}

				if (indexCharacter == ')')
				{
					// For "f(x) * p", the group's opening parenthesis is found, and the character
					// before it decides the case.
					int closeParenIndex = phrase.LastIndexOf(')', asteriskIndex - 1);
					int openParenIndex = phrase.GetPreviousDelineationIndex(closeParenIndex);
					if (openParenIndex > 0 && phrase[openParenIndex - 1].IsOperatorDelimiterChar())
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// index is where the removed mark was, so the name now starts there. For "(*X).Y" with the
		/// asterisk at 1, the phrase is "(X).Y" and x is 0. The parentheses are dropped to give
		/// "X.Y", x becomes -1, and no AddDelineationArgsBody call follows.
		/// </summary>
		private static void DereferenceRefParamUpdatePhraseAndIndex(ref string phrase, int index, string replacementText)
		{
			int x = index - 1;
			if (x > -1)
			{
				if (phrase[x] == '(')
				{
					int closeParenIndex = phrase.GetNextDelineationIndex(x);
					if (closeParenIndex > -1)
					{
						string varName = phrase.GetDelineatedPhrase(x, closeParenIndex);
						if (varName == replacementText)
						{
							//in the case of (*X).Y, don't allow it to become X.argValue.Y; just get rid of '(' ')'
							bool removeParensOnly = false;

							//don't allow ( *X).Y to become X.argValue.Y but instead just get rid of ( )
							if (x > 0)
							{
								char prevChar = phrase.GetFirstCharOtherThanSpace(x - 1);
								// When the '(' follows an identifier-like character, as in "f(X)",
								// the parentheses belong to a call and are kept.
								if ((!prevChar.IsOperatorDelimiterChar()) && (!char.IsDigit(prevChar)) && prevChar != '_' && prevChar != '>' && prevChar != ')' && prevChar != ']') //<- extra delineators of phrase
								{
									//here we have to check for the case of ( (*X).Y ) that we don't create ( X.argValue.Y ) so well...
									//we know the prev char a valid member name so we need to check for a case when starting char with space is '(' so we know it's ' (' which we wanted
									//in which case the startindex of that should start with '(' for it to be the exact match, so it's this something like: ( (*X).Y ) -> ( X.argValue.Y )
									//that we want to avoid
									if (prevChar == '(' && closeParenIndex + 1 < phrase.Length && phrase[closeParenIndex + 1] == ')')
									{
										// For "((X))", an outer pair whose closing ')' comes right
										// after the inner one is removed as well, and every
										// position shifts back by one.
										int extraOpenParen = phrase.LastIndexOf(prevChar, x - 1);
										if (extraOpenParen > 0)
										{
											char cleanupPrevChar = phrase.GetFirstCharOtherThanSpace(extraOpenParen - 1);
											if ((!cleanupPrevChar.IsOperatorDelimiterChar()) && char.IsDigit(cleanupPrevChar) == false && cleanupPrevChar != '_' && cleanupPrevChar != '>' && cleanupPrevChar != ')' && cleanupPrevChar != ']') //<- extra delineators of phrase
											{
												int extraClosingParen = phrase.GetNextDelineationIndex(extraOpenParen);
												if (phrase.IndexOf(')', closeParenIndex + 1) == extraClosingParen)
												{
													phrase = phrase.Remove(extraClosingParen, 1);
													phrase = phrase.Remove(extraOpenParen, 1);
													x--;
													index--;
													closeParenIndex--;
												}
											}
										}
									}
									removeParensOnly = true;
								}
							}
							else
							{
								//go ahead and remove those parens since an expression (*X).Y would be invalid C# at index 0 most likely won't be perfect but the only
								//time we hit this is when ( and ) at index 0 which means end of string on right so it should work for what we need and what was intended.
								removeParensOnly = true;
							}

							if (removeParensOnly)
							{
								phrase = phrase.Remove(closeParenIndex, 1);
								phrase = phrase.Remove(x, 1);

								x--;
								index--;
							}
						}
					}
				}

				// Nothing is appended when the name is indexed or called, or when it already
				// follows '.', '(' or '['.
				if (x > -1 && phrase[index] != '[' && phrase[index] != '(' && phrase[x] != '.' && phrase[x] != '(' && phrase[x] != '[')
				{
					phrase = phrase.AddDelineationArgsBody(index);
				}
				phrase = phrase.FixOperatorSpacing();
			}
		}

		/// <summary>
		/// Drops trailing asterisks from generic type arguments, so "List&lt;Node *&gt;" becomes
		/// "List&lt;Node&gt;". Only a trailing '*' counts: "Map&lt;A*, B&gt;" ends in 'B' and is
		/// left as it is.
		/// </summary>
		public static void RemoveTypeArgumentPointers(ref string phrase)
		{
			int openAngle = -1;
			while ((openAngle = phrase.IndexOf('<', openAngle + 1)) > -1)
			{
				if (AppCore.CancelConversion)
				{
					return;
				}
				int closeAngle = phrase.GetClosingAngleBracketIndex(openAngle);
				if (closeAngle > -1)
				{
					string typeArguments = phrase.GetDelineatedPhrase(openAngle, closeAngle);
					if (typeArguments.Length > 0 && typeArguments.EndsWith('*'))
					{
						typeArguments = typeArguments.TrimEnd('*', ' ');
						phrase = phrase.Substring(0, openAngle + 1) + typeArguments + phrase.Substring(closeAngle);
					}
				}
			}
		}

		/// <summary>
		/// This is the ampersand counterpart of RemovePreviousReferenceParamAsterisks: every
		/// '&amp;' before replacementText is removed unconditionally.
		/// </summary>
		private static bool RemovePreviousRefParamAmpersands(ref string phrase, string replacementText)
		{
			bool replacementOccurred = false;

			int phraseIndex = -1;
			while ((phraseIndex = phrase.IndexOf(replacementText, phraseIndex + 1, true)) > -1)
			{

				if (AppCore.CancelConversion)
				{
					return false;
				}
				if (phrase.Length > (phraseIndex - 1) && phrase.GetFirstCharOtherThanSpace(phraseIndex - 1) == '&')
				{
					int ampIndex = phrase.LastIndexOf('&', phraseIndex);

					phrase = phrase.Remove(ampIndex, 1);
					DereferenceRefParamUpdatePhraseAndIndex(ref phrase, ampIndex, replacementText);
					replacementOccurred = true;
				}
			}
			return replacementOccurred;
		}

		public static void HandleReferenceParameterDereference(ref string phrase, string replacementText, string replType, bool parameterPassedAlongAsRefParamIdentifierInPhrase, bool isTypeSpecifier, bool isScalarParameter, string key, List<string> parameters, int paramIndex, bool applyConverterUserNotes)
		{
			// The non-short-circuit '|' makes the asterisk removal run, and edit the phrase, even
			// when isScalarParameter is already true.
			if (!parameterPassedAlongAsRefParamIdentifierInPhrase && !isTypeSpecifier && (RemovePreviousReferenceParamAsterisks(ref phrase, replacementText) | isScalarParameter))
			{
				int foundIndex;
				if (isScalarParameter && CSharpToPythonParameterModifiers.RemoveRefParamScalar(replacementText, parameters, paramIndex, replType, phrase, applyConverterUserNotes, out foundIndex))
				{
					int replaceCharsLength = 1 + key.FirstNonMatchingIndex("][");
					if (foundIndex > replaceCharsLength)
					{
						// The number of "[]" pairs is foundIndex minus replaceCharsLength. With
						// foundIndex 3 and replaceCharsLength 1, for example, two pairs are
						// inserted after key. The early return skips the error report below.
						phrase = phrase.ReplaceAll(key + " " + replacementText, key + "[]".Repeat(foundIndex - replaceCharsLength) + " " + replacementText);
						return;
					}
				}

				// A type that contains matching parentheses gets the pointer-to-value-type error.
				if (replType.HasMatchingParens())
				{
					ErrorLogger.ReportError(ProgressStatus.NoEquivalentToPointersToValueTypes);
				}
			}
		}

		/// <summary>
		/// Mirrors HandleRefParamRemoveAsteriskDereference for an '&amp;' prefix, moving
		/// openParenIndex and index the same way. A true result from
		/// RemoveRefParamAmpReferenceIfAllowed leaves the ampersand in place and makes this method
		/// return false.
		/// </summary>
		public static bool SpecialReferenceParameterAmpDereferenceConversion(ref string phrase, string addChar, ref int openParenIndex, ref int index)
		{
			if (openParenIndex > 0 && phrase.GetFirstCharOtherThanSpace(openParenIndex - 1) == '&')
			{
				int ampIndex = phrase.LastIndexOf('&', openParenIndex);
				if (RemoveRefParamAmpReferenceIfAllowed(phrase, ampIndex))
				{
					return false;
				}

				phrase = phrase.Remove(ampIndex, 1);
				DereferenceRefParamUpdatePhraseAndIndex(ref phrase, ampIndex, addChar);

				if (index >= phrase.Length)
				{
					openParenIndex = phrase.IndexOf(addChar);
				}
				else
				{
					openParenIndex = phrase.IndexOf(addChar, index);
				}

				index = openParenIndex + addChar.Length;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true when the '&amp;' should be kept. It uses the same preceding-character rules
		/// as IsAsteriskNotDereference, plus two extra cases.
		/// </summary>
		private static bool RemoveRefParamAmpReferenceIfAllowed(string phrase, int index)
		{
			if (index > 0)
			{
				//&>
				if (phrase[index - 1] == '&')
				{
					// A second '&' directly before this one means "&&", which is never an
					// address-of.
					return true;
				}

				char indexCharacter = phrase.GetFirstCharOtherThanSpace(index - 1);

				switch (indexCharacter)
				{
					case '(':
					case '*':
					case '+':
					case ',':
					case '-':
					case '/':
					case '=':
					case '[':
						return false;
				}

				if (indexCharacter.IsOperatorDelimiterChar())
				{
					if (phrase.Substring(0, index).Trim() != "return")
					{
						return true;
					}
				}
				else if (char.IsDigit(indexCharacter))
				{
					return true;
				}

				if (indexCharacter == ']')
				{
					return true;
				}

				if (indexCharacter == ')')
				{
					int closeParenIndex = phrase.LastIndexOf(')', index - 1);
					int openParenIndex = phrase.GetPreviousDelineationIndex(closeParenIndex);
					if (openParenIndex > 0 && phrase[openParenIndex - 1].IsOperatorDelimiterChar())
					{
						return true;
					}
				}
			}

			// This check also runs when index is 0. An '&' followed by a space, as in "a & b", is
			// kept; index + 1 must be inside the phrase.
			if (phrase[index + 1] == ' ')
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes the '&amp;' before each occurrence of replacementText. If any were removed, it
		/// reports a references-to-value-types error when the type contains matching parentheses.
		/// </summary>
		public static void RefParamAmpersandConversionForReferenceParameterVariables(ref string phrase, string replacementText, string replType, string typeName)
		{
			if (RemovePreviousRefParamAmpersands(ref phrase, replacementText))
			{
				if (replType.HasMatchingParens())
				{
					ErrorLogger.ReportError(ProgressStatus.NoEquivalentToReferencesToValueTypes);
				}
				else
				{
					// Otherwise a named type, with leading asterisks stripped, that
					// ClassDefinedInTranslation recognises gets the references-to-variables error
					// instead.
					if (typeName.Length > 0 && DorbevoJavaToPythonLogic.MatchHelpers.ClassDefinedInTranslation(typeName.TrimStart('*')))
					{
						ErrorLogger.ReportError(ProgressStatus.NoEquivalentToReferencesToVariables);
					}
				}
			}
		}
	}
}
