using System;
using System.Collections.Generic;
using System.Text;
using CPlusToPythonLogic;

public static partial class SourcePreparation
{
	private static void ConvertSmartPointers(ref string line, ref string secondLine)
	{
		if (line.IndexOf('=') > -1)
		{
			// Respells each comparison against true, false and nullptr into one spaced form, so
			// later token searches see a single shape. The three steps for each operator must run
			// in this order. For "x ==true" the first step yields "x  == true" with two spaces,
			// and the second step collapses that to "x == true".
			line = line.ReplaceOutsideLiterals("==true", " == true", true, true);
			line = line.ReplaceOutsideLiterals("  == true", " == true", true, true);
			line = line.ReplaceOutsideLiterals(" ==true", " == true", true, true);
			line = line.ReplaceOutsideLiterals("!=true", " != true", true, true);
			line = line.ReplaceOutsideLiterals("  != true", " != true", true, true);
			line = line.ReplaceOutsideLiterals(" !=true", " != true", true, true);
			line = line.ReplaceOutsideLiterals("==false", " == false", true, true);
			line = line.ReplaceOutsideLiterals("  == false", " == false", true, true);
			line = line.ReplaceOutsideLiterals(" ==false", " == false", true, true);
			line = line.ReplaceOutsideLiterals("!=false", " != false", true, true);
			line = line.ReplaceOutsideLiterals("  != false", " != false", true, true);
			line = line.ReplaceOutsideLiterals(" !=false", " != false", true, true);
			line = line.ReplaceOutsideLiterals("==nullptr", " == nullptr", true, true);
			line = line.ReplaceOutsideLiterals("  == nullptr", " == nullptr", true, true);
			line = line.ReplaceOutsideLiterals(" ==nullptr", " == nullptr", true, true);
			line = line.ReplaceOutsideLiterals("!=nullptr", " != nullptr", true, true);
			line = line.ReplaceOutsideLiterals("  != nullptr", " != nullptr", true, true);
			line = line.ReplaceOutsideLiterals(" !=nullptr", " != nullptr", true, true);
			// Applies the same normalisation to size() compared with zero, e.g. "v.size()==0"
			// becomes "v.size() == 0".
			line = line.ReplaceOutsideLiterals("size()==0", "size() == 0", true, true);
			line = line.ReplaceOutsideLiterals("size() ==0", "size() == 0", true, true);
			line = line.ReplaceOutsideLiterals("size()== 0", "size() == 0", true, true);
			line = line.ReplaceOutsideLiterals("size()!=0", "size() != 0", true, true);
			line = line.ReplaceOutsideLiterals("size() !=0", "size() != 0", true, true);
			line = line.ReplaceOutsideLiterals("size()!= 0", "size() != 0", true, true);
		}
		// Only the greater-than form is normalised here, and the character test skips these three
		// replacements on lines without '>'.
		if (line.IndexOf('>') > -1)
		{
			line = line.ReplaceOutsideLiterals("size()>0", "size() > 0", true, true);
			line = line.ReplaceOutsideLiterals("size() >0", "size() > 0", true, true);
			line = line.ReplaceOutsideLiterals("size()> 0", "size() > 0", true, true);
		}
		// The member-access form is removed before the bare form is replaced. In the other order
		// "obj.shared_from_this()" would become "obj." followed by the this keyword, instead of
		// just "obj".
		line = line.ReplaceOutsideLiterals(".shared_from_this()", "", true, true);
		line = line.ReplaceOutsideLiterals("shared_from_this()", CppKeywordNames.ThisWord, true, true);

		// Each listed smart pointer name is searched as a whole word outside literals. The search
		// restarts one character past the last hit because each rewrite changes the line at that
		// spot. A name not followed by '<' is left as it is.
		foreach (string allocator in SmartPointerTypes)
		{
			int pos = -1;
			while ((pos = line.IndexOfWordInCode(allocator, pos + 1, true)) > -1)
			{
				if (AppCore.CancelFlag)
					return;

				int afterName = pos + allocator.Length;
				if (line.NextNonSpaceCharacter(afterName) == '<')
				{
					int openAngle = line.IndexOf('<', afterName);
					int closeAngle = BracketMatching.ClosingAngleBracketIndex(line, openAngle);
					if (closeAngle > -1)
					{
						string typeArgument = BracketMatching.TextInsideBrackets(line, openAngle, closeAngle);

						// When the closing '>' is the last character, nothing follows the type and
						// the line is left unchanged.
						if (closeAngle < line.Length - 1)
						{
							if (line.NextNonSpaceCharacter(closeAngle + 1) == '(')
							{
								int openParen = line.IndexOf('(', closeAngle + 1);
								int closeParen = BracketMatching.ClosingBracketIndex(line, openParen);
								if (closeParen > -1)
								{
									string arguments = BracketMatching.TextInsideBrackets(line, openParen, closeParen);
									// A construction such as T<Foo>(a, b) is replaced, from the
									// type name through the closing parenthesis, by the inner
									// argument text "a, b".
									line = line.ReplaceCharactersAt(pos, 1 + closeParen - pos, arguments);
								}
							}
							else
							{
								string identifier = IdentifierScanner.ReadQualifiedIdentifier(line, closeAngle + 1);
								if (identifier.Length > 0)
								{
									// The identifier text is searched again from after the '>' to
									// get its position, which the insertions below depend on.
									int identifierStart = line.IndexOfInCode(identifier, closeAngle + 1, true);
									int identifierEnd = identifierStart + identifier.Length;
									if (identifierEnd < line.Length - 1 && line.NextNonSpaceCharacter(identifierEnd) == '(')
									{
										int initOpen = line.IndexOf('(', identifierEnd);
										int initClose = BracketMatching.ClosingBracketIndex(line, initOpen);
										if (initClose > -1)
										{
											string initializer = BracketMatching.TextInsideBrackets(line, initOpen, initClose);
											// An initializer such as "new Foo" without a call gets
											// "()" appended in both the line and the local copy.
											// initClose then moves by two so the replacement below
											// still covers the closing parenthesis.
											if (initializer.HasTokenAt(0, "new ", false, true))
											{
												if (!initializer.EndsWith(')'))
												{
													line = line.Insert(initClose, "()");
													initializer += "()";
													initClose += "()".Length;
												}
												int ctorOpen = initializer.IndexOf('(');
												int ctorClose = BracketMatching.ClosingBracketIndex(initializer, ctorOpen);
												// The rewrite applies only when the constructor's
												// parentheses end the initializer, so "new Foo(1)"
												// qualifies but "new Foo(1) + x" does not. Traced:
												// "P<Foo> f(new Foo(1));" becomes "P<Foo> f = new
												// Foo(1);", and the next step turns it into "Foo f =
												// new Foo(1);".
												if (ctorClose == initializer.Length - 1)
												{
													int newLength = "new ".Length;
													string constructedType = initializer.Substring(newLength, ctorOpen - newLength);
													string ctorArguments = BracketMatching.TextInsideBrackets(initializer, ctorOpen, ctorClose);
													line = line.ReplaceCharactersAt(initOpen, initClose - initOpen + 1, " = new " + constructedType + "(" + ctorArguments + ")");
												}
											}
										}

										// The type is shortened last because every edit above lies
										// to the right of closeAngle, so pos and closeAngle still
										// mark the template text.
										line = line.ReplaceCharactersAt(pos, 1 + closeAngle - pos, typeArgument);
									}
									else
									{
										// A declared name without an initializer becomes a raw
										// pointer by inserting '*' in front of it. identifierEnd
										// moves by one so it stays just after the name.
										line = line.Insert(identifierStart, "*");
										identifierEnd++;

										// For a declarator list, each further name is starred
										// while it is followed by ',', ';' or '='. The walk stops
										// after a name followed by ';' or '=', or at anything that
										// is not a plain name. Traced: "P<Foo> a, b;" becomes
										// "P<Foo> *a, *b;" and then "Foo *a, *b;".
										if (identifierEnd < line.Length && line.NextNonSpaceCharacter(identifierEnd) == ',')
										{
											while (true)
											{
												if (AppCore.CancelFlag)
													return;

												int commaPos = line.IndexOf(',', identifierEnd);
												string nextIdentifier = IdentifierScanner.ReadSimpleIdentifier(line.Substring(commaPos + 1).TrimStart(), 0);
												if (nextIdentifier.Length == 0)
													break;

												// identifierStart is found again in the full line
												// after the comma, because the name was read from a
												// trimmed substring whose offsets differ from the
												// line.
												identifierStart = line.IndexOfExact(nextIdentifier, commaPos + 1);
												identifierEnd = identifierStart + nextIdentifier.Length;
												if (identifierEnd == line.Length)
													break;

												char following = line.NextNonSpaceCharacter(identifierEnd);
												if (following != ',' && following != ';' && following != '=')
													break;

												line = line.Insert(identifierStart, "*");
												identifierEnd++;
												if (following != ',')
													break;
											}
										}

										line = line.ReplaceCharactersAt(pos, 1 + closeAngle - pos, typeArgument);
									}
								}
								else
								{
									// With no name after the '>', as in a cast or a template
									// argument, the type becomes a pointer, so "P<Foo>" turns into
									// "Foo*".
									line = line.ReplaceCharactersAt(pos, 1 + closeAngle - pos, typeArgument + "*");
								}
							}
						}
					}
				}
			}
		}

		// A make-shared call keeps its parenthesised arguments. Only the function name and its
		// angle part are replaced, so F<Foo>(1, 2) becomes "new Foo(1, 2)".
		foreach (string allocateCall in MakeSharedFunctions)
		{
			int callPos = -1;
			while ((callPos = line.IndexOfWordInCode(allocateCall, callPos + 1, true)) > -1)
			{
				if (AppCore.CancelFlag)
					return;

				int afterCall = callPos + allocateCall.Length;
				if (line.NextNonSpaceCharacter(afterCall) == '<')
				{
					int angleOpen = line.IndexOf('<', afterCall);
					int angleClose = BracketMatching.ClosingAngleBracketIndex(line, angleOpen);
					if (angleClose > -1)
					{
						string allocatedType = BracketMatching.TextInsideBrackets(line, angleOpen, angleClose);
						line = line.ReplaceCharactersAt(callPos, 1 + angleClose - callPos, "new " + allocatedType);
					}
				}
			}
		}

		int castPos = -1;
		// Each "(string)" cast directly in front of a string literal is removed. The search then
		// resumes at the literal's end so quoted text is skipped, and an unterminated literal (-1)
		// ends the loop. Example: (string)"abc" becomes "abc".
		while ((castPos = line.IndexOfInCode("(string)\"", castPos + 1, false)) > -1)
		{
			if (AppCore.CancelFlag)
				return;

			line = line.Remove(castPos, "(string)".Length);
			castPos = line.StringLiteralEnd(castPos);
			if (castPos == -1)
				break;
		}

		// A pointer-to-pointer written with a space, "* *", is joined. "struct" or "class" after
		// "new" is dropped, so "new struct S" becomes "new S".
		line = line.ReplaceOutsideLiterals("* *", "**", true, true);
		line = line.ReplaceToken("new struct ", "new ", true, true);
		line = line.ReplaceToken("new class ", "new ", true, true);

		// The '_' test is a quick filter. The predefined macros listed here leave the line
		// unchanged and only add a converter note.
		if (line.IndexOf('_') > -1)
		{
			if (line.IndexOfWordInCode("__LINE__", 0, true) > -1 || line.IndexOfWordInCode("__FILE__", 0, true) > -1 || line.IndexOfWordInCode("__DATE__", 0, true) > -1 || line.IndexOfWordInCode("__TIME__", 0, true) > -1 || line.IndexOfWordInCode("__TIMESTAMP__", 0, true) > -1 || line.IndexOfWordInCode("__STDC__", 0, true) > -1)
				ConversionProgress.AddConverterComment(ConversionIssueKind.NoEquivalentToTheFollowingMacro);
			else if (line.IndexOfWordInCode("__cplusplus", 0, true) > -1 || line.IndexOfWordInCode("__AVX__", 0, true) > -1 || line.IndexOfWordInCode("__COUNTER__", 0, true) > -1 || line.IndexOfWordInCode("__FUNCSIG__", 0, true) > -1 || line.IndexOfWordInCode("__FUNCDNAME__", 0, true) > -1)  // the macros __cplusplus, __AVX__, __COUNTER__, __FUNCSIG__, and __FUNCDNAME__ are not converted
				ConversionProgress.AddConverterComment(ConversionIssueKind.NoEquivalentToTheFollowingMacro);
			if (line.IndexOfWordInCode("__FUNCTION__", 0, true) > -1)
			{
				// __FUNCTION__ is replaced with a reflection call giving the method name only when
				// ConverterLanguages.IsCppToCSharp holds. For any other target it gets the same
				// note as the other macros.
				if (ConverterLanguages.IsCppToCSharp)
					line = line.ReplaceToken("__FUNCTION__", "System.Reflection.MethodBase.GetCurrentMethod().Name", true, true);
				else
					ConversionProgress.AddConverterComment(ConversionIssueKind.NoEquivalentToTheFollowingMacro);
			}
		}

		// far and near qualifiers after the new keyword are dropped, in lower or upper case, and
		// only when written with exactly one space on each side.
		line = line.ReplaceOutsideLiterals(CppKeywordNames.NewWord + " far ", CppKeywordNames.NewWord + " ", true, true);
		line = line.ReplaceOutsideLiterals(CppKeywordNames.NewWord + " FAR ", CppKeywordNames.NewWord + " ", true, true);
		line = line.ReplaceOutsideLiterals(CppKeywordNames.NewWord + " near ", CppKeywordNames.NewWord + " ", true, true);
		line = line.ReplaceOutsideLiterals(CppKeywordNames.NewWord + " NEAR ", CppKeywordNames.NewWord + " ", true, true);

		// Only lines that begin with "typename " are rewritten.
		if (line.StartsWithExact("typename "))
			line = line.ReplaceOutsideLiterals("typename ", "", false, true);

		if (line.IndexOf('_') > -1)
			line = line.ReplaceToken("__super", CppReservedWords.SuperReservedWord, true, true);

		// The S prefix in front of a string literal is removed, leaving a plain literal.
		line = line.ReplaceToken("S\"", "\"", true, true);

		if (line.IndexOf('(') > -1)
		{
			string parenthesizedKeyword = "(" + CppKeywordNames.VoidWord + ")";
			// "( void )" is first narrowed to "(void)" so the loop sees one spelling. After '=',
			// '(' or ',' the group is taken as a cast and removed whole, so "x = (void)g()"
			// becomes "x = g()". Otherwise only the word inside goes, so "int f(void)" becomes
			// "int f()". An occurrence at index zero is left alone.
			line = line.ReplaceOutsideLiterals("( " + CppKeywordNames.VoidWord + " )", parenthesizedKeyword, true, true);
			int keywordPos = -1;
			while ((keywordPos = line.IndexOfInCode(parenthesizedKeyword, keywordPos + 1, true)) > -1)
			{
				if (AppCore.CancelFlag)
					return;
				if (keywordPos > 0)
				{
					char preceding = line.PreviousNonSpaceCharacter(keywordPos - 1);
					if (preceding == '=' || preceding == '(' || preceding == ',')
						line = line.Remove(keywordPos, parenthesizedKeyword.Length);
					else
						line = line.Remove(keywordPos + 1, parenthesizedKeyword.Length - 2);
				}
			}
		}

		// endl becomes a newline string literal. nullptr and __nullptr become the null reserved
		// word, so the reversed-comparison pass below finds them.
		line = line.ReplaceToken("endl", "\"\\n\"", true, true);
		line = line.ReplaceToken("nullptr", CppReservedWords.NullReservedWord, true, true);
		line = line.ReplaceToken("__nullptr", CppReservedWords.NullReservedWord, true, true);

		// A comparison with null on the left is turned around. Traced: in "if (null == p)" the
		// right operand "p" is read and the text from after "null" through "p" is removed, giving
		// "if (null)". Then "p == " is inserted before null, giving "if (p == null)".
		if (line.Contains("=="))
		{
			int nullPos = -1;
			while ((nullPos = line.IndexOfWordInCode(CppReservedWords.NullReservedWord, nullPos + 1, true)) > -1)
			{
				if (AppCore.CancelFlag)
					return;
				int afterNull = nullPos + CppReservedWords.NullReservedWord.Length;
				if (afterNull < line.Length && line.HasTokenAt(afterNull, "==", true, true))
				{
					int equalsPos = line.IndexOfExact("==", afterNull);
					// The operand search starts at the second '=' of "==", which is equalsPos + 1.
					string operand = ExpressionHelper.GetRightOperand(line, equalsPos + 1, PrecedenceGroup.None).Trim();
					int operandEnd = line.IndexOfExact(operand, equalsPos + 1) + operand.Length;
					line = line.Remove(afterNull, operandEnd - afterNull);
					line = line.Insert(nullPos, operand + " == ");
				}
			}
		}

		if (line.IndexOf('(') > -1)
		{
			// The four spacings of new(nothrow) are each reduced to the new word followed by one
			// space.
			if (line.IndexOfWordInCode("nothrow", 0, true) > -1)
			{
				line = line.ReplaceToken(CppKeywordNames.NewWord + " ( nothrow )", CppKeywordNames.NewWord + " ", true, true);
				line = line.ReplaceToken(CppKeywordNames.NewWord + " (nothrow)", CppKeywordNames.NewWord + " ", true, true);
				line = line.ReplaceToken(CppKeywordNames.NewWord + "( nothrow )", CppKeywordNames.NewWord + " ", true, true);
				line = line.ReplaceToken(CppKeywordNames.NewWord + "(nothrow)", CppKeywordNames.NewWord + " ", true, true);
				CodeTextScanning.TidyMacroDefinitionSpacing(ref line);
			}
		}

		if (line.IndexOf('<') > -1)
		{
			// void used as a template argument is removed, with the arguments split at top-level
			// commas. When void is first and only voids follow, the whole angle group goes, so
			// "F<void>" becomes "F". When voids come only after other arguments, just those others
			// remain, so "F<int, void>" becomes "F<int>". When any other argument follows a void,
			// the group is left unchanged.
			int keywordIndex = -1;
			while ((keywordIndex = line.IndexOfWordInCode(CppKeywordNames.VoidWord, keywordIndex + 1, true)) > -1)
			{
				if (AppCore.CancelFlag)
					return;

				if (BracketMatching.IsInsideBracket(line, keywordIndex, BracketShape.Angle))
				{
					int argumentsStart = BracketMatching.EnclosingBracketIndex(line, keywordIndex, BracketShape.Angle);
					if (argumentsStart > -1)
					{
						int argumentsEnd = BracketMatching.ClosingAngleBracketIndex(line, argumentsStart);
						if (argumentsEnd > -1)
						{
							// When the angle group closes the line and the line contains the
							// struct or class word, the whole scan stops and no void on the line
							// is removed.
							if (argumentsEnd == line.Length - 1 && (line.IndexOfWordInCode(CppKeywordNames.StructWord, 0, true) > -1 || line.IndexOfWordInCode(CppKeywordNames.ClassWord, 0, true) > -1))
								break;

							string arguments = BracketMatching.TextInsideBrackets(line, argumentsStart, argumentsEnd);
							string remaining = "";
							bool found = false;
							bool foundFirst = false;
							bool followedByOther = false;

							List<string> parts = CodeTextScanning.SplitAtTopLevel(arguments, ',', false);

							for (int partIndex = 0; partIndex < parts.Count; partIndex++)
							{
								string part = parts[partIndex].Trim();
								if (part == CppKeywordNames.VoidWord)
								{
									found = true;
									if (partIndex == 0)
										foundFirst = true;
								}
								else
								{
									if (found)
									{
										followedByOther = true;
										break;
									}
									else
									{
										if (remaining.Length > 0)
											remaining += ", ";
										remaining += part;
									}
								}
							}

							if (!followedByOther)
							{
								if (foundFirst)
									line = line.Remove(argumentsStart, 1 + argumentsEnd - argumentsStart);
								else
									line = line.ReplaceCharactersAt(argumentsStart + 1, argumentsEnd - argumentsStart - 1, remaining);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Handles the first __declspec on a line, but only when a matched '(' follows it. Explicit
	/// template instantiations are commented out. For non-Python targets, dllimport on a method
	/// declaration and deprecated become attributes. property with get= or put= is recorded in
	/// _items and the line replaced. Every other case drops the specifier and adds a note.
	/// </summary>
	private static void ConvertDeclspec(ref string line, StringBuilder output)
	{
		int declspecPos = line.IndexOfWordInCode("__declspec", 0, true);
		if (declspecPos > -1 && line.NextNonSpaceCharacter(declspecPos + "__declspec".Length) == '(')
		{
			int openParen = line.IndexOf('(', declspecPos);
			int closeParen = BracketMatching.ClosingBracketIndex(line, openParen);
			if (closeParen > -1)
			{
				// One space after the closing parenthesis is removed so that cutting the specifier
				// out leaves no gap. For example, "__declspec(dllexport) void f();" ends as "void
				// f();".
				if (closeParen + 1 < line.Length && line[closeParen + 1] == ' ')
					line = line.Remove(closeParen + 1, 1);

				bool handled = false;
				int declspecLength = 1 + closeParen - declspecPos;
				string kind = IdentifierScanner.ReadQualifiedIdentifier(line, openParen + 1);
				// Text before the specifier that is exactly "template class" marks an explicit
				// instantiation. The whole line is commented out, a note is added only for
				// dllimport and dllexport, and nothing else is done.
				if (line.Substring(0, declspecPos).Trim() == "template class")
				{
					line = CommentHandling.ToCommentedText(line);
					if (kind == "dllimport")
						ConversionProgress.AddConverterComment(ConversionIssueKind.NoNeedToImportTemplateClasses);
					else if (kind == "dllexport")
						ConversionProgress.AddConverterComment(ConversionIssueKind.NoNeedToExportTemplateClasses);
					return;
				}
				if (kind == "dllimport" && !ConverterLanguages.IsCppToPython)
				{
					// Only a declaration ending in ';' that still reads as a method signature
					// without the specifier gets the attribute, and the static word is added when
					// missing. So "__declspec(dllimport) int f(int);" becomes the DllImport
					// attribute followed by "static int f(int);". Any other dllimport falls to the
					// unhandled path below.
					if (line.EndsWith(';'))
					{
						string withoutDeclspec = line.Remove(declspecPos, declspecLength);
						if (Common.IsMethodSignature(withoutDeclspec, "", false, out _))
						{
							if (line.IndexOfWordInCode(CppKeywordNames.StaticWord, 0, true) > -1)
								line = line.IndentationWithCommentSlashes() + "[DllImport(<dll file name>)]" + withoutDeclspec.TrimStart();
							else
								line = line.IndentationWithCommentSlashes() + "[DllImport(<dll file name>)]" + CppKeywordNames.StaticWord + " " + withoutDeclspec.TrimStart();
							handled = true;
						}
					}
				}
				else if (kind == "deprecated" && !ConverterLanguages.IsCppToPython)
				{
					handled = true;
					string message;
					// A message is taken only from a second '(' inside the specifier's own
					// parentheses. For example, __declspec(deprecated("use g")) gives
					// [Obsolete("use g")]; without one the attribute gets empty parentheses.
					int messageParen = line.IndexOf('(', openParen + 1);
					if (messageParen > -1 && messageParen < closeParen)
						message = BracketMatching.TextInsideBrackets(line, messageParen);
					else
						message = "";
					line = line.IndentationWithCommentSlashes() + "[Obsolete(" + message + ")]" + line.Remove(declspecPos, declspecLength);
				}
				else if (kind == "property")
				{
					// The property name is the last qualified identifier once trailing ';', spaces
					// and square brackets are trimmed. Traced: "__declspec(property(get=GetX,
					// put=SetX)) int X;" yields arguments "get=GetX,put=SetX", getter "GetX",
					// setter "SetX" and name "X".
					string propertyName = IdentifierScanner.ReadQualifiedIdentifierBefore(line.TrimEnd(';', ' ', ']', '['), -1);
					if (propertyName.Length > 0)
					{
						int argumentsParen = line.IndexOf('(', openParen + 1);
						string arguments = BracketMatching.TrimmedTextInsideBrackets(line, argumentsParen).WithoutWhitespace();
						int getPos = arguments.IndexOfExact("get=");
						int putPos = arguments.IndexOfExact("put=");
						if (getPos > -1 || putPos > -1)
						{
							string getter;
							if (getPos > -1)
								getter = IdentifierScanner.ReadQualifiedIdentifier(arguments.Substring(getPos + "get=".Length), 0);
							else
								getter = "";
							string setter;
							if (putPos > -1)
								setter = IdentifierScanner.ReadQualifiedIdentifier(arguments.Substring(putPos + "put=".Length), 0);
							else
								setter = "";

							// A missing accessor is stored as an empty string, and the line text
							// becomes "ignore". If neither get= nor put= appears, or no name is
							// found, the unhandled path runs instead.
							_items.Add(new DeclspecPropertyInfo(getter, setter, propertyName));

							handled = true;
							line = "ignore";
						}
					}
				}

				if (!handled)
				{
					Copyright_LorriVik_g31._g33 = line;
					// Unhandled specifiers are cut out of the line and one general note is added.
					line = line.Remove(declspecPos, declspecLength);
					ConversionProgress.AddConverterComment(ConversionIssueKind.MostDeclSpecModifiersCannotBeConverted);
				}
			}
		}
	}

	/// <summary>
	/// Decides where a physical line holding more than one statement part should be broken.
	/// splitAfter gets the index of the first piece's last character, or -1 for no break.
	/// unclosedBrace gets the index of a '{' with no match on the line, and complete is set on
	/// several exits, including unmatched brackets. indents holds the indentation of open braces,
	/// pushed on lines starting with '{' and popped on lines starting with '}'.
	/// </summary>
	private static void FindStatementSplit(ref string line, string nextLine, List<string> lines, int lineIndex, ref int nextIndex, Stack<string> indents, bool inInitializer, out bool complete, out int splitAfter, out int unclosedBrace)
	{
		complete = false;
		splitAfter = -1;
		unclosedBrace = -1;

		string trimmed = line.TrimStart();
		// A lone brace only updates the indentation stack and never causes a split.
		if (trimmed == "{")
		{
			indents.Push(line.IndentationWithCommentSlashes());
			return;
		}
		if (trimmed == "}" || trimmed == "};")
		{
			if (indents.Count > 0)
				indents.Pop();
			return;
		}

		// A line that starts with '{' and has more text is broken right after the brace, so "{ x =
		// 1;" gives "{" and " x = 1;".
		if (trimmed.StartsWith('{'))
		{
			indents.Push(line.IndentationWithCommentSlashes());
			splitAfter = line.IndexOf('{');
			return;
		}
		// After a leading '}', "};" is broken after the ';'. Any other trailing text is split off
		// right after the brace, so "} else" gives "}" and " else". "} while" is the exception and
		// goes on to the checks below.
		if (trimmed.StartsWith('}'))
		{
			if (indents.Count > 0)
				indents.Pop();

			int closeBrace = line.IndexOf('}');
			if (closeBrace < line.Length - 1)
			{
				if (trimmed.NextNonSpaceCharacter(1) == ';')
				{
					splitAfter = closeBrace + 1;
					return;
				}
				else if (!line.Substring(closeBrace + 1).TrimStart().HasTokenAt(0, "while", false, true))
				{
					splitAfter = closeBrace;
					return;
				}
			}
		}

		if (inInitializer)
		{
			// Inside an initializer, a '}' found in code is moved to the next piece by breaking
			// just before it.
			int closingBrace = line.IndexOfInCode('}', 0);
			if (closingBrace > -1)
			{
				splitAfter = closingBrace - 1;
				return;
			}
			// A trailing comma is dropped when the next line starts with '}'. A line that starts
			// with '[' and whose final comma sits inside square brackets skips this and goes on to
			// the checks below.
			if (trimmed.EndsWith(','))
			{
				if (!trimmed.StartsWith('[') || !BracketMatching.IsInsideBracket(trimmed, trimmed.Length - 1, BracketShape.Square))
				{
					if (nextLine.StartsWith('}'))
						line = line.TrimEnd(',');
					return;
				}
			}
			else
			{
				// A leading comma on the next line is moved to the end of this one, keeping the
				// next line's indentation. So "a" followed by ", b" becomes "a," followed by "b".
				if (nextLine.StartsWith('}'))
					return;
				else if (nextLine.StartsWith(','))
				{
					line = line + ",";
					lines[nextIndex] = lines[nextIndex].IndentationWithCommentSlashes() + lines[nextIndex].TrimStart().TrimStart(',');
					return;
				}
			}
		}

		// statement starters and such
		int keywordLength = 0;
		// keywordLength marks a keyword or label after which the line is broken. hasCondition
		// marks a keyword whose parenthesised condition ends the first piece. Example: "else x =
		// 1;" breaks after "else", while "else if" is handled as a condition.
		bool hasCondition = false;
		string firstWord = IdentifierScanner.ReadQualifiedIdentifier(trimmed, 0);
		if (firstWord == CppKeywordNames.DoWord)
			keywordLength = CppKeywordNames.DoWord.Length;
		else if (firstWord == CppKeywordNames.TryWord)
			keywordLength = CppKeywordNames.TryWord.Length;
		else if (firstWord == CppKeywordNames.ElseWord)
		{
			if (trimmed.HasTokenAt(CppKeywordNames.ElseWord.Length, CppKeywordNames.IfWord, true, true))
				hasCondition = true;
			else
				keywordLength = CppKeywordNames.ElseWord.Length;
		}
		else if (firstWord == CppKeywordNames.IfWord)
		{
			// For "if consteval" the break comes just before the first '{', and with no brace
			// there is no break.
			if (OrdinalStringExtensions.StartsWithExact(trimmed, "if consteval"))
			{
				int bracePos = line.IndexOf('{');
				if (bracePos > -1)
				{
					splitAfter = bracePos - 1;
					return;
				}
				else
					return;
			}
			else
				hasCondition = true;
		}
		else if (firstWord == CppKeywordNames.ForWord || firstWord == CppKeywordNames.WhileWord || firstWord == CppKeywordNames.SwitchWord || firstWord == CppKeywordNames.CatchWord)
			hasCondition = true;
		else if (Common.IsTemplateHeader(line))
		{
			// A template header is broken after its closing '>', so "template<class T> void f();"
			// splits before " void". An unclosed '<' sets complete, and a '>' that ends the line
			// means no break. A requires clause stays with the header: the break follows its
			// parenthesised expression, or the constraint name and its angle arguments. For
			// example, in "template<class T> requires C<T> void f();" the break comes after
			// "C<T>".
			int angleOpen = line.IndexOf('<');
			int angleClose = BracketMatching.ClosingAngleBracketIndex(line, angleOpen);
			if (angleClose == -1)
			{
				complete = true;
				return;
			}
			else if (angleClose == line.Length - 1)
				return;
			else if (line.HasTokenAt(angleClose + 1, "requires ", true, true) || line.HasTokenAt(angleClose + 1, "requires(", true, true))
			{
				int afterRequires = line.IndexOfExact("requires", angleClose + 1) + "requires".Length;
				if (line.NextNonSpaceCharacter(afterRequires) == '(')
				{
					int requiresOpen = line.IndexOf('(', afterRequires);
					int requiresClose = BracketMatching.ClosingBracketIndex(line, requiresOpen);
					if (requiresClose > -1)
					{
						splitAfter = requiresClose;
						return;
					}
				}
				else
				{
					string constraint = IdentifierScanner.ReadQualifiedIdentifier(line, afterRequires);
					if (constraint.Length > -1)
					{
						int constraintEnd = line.IndexOfExact(constraint, afterRequires) + constraint.Length;
						if (line.NextNonSpaceCharacter(constraintEnd) == '<')
						{
							int constraintAngleOpen = line.IndexOf('<', constraintEnd);
							int constraintAngleClose = BracketMatching.ClosingAngleBracketIndex(line, constraintAngleOpen);
							if (constraintAngleClose > -1)
							{
								splitAfter = constraintAngleClose;
								return;
							}
						}
						else
						{
							splitAfter = constraintEnd;
							return;
						}
					}
				}
			}
			else
			{
				splitAfter = angleClose;
				return;
			}
		}
		else if (trimmed.HasTokenAt(0, CppKeywordNames.CaseWord, false, true))
		{
			// Each hit followed by another ':' moves the next search two characters on, which
			// passes scope operators. Traced: "case A::B: x = 1;" passes the "::" and stops at the
			// colon after B, so the piece is "case A::B:". A colon that ends the line means no
			// break.
			int colonPos = -1;
			while ((colonPos = line.IndexOfInCode(':', colonPos + 2)) > -1)
			{
				if (colonPos == line.Length - 1)
					return;
				if (line[colonPos + 1] != ':')
					break;
			}
			if (colonPos > -1)
				keywordLength = line.Substring(0, colonPos + 1).AsSpan().Trim().Length;
		}
		else if (line.IndexOf(':') > -1)
		{
			// Another colon marks a label or access section when no '?' comes before it and it is
			// not part of "::". The label must be a qualified identifier, as in "public: int x;",
			// or start and end with one of the listed access words. "import" is excluded.
			int colonIndex = trimmed.IndexOfInCode(':', 0);
			if (colonIndex > -1)
			{
				int questionPos = trimmed.IndexOf('?');
				if (questionPos == -1 || questionPos > colonIndex)
				{
					if (colonIndex == trimmed.Length - 1 || trimmed[colonIndex + 1] != ':')
					{
						string label = trimmed.Substring(0, colonIndex).TrimEnd();
						if (label != "import")
						{
							if (IdentifierScanner.IsQualifiedIdentifier(label))
								keywordLength = colonIndex + 1;
							else if (label.StartsWithExact(CppKeywordNames.PrivateWord + " ") || label.StartsWithExact(CppKeywordNames._g1039 + " ") || label.StartsWithExact(CppKeywordNames.ProtectedWord + " "))
							{
								if (label.EndsWithExact(" " + CppKeywordNames.PrivateWord) || label.EndsWithExact(" " + CppKeywordNames._g1039) || label.EndsWithExact(" " + CppKeywordNames.ProtectedWord))
									keywordLength = colonIndex + 1;
							}
						}
					}
				}
			}
		}

		if (hasCondition)
		{
			// The break follows the parenthesis matching the first '(' on the line, so "if (a) b =
			// 1;" gives "if (a)" and " b = 1;". A condition keyword with no '(' on a line not
			// ending in ';' sets complete.
			int conditionOpen = line.IndexOf('(');
			if (conditionOpen > -1)
			{
				int conditionClose = BracketMatching.ClosingBracketIndex(line, conditionOpen);
				if (conditionClose > -1 && conditionClose < line.Length)
				{
					splitAfter = conditionClose;
					return;
				}
				else
				{
					complete = true;
					return;
				}
			}
			else if (!line.EndsWith(';'))
			{
				complete = true;
				return;
			}
		}
		else if (keywordLength > 0)
		{
			// The break index adds the indentation length back, since keywordLength was measured
			// on the trimmed text. When nothing follows the keyword there is no break.
			if (trimmed.Length > keywordLength)
				splitAfter = line.IndentationWithCommentSlashes().Length + keywordLength - 1;
			return;
		}

		// find where the type ends - look for ';', '{' '}', '(' or '[' (as the starting point)

		int scanPos = -1;
		// Scans delimiter characters left to right, jumping over string and character literals and
		// over matched bracket groups. This way only top-level characters decide the break. An
		// unterminated string literal sets complete.
		while (scanPos < line.Length - 1 && (scanPos = line.IndexOfAny(DelimiterChars, scanPos + 1)) > -1)
		{
			if (AppCore.CancelFlag)
				return;

			if (line[scanPos] == '"')
			{
				scanPos = line.StringLiteralEnd(scanPos);
				if (scanPos == -1)
				{
					complete = true;
					return;
				}
			}
			else if (line[scanPos] == '\'')
			{
				int charEnd = line.CharLiteralEnd(scanPos);
				if (charEnd > -1)
					scanPos = charEnd;
			}
			else
			{
				if (line[scanPos] == ';')
				{
					// The first top-level ';' ends the statement, so "a = 1; b = 2;" breaks after
					// the first ';'. A ';' at the end of the line means no break.
					if (scanPos < line.Length - 1)
						splitAfter = scanPos;
					return;
				}

				else if (line[scanPos] == '}')
				{
					// A '}' in mid-line is moved to the next piece unless "while" follows it.
					if (scanPos < line.Length - 1 && !line.HasTokenAt(scanPos + 1, CppKeywordNames.WhileWord, true, true))
					{
						splitAfter = scanPos - 1;
						return;
					}
				}

				else if (line[scanPos] == '{')
				{
					// if this is an initializer or else anonymous function create, insert a DorbevoBraceInitializer since it doesn't convert that way
					if (BraceOpensBlock(line, line.Substring(0, scanPos).TrimEnd(), lines, lineIndex, out bool needsInitializer))
					{
						// A brace that BraceOpensBlock reports as opening a block goes to the next
						// piece together with everything after it.
						splitAfter = scanPos - 1;
						return;
					}
					else if (needsInitializer && !line.Substring(0, scanPos).TrimEnd().EndsWithExact(BraceInitializerMarker))
					{
						// When the brace needs an initializer marker, the marker is inserted once
						// before it. scanPos moves past the marker so it points at the brace
						// again.
						line = line.Insert(scanPos, BraceInitializerMarker);
						scanPos += BraceInitializerMarker.Length;
					}

					// The brace group is skipped whole. Without a match, its index goes to
					// unclosedBrace and complete is set.
					int braceStart = scanPos;
					scanPos = BracketMatching.ClosingBracketIndex(line, scanPos);
					if (scanPos == -1)
					{
						unclosedBrace = braceStart;
						complete = true;
						return;
					}
				}

				else if (line[scanPos] == '[')
				{
					// A "[[" attribute group that closes the line means no break. An unmatched '['
					// sets complete.
					bool isNestedAttribute = (scanPos + 1) < line.Length && line[scanPos + 1] == '[';
					scanPos = BracketMatching.ClosingSquareBracketIndex(line, scanPos);
					if (scanPos == -1)
					{
						complete = true;
						return;
					}
					else if (isNestedAttribute && scanPos == line.Length - 1)
					{
						return;
					}
				}

				else if (line[scanPos] == '(')
				{
					// The outer match is found first, and an unmatched '(' sets complete. The
					// nested groups inside are then checked for one followed by a body.
					int parenStart = scanPos;
					int parenEnd = BracketMatching.ClosingBracketIndex(line, scanPos);
					scanPos = parenEnd;
					if (scanPos == -1)
					{
						complete = true;
						return;
					}

					for (int sectionPos = parenStart; sectionPos < parenEnd; )   // loop through each parenthesis section to look for braces
					{
						if (AppCore.CancelFlag)
							return;

						// The loop stops when no further '(' lies before the outer closing
						// parenthesis.
						int next = ParenthesisSearch.NextOpeningParenthesis(line, sectionPos + 1, lines, lineIndex, out _);
						if (next == -1 || next >= parenEnd)
							break;

						sectionPos = next;

						int sectionClose = BracketMatching.ClosingBracketIndex(line, sectionPos);

						int afterSection;
						// A second parenthesised group right after the first, as in "f(a)(b) {",
						// is skipped too before the next character is checked.
						if (line.HasTokenAt(sectionClose + 1, '(', true))
						{
							int nextOpen = line.IndexOf('(', sectionClose + 1);
							int nextClose = BracketMatching.ClosingBracketIndex(line, nextOpen);
							if (nextClose <= -1)
								break;
							afterSection = nextClose + 1;
						}
						else
							afterSection = sectionClose + 1;

						char nextChar = line.NextNonSpaceCharacter(afterSection);
						if (nextChar == '{')
						{
							// When a single ':' before the enclosing parenthesis is followed only
							// by a qualified identifier, this group is not taken as a body start
							// and the loop moves on.
							if (BracketMatching.IsInsideBracket(line, scanPos - 1, BracketShape.Round, out int enclosingOpen))
							{
								int enclosingStart = BracketMatching.OpeningBracketIndex(line, enclosingOpen);
								if (enclosingStart > -1)
								{
									int colon = line.LastIndexOf(':', enclosingStart - 1);
									if (colon > 0 && line[colon - 1] != ':')
									{
										if (IdentifierScanner.IsQualifiedIdentifier(line.Substring(colon + 1, enclosingStart - colon - 1).Trim()))
											continue;
									}
								}
							}

							// A '{' after the group starts a body, so the break comes just before
							// that brace.
							int braceOpen = line.IndexOf('{', afterSection);
							splitAfter = braceOpen - 1;
							return;
						}
						else if (nextChar == '-' && line.HasTokenAt(afterSection, "->", true, true))
						{
							// A "->" after the group also leads to a body, and the break comes
							// just before the first '{' after it.
							int arrowBrace = line.IndexOf('{', afterSection);
							splitAfter = arrowBrace - 1;
							return;
						}
					}
				}
			}
		}

		// insert DorbevoBraceInitializer when needed

		if (nextLine.StartsWith('{'))
		{
			// Reached when the scan found no break. If the next line starts with '{' that is not a
			// block, the marker is appended once when needed and complete is set; a block brace
			// leaves complete false. A next line starting with '}' sets complete only when this
			// line holds a '{', and any other next line sets complete.
			if (!BraceOpensBlock(line, trimmed, lines, lineIndex, out bool needsInitializer))
			{
				if (needsInitializer && !line.EndsWithExact(BraceInitializerMarker))
				{
					line = line + BraceInitializerMarker;
				}

				complete = true;
				return;
			}
		}
		else if (nextLine.StartsWith('}'))
		{
			if (line.IndexOf('{') > -1)
			{
				complete = true;
				return;
			}
		}
		else
		{
			complete = true;
			return;
		}
	}
}
