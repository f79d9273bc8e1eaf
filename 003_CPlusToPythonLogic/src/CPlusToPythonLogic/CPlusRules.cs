/*
 * Rewrites C++ source text in place, one step at a time, ahead of a later conversion pass. The
 * per-line helpers take the current line by ref together with the shared fileLines list and edit
 * that list in place: consumed lines are overwritten with the sentinel "ignore", and new lines are
 * inserted right after the current index so the caller's walk reaches them later. Brace tracking
 * reports namespace, class and struct ends to a preprocessor tracker. Template lines get their
 * constraints moved into a requires clause, which is then checked. Comment handling carries its
 * in-comment state between lines through ref flags and the static MultilineCommentIndent, while
 * whole-file steps replace macro-like constants and merge C++ module partitions into their primary
 * module file.
 */
using System.Collections.Generic;

namespace CPlusToPythonLogic
{
	public static partial class CPlusRules
	{
		/// <summary>
		/// Runs once per line. Only a line that is exactly "{" after trimming opens a block, and
		/// only a line starting with "}" closes one; braces elsewhere in a line leave the depth and
		/// both stacks untouched. On a close it also handles the names after a typedef struct, then
		/// reports the new depth and any ending namespace or class line to the tracker.
		/// </summary>
		private static void UpdateBlockNesting(ref string line, PreProcessorStatementTracker PreProcessorStatementNumberChange, ref int nestingDepth, BlockStack<NamespaceBlock> namespaces, BlockStack<ClassOrStructBlock> classesAndStructs, List<string> fileLines, int currentLineIndex)
		{
			var lineTrimmed = line.Trim();

			if (lineTrimmed == "{")
			{
				// Every lone opening brace is reported to both stacks, whatever kind of block it
				// opens.
				nestingDepth++;
				classesAndStructs.OpenBlock();
				namespaces.OpenBlock();
			}
			else if (lineTrimmed.StartsWith('}'))
			{
				// Depth is clamped at zero, so an unmatched closing brace leaves it at 0 instead
				// of going negative.
				if (nestingDepth > 0)
				{
					nestingDepth--;
				}

				int endingClassOrStructLine;
				// The stack decides whether this brace ends a class or struct; if not, -1 is
				// reported as its ending line.
				if (classesAndStructs.IsClosingBlock)
				{
					classesAndStructs.CloseBlock(out var classOrStruct);
					endingClassOrStructLine = classOrStruct.LineIndex;
					// Handles the names that follow the closing brace of a typedef struct whose
					// recorded LineIndex is 0, when the brace line has no semicolon yet. A named
					// struct gets ";" appended here so its declaration ends at the brace, and the
					// aliases are re-emitted below as separate typedef lines.
					if (endingClassOrStructLine == 0 && classOrStruct.IsTypedef && !line.EndsWith(';'))
					{
						if (classOrStruct.Name.Length > 0)
						{
							line += ";";
						}

						// Following lines are trimmed and concatenated with no separator until the
						// text ends in ';', and each consumed line is overwritten with "ignore";
						// "Foo," and "*PFoo;" become "Foo,*PFoo;". If no line ever ends in ';',
						// every remaining line is consumed and nothing is inserted.
						var nextLines = "";
						for (var i = currentLineIndex + 1; i < fileLines.Count; i++)
						{
							nextLines += fileLines[i].Trim();
							fileLines[i] = "ignore";
							if (nextLines.EndsWith(';'))
							{
								nextLines = nextLines.TrimEnd(';', ' ');
								// Only semicolons and spaces after the brace means there are no
								// names to emit.
								if (nextLines.Length <= 0)
								{
									break;
								}
								var variableNames = StringParsingFunctions.splitNotInNestedParentheses(nextLines, ',', false);
								// offset places each new line directly after the brace line in
								// source order, ahead of the lines just marked "ignore". For an
								// anonymous struct followed by "Foo," and "*PFoo;" this inserts
								// "Foo;" then "typedef Foo *PFoo;"; for struct S followed by
								// "A,B;" it inserts "typedef S A;" and "typedef S B;".
								var offset = 0;
								var baseDeclaration = "";
								for (var j = 0; j < variableNames.Count; j++)
								{
									var variableName = variableNames[j];
									// In an anonymous typedef the first name is emitted alone and
									// becomes the base type for every later name.
									if (classOrStruct.Name.Length == 0 && j == 0)
									{
										offset++;
										fileLines.Insert(currentLineIndex + offset, variableName + ";");
										baseDeclaration = variableName;
									}
									else
									{
										offset++;
										if (classOrStruct.Name.Length == 0)
										{
											fileLines.Insert(currentLineIndex + offset, "typedef " + baseDeclaration + " " + variableName + ";");
										}
										else
										{
											fileLines.Insert(currentLineIndex + offset, "typedef " + classOrStruct.Name + " " + variableName + ";");
										}
									}
								}
								break;
							}
						}
					}
				}
				else
				{
					endingClassOrStructLine = -1;
				}

				int endingNamespaceLine;
				// CloseBlock reports whether this brace ends a namespace; only then is EndingLine
				// read, otherwise -1 is passed on.
				if (namespaces.CloseBlock())
				{
					endingNamespaceLine = namespaces.EndingLine;
				}
				else
				{
					endingNamespaceLine = -1;
				}

				// The tracker receives the depth after the decrement, together with the two ending
				// lines or -1 for each.
				PreProcessorStatementNumberChange.SetBlockEndingLines(nestingDepth, endingNamespaceLine, endingClassOrStructLine);
			}
		}

		/// <summary>
		/// Works on a template line, using the first '&lt;' and first '&gt;' as the parameter list
		/// bounds; without a '&gt;' nothing changes. Four steps run in order: constrained
		/// parameters such as "Integral T" become "typename T" plus a requires clause after '&gt;';
		/// a requires clause later on the line is moved to follow '&gt;'; a clause on one of the
		/// next two non-blank lines is pulled up; finally the clause is checked and an error is
		/// logged if it cannot be converted. invertedColon records that a clause was already
		/// placed, which skips the later moving steps.
		/// </summary>
		private static void ConvertTemplateConstraints(ref string line, List<string> fileLines, int currentLineIndex, ref string nextLine, ref int nextLineIndex, ref string lineTrimmedWithoutDoubleQuotedStrings)
		{
			var openBracketIndex = line.IndexOf('<');
			var closeBracketIndex = line.IndexOf('>');
			if (closeBracketIndex > -1)
			{
				var invertedColon = false;
				var templateValue = BracketHelperFunctions.getStringBetweenIndexes(line, openBracketIndex, closeBracketIndex);
				if (templateValue.Length > 0)
				{
					var parameters = StringParsingFunctions.splitNotInNestedParentheses(templateValue, ',', false);
					var newTemplateValue = "";
					var constraints = new List<string>();
					for (var i = 0; i < parameters.Count; i++)
					{
						if (i > 0)
						{
							newTemplateValue += ", ";
						}

						var parameter = parameters[i].Trim();
						// Variadic packs, with or without a space before the ellipsis, are copied
						// unchanged and never produce a constraint.
						if (StringHelperFunctions.startsWithIgnoreCase(parameter, "typename...") || StringHelperFunctions.startsWithIgnoreCase(parameter, "typename ...") || StringHelperFunctions.startsWithIgnoreCase(parameter, "class...") || StringHelperFunctions.startsWithIgnoreCase(parameter, "class ..."))
						{
							newTemplateValue += parameter;
						}
						else
						{
							var word = WordHelperFunctions.getFirstWord(parameter, 0);
							if (word.Length > 0)
							{
								// A first word that is not typename, class or a primitive type is
								// taken as a concept name: "Integral T" yields the constraint
								// "Integral<T>" and the parameter "typename T". Non-type
								// parameters such as "int N" fall to the else branch and are kept
								// as written.
								if (word != "typename" && word != "class" && !CPlusTypeHelperFunctions.isPrimitiveType(word))
								{
									var variableName = WordHelperFunctions.getNextWord(parameter.Substring(word.Length), 0);
									constraints.Add(word + "<" + variableName + ">");
									newTemplateValue += "typename " + variableName;
								}
								else
								{
									newTemplateValue += parameter;
								}
							}
							else
							{
								newTemplateValue += parameter;
							}
						}
					}

					// Example: "template<Integral T, Floating U>" becomes "template<typename T,
					// typename U> requires (Integral<T> && Floating<U>)"; a single constraint is
					// written without parentheses.
					if (constraints.Count > 0)
					{
						invertedColon = true;
						line = StringHelperFunctions.replaceStringPortionAtIndex(line, openBracketIndex + 1, closeBracketIndex - openBracketIndex - 1, newTemplateValue);
						// The parameter text changed length, so the '>' position is found again
						// before the clause is inserted after it.
						closeBracketIndex = line.IndexOf('>');
						var constraintsString = " requires ";
						if (constraints.Count > 1)
						{
							constraintsString += "(";
						}

						for (var j = 0; j < constraints.Count; j++)
						{
							if (j > 0)
							{
								constraintsString += " && ";
							}

							constraintsString += constraints[j];
						}

						if (constraints.Count > 1)
						{
							constraintsString += ")";
						}

						line = line.Insert(closeBracketIndex + 1, constraintsString);
					}
				}

				// Runs only when no clause was placed yet, text follows '>', and that text does
				// not already start with requires. The first whole word requires anywhere on the
				// line, such as a trailing clause after a function signature, is then located.
				if (!invertedColon && closeBracketIndex < line.Length - 1 && !StringParsingFunctions.startsWithStringAtIndex(line, closeBracketIndex + 1, "requires", true, true))
				{
					var requiresIndex = StringParsingFunctions.indexOfWord(line, "requires", 0, true);
					if (requiresIndex > -1)
					{
						var requiresIndexEnd = requiresIndex + "requires".Length;
						string lineSegment;
						// The clause is read only up to a following '{', so a body opened on the
						// same line is not taken into the expression.
						var bracketIndex = line.IndexOf('{', requiresIndexEnd);
						if (bracketIndex > -1)
						{
							lineSegment = line.Substring(0, bracketIndex);
						}
						else
						{
							lineSegment = line;
						}

						var constraintString = CPlusGeneralHelperFunctions.getNextExpression(lineSegment, requiresIndexEnd, OperatorTypes.None);
						// The end is found by searching for the expression text after the keyword.
						// The removed span lies after '>', so closeBracketIndex still points at
						// '>' for the insert, and a signature ending in "requires C<T> {" has that
						// clause moved to follow the template parameter list.
						var endIndex = StringHelperFunctions.indexOfSubstring(line, constraintString, requiresIndexEnd) + constraintString.Length;
						line = line.Remove(requiresIndex, endIndex - requiresIndex);
						line = line.Insert(closeBracketIndex + 1, " requires " + constraintString);
						invertedColon = true;
					}
				}

				// Runs only when no clause follows '>' and the caller supplied a next non-blank
				// line. If that line contains requires, the text from the keyword up to a '{'
				// outside parentheses and quotes, or to the line's end, is inserted after '>' and
				// cut from that line.
				if (!invertedColon && StringParsingFunctions.indexOfWord(line, "requires", closeBracketIndex + 1, true) == -1 && nextLineIndex > -1)
				{
					var nextNonBlankLine = fileLines[nextLineIndex].TrimEnd();
					var requiresInNextLineIndex = StringParsingFunctions.indexOfWord(nextNonBlankLine, "requires", 0, true);
					if (requiresInNextLineIndex > -1)
					{
						invertedColon = true;
						var bracketIndex = StringParsingFunctions.indexOfNotInParenthesesOrQuotes(nextNonBlankLine, '{', 0);
						if (bracketIndex > -1)
						{
							var constraint = nextNonBlankLine.Substring(requiresInNextLineIndex, bracketIndex - requiresInNextLineIndex).TrimEnd();
							if (closeBracketIndex == line.Length - 1)
							{
								line += " " + constraint;
							}
							else
							{
								line = line.Insert(closeBracketIndex + 1, " " + constraint);
							}

							nextNonBlankLine = nextNonBlankLine.Substring(0, requiresInNextLineIndex).TrimEnd() + nextNonBlankLine.Substring(bracketIndex);
						}
						else
						{
							var constraint = nextNonBlankLine.Substring(requiresInNextLineIndex);
							if (closeBracketIndex == line.Length - 1)
							{
								line += " " + constraint;
							}
							else
							{
								line = line.Insert(closeBracketIndex + 1, " " + constraint);
							}

							nextNonBlankLine = nextNonBlankLine.Substring(0, requiresInNextLineIndex).TrimEnd();
						}

						// CPlusConversionState.CurrentLine is kept equal to the rewritten line. A
						// next line left empty becomes "ignore", and the look-ahead moves to the
						// following non-blank line, which is run through preProcessLine before
						// being handed back in nextLine; otherwise the shortened text is written
						// back and returned as nextLine.
						CPlusConversionState.CurrentLine = line;
						if (nextNonBlankLine.Length == 0)
						{
							fileLines[nextLineIndex] = "ignore";
							nextLineIndex = CPlusGeneralHelperFunctions.getNextNonBlankLine(fileLines, currentLineIndex + 1, true);
							if (nextLineIndex > -1)
							{
								nextLine = fileLines[nextLineIndex].Trim();
								CPlusPreProcessors.preProcessLine(ref nextLine, out var _);
							}
						}
						else
						{
							fileLines[nextLineIndex] = nextNonBlankLine;
							nextLine = nextNonBlankLine.TrimStart();
						}
					}
					else
					{
						// When the next line has no requires, the line after it is checked too; a
						// clause found there is appended at the end of the current line rather
						// than after '>', and nextLine and nextLineIndex are left unchanged.
						var nextNextLineIndex = CPlusGeneralHelperFunctions.getNextNonBlankLine(fileLines, nextLineIndex + 1, true);
						if (nextNextLineIndex > -1)
						{
							var nextNextLine = fileLines[nextNextLineIndex].TrimEnd();
							var requiresInNextNextLineIndex = StringParsingFunctions.indexOfWord(nextNextLine, "requires", 0, true);
							if (requiresInNextNextLineIndex > -1)
							{
								invertedColon = true;
								var bracketIndex = StringParsingFunctions.indexOfNotInParenthesesOrQuotes(nextNextLine, '{', 0);
								if (bracketIndex > -1)
								{
									line += " " + nextNextLine.Substring(requiresInNextNextLineIndex, bracketIndex - requiresInNextNextLineIndex).TrimEnd();
									nextNextLine = nextNextLine.Substring(0, requiresInNextNextLineIndex).TrimEnd() + nextNextLine.Substring(bracketIndex);
								}
								else
								{
									line += " " + nextNextLine.Substring(requiresInNextNextLineIndex);
									nextNextLine = nextNextLine.Substring(0, requiresInNextNextLineIndex).TrimEnd();
								}

								CPlusConversionState.CurrentLine = line;
								if (nextNextLine.Length == 0)
								{
									fileLines[nextNextLineIndex] = "ignore";
								}
								else
								{
									fileLines[nextNextLineIndex] = nextNextLine;
								}
							}
						}
					}
				}

				// Validation: everything after the first requires following '>', up to the line's
				// end, is taken as the clause. A clause using && or || that neither starts with
				// '(' nor ends with ')' is wrapped in parentheses, in the line as well as in the
				// local copy.
				if (closeBracketIndex < line.Length - 1)
				{
					var afterCloseBracketIndex = StringParsingFunctions.indexOfWord(line, "requires", closeBracketIndex + 1, true);
					if (afterCloseBracketIndex > -1)
					{
						var isNotSupported = false;
						var constraints = line.Substring(afterCloseBracketIndex + "requires".Length).Trim();
						if (constraints.Contains("&&") || constraints.Contains("||"))
						{
							if (!constraints.StartsWith('(') && !constraints.EndsWith(')'))
							{
								line = line.Replace(constraints, "(" + constraints + ")");
								constraints = "(" + constraints + ")";
							}
						}

						// Any || makes the clause unsupported. Otherwise && is narrowed to & only
						// in the local copy so the split on a single character works, and the line
						// keeps &&. Example: "(derived_from<T, B> && default_initializable<T>)"
						// splits into two parts, each checked on its own.
						if (StringHelperFunctions.indexOfSubstring(constraints, "||") > -1)
						{
							isNotSupported = true;
						}
						else
						{
							constraints = constraints.Replace("&&", "&");
							if (constraints.StartsWith('(') && constraints.EndsWith(')'))
							{
								var constraintParts = StringParsingFunctions.splitNotInNestedParentheses(constraints.Substring(1, constraints.Length - 2), '&', false);
								for (var i = 0; i < constraintParts.Count; i++)
								{
									if (!ConstraintIsSupported(constraintParts[i].Trim()))
									{
										isNotSupported = true;
									}
								}
							}
							else if (!ConstraintIsSupported(constraints))
							{
								isNotSupported = true;
							}
						}

						// One unsupported part is enough to log the error once; the line keeps its
						// clause either way.
						if (isNotSupported)
						{
							Errors.Write(ErrorType.ConstraintsNotConverted);
						}
					}
				}
			}
		}

		/// <summary>
		/// Simplified conversion rejects every constraint. derived_from is always accepted, with or
		/// without std::. As the condition is grouped, default_constructible needs
		/// AllowDefaultConstructibleConstraint, while default_initializable is accepted whatever
		/// that setting is. Matching is by prefix and ignores case.
		/// </summary>
		private static bool ConstraintIsSupported(string constraint)
		{
			if (Settings.UseSimplifiedConversion)
			{
				return false;
			}

			if (StringHelperFunctions.startsWithIgnoreCase(constraint, "derived_from<") || StringHelperFunctions.startsWithIgnoreCase(constraint, "std::derived_from<"))
			{
				return true;
			}

			if (Settings.AllowDefaultConstructibleConstraint && (StringHelperFunctions.startsWithIgnoreCase(constraint, "default_constructible") || StringHelperFunctions.startsWithIgnoreCase(constraint, "std::default_constructible")) || (StringHelperFunctions.startsWithIgnoreCase(constraint, "default_initializable") || StringHelperFunctions.startsWithIgnoreCase(constraint, "std::default_initializable")))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Runs over whole file text. TRUE and FALSE become true and false, or 1 and 0, depending
		/// on ConvertBooleanMacros; OR, AND and NULL become |, &amp; and null. Each name is left
		/// alone when it is registered as a macro, as ReplaceMacroConstant checks.
		/// </summary>
		internal static void ConvertOtherKeywords(ref string fileContents, bool isHeaderFile)
		{
			if (Options.Current.ConvertBooleanMacros)
			{
				ReplaceMacroConstant(ref fileContents, "TRUE", "true", isHeaderFile);
				ReplaceMacroConstant(ref fileContents, "FALSE", "false", isHeaderFile);
			}
			else
			{
				ReplaceMacroConstant(ref fileContents, "TRUE", "1", isHeaderFile);
				ReplaceMacroConstant(ref fileContents, "FALSE", "0", isHeaderFile);
			}

			ReplaceMacroConstant(ref fileContents, "OR", "|", isHeaderFile);
			ReplaceMacroConstant(ref fileContents, "AND", "&", isHeaderFile);
			ReplaceMacroConstant(ref fileContents, "NULL", "null", isHeaderFile);
		}

		private static void ReplaceMacroConstant(ref string fileContents, string macroName, string replacement, bool isHeaderFile)
		{
			// A registered macro of that name blocks the replacement in any file; a source-file
			// macro blocks it only outside header files.
			if (!MacroRegistry.Instance.ContainsMacro(macroName) && (isHeaderFile || !MacroRegistry.Instance.ContainsSourceFileMacro(macroName)))
			{
				var index = -1;
				while ((index = StringParsingFunctions.indexOfWord(fileContents, macroName, index + 1, true)) > -1)
				{
					// Matches directly followed by '(' or '[' are left as calls or subscripts;
					// every other whole-word match is replaced.
					switch (StringParsingFunctions.getCharAtIndex(fileContents, index + macroName.Length))
					{
						case '(':

							break;
						case '[':

							break;
						default:
							fileContents = StringHelperFunctions.replaceStringPortionAtIndex(fileContents, index, macroName.Length, replacement);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Repeatedly finds "[[" outside parentheses and quotes and removes it through its matching
		/// bracket, logging CPlusAttributesIgnored each time, plus one space before it, or a
		/// leading space when it opened the line. Example: "[[nodiscard]] int f();" loses 13
		/// characters and the space, giving "int f();"; "int [[maybe_unused]] x;" gives "int x;".
		/// An unmatched "[[" is left and the search moves on. Stops early when the run is
		/// cancelled.
		/// </summary>
		private static void RemoveAttributes(ref string line, bool isHeaderFile)
		{
			var index = -1;
			while ((index = StringParsingFunctions.indexOfNotInParenthesesOrQuotes(line, "[[", index + 1, true)) > -1)
			{
				if (AppCore.IsCancelled)
				{
					return;
				}
				var endIndex = BracketHelperFunctions.indexOfClosingBracket(line, index);
				if (endIndex > -1)
				{
					Errors.Write(ErrorType.CPlusAttributesIgnored);
					line = line.Remove(index, (1 + endIndex) - index);
					if (index > 0)
					{
						if (line[index - 1] == ' ')
						{
							line = line.Remove(index - 1, 1);
						}
					}
					else
					{
						if (line.Length > 0 && line[0] == ' ')
						{
							line = line.Remove(0, 1);
						}
					}
				}
			}
		}

		/// <summary>
		/// For each file declaring "export module Name;" with a plain valid name, appends the
		/// bodies of other files belonging to that module and records the merged text under Name in
		/// the output. Three forms are matched in turn: "export module Name:P;" files for each
		/// "export import :P;", "module Name:P;" files for each "import :P;", and "module Name;"
		/// files. Merged files become "ignore" and the primary file its merged text, but only after
		/// every file is scanned, so all searches read the original contents.
		/// </summary>
		public static void MergeModulePartitions(Dictionary<string, string> filePathToFileContents, out Dictionary<string, string> moduleNameToConvertedModuleFileContents)
		{
			moduleNameToConvertedModuleFileContents = [];
			var filePathsToReplaceWithIgnore = new Dictionary<string, string>();
			foreach (var filePath in filePathToFileContents.Keys)
			{
				var fileContents = filePathToFileContents[filePath];
				var exportModuleIndex = StringHelperFunctions.indexOfSubstring(fileContents, "export module ");
				if (exportModuleIndex > -1)
				{
					var moduleNameStartIndex = exportModuleIndex + "export module ".Length;
					var moduleNameEndIndex = fileContents.IndexOf(';', moduleNameStartIndex);
					if (moduleNameEndIndex > -1)
					{
						//contains module declaration //e.g. export module A;
						var moduleName = fileContents.Substring(moduleNameStartIndex, moduleNameEndIndex - moduleNameStartIndex).Trim();
						// Only a name without ':' that passes isValidWord is treated as a primary
						// module; partition files are reached from their primary module instead.
						if (moduleName.IndexOf(':') <= -1 && WordHelperFunctions.isValidWord(moduleName))
						{
							//module name is not partitioned (does not contain a ':')
							fileContents = fileContents.Replace("export import:", "export import :");
							var exportImportPartitionIndex = -1;
							while ((exportImportPartitionIndex = StringHelperFunctions.indexOfSubstring(fileContents, "export import :", exportImportPartitionIndex + 1)) > -1)
							{
								//contains export import declaration
								var partitionNameStartIndex = fileContents.IndexOf(':', exportImportPartitionIndex) + 1;
								var partitionNameEndIndex = fileContents.IndexOf(';', partitionNameStartIndex);
								var partitionName = fileContents.Substring(partitionNameStartIndex, partitionNameEndIndex - partitionNameStartIndex).Trim();
								if (WordHelperFunctions.isValidWord(partitionName))
								{
									foreach (var partitionFilePath in filePathToFileContents.Keys)
									{
										if (partitionFilePath != filePath)
										{
											// A file already merged into a module is skipped, so
											// its body is appended only once.
											if (!filePathsToReplaceWithIgnore.ContainsKey(partitionFilePath) || filePathsToReplaceWithIgnore[partitionFilePath] != "ignore")
											{
												var partitionFileContents = filePathToFileContents[partitionFilePath];
												//version 1 export module .. ; //e.g. export module A:B;
												var exportModuleMainModulePartitionIndex = StringHelperFunctions.indexOfSubstring(partitionFileContents, "export module " + moduleName + ":" + partitionName);
												if (exportModuleMainModulePartitionIndex > -1)
												{
													var exportModuleMainModulePartitionEndIndex = exportModuleMainModulePartitionIndex + ("export module " + moduleName + ":" + partitionName).Length;
													if (StringParsingFunctions.getCharAtIndex(partitionFileContents, exportModuleMainModulePartitionEndIndex) == ';')
													{
														//is partition file
														if (exportModuleMainModulePartitionIndex > 0)
														{
															var newLineBeforeModuleDeclarationIndex = StringHelperFunctions.lastIndexOfSubstring(partitionFileContents, "\r\n", exportModuleMainModulePartitionIndex);
															if (newLineBeforeModuleDeclarationIndex == -1)
															{
																if (!string.IsNullOrWhiteSpace(partitionFileContents.Substring(0, exportModuleMainModulePartitionIndex)))
																{
																	continue;
																}
															}
															else
															{
																var preDeclarationStartIndex = newLineBeforeModuleDeclarationIndex + "\r\n".Length;
																if (!string.IsNullOrWhiteSpace(partitionFileContents.Substring(preDeclarationStartIndex, exportModuleMainModulePartitionIndex - preDeclarationStartIndex)))
																{
																	continue;
																}
															}
														}

														var afterModuleDeclarationIndex = partitionFileContents.IndexOf(';', exportModuleMainModulePartitionEndIndex);
														// Everything up to and including the declaration's
														// semicolon is dropped and the rest is appended
														// after a blank line. Example: "export module
														// A:B;\r\nint b;" adds "\r\n\r\nint b;" to module A.
														fileContents += "\r\n\r\n" + partitionFileContents.Substring(afterModuleDeclarationIndex + 1).TrimStart();

														// The primary file's entry is refreshed with the
														// growing merged text after every merge.
														if (filePathsToReplaceWithIgnore.ContainsKey(filePath))
														{
															filePathsToReplaceWithIgnore[filePath] = fileContents;
														}
														else
														{
															filePathsToReplaceWithIgnore.Add(filePath, fileContents);
														}

														if (!filePathsToReplaceWithIgnore.ContainsKey(partitionFilePath))
														{
															filePathsToReplaceWithIgnore.Add(partitionFilePath, "ignore");
														}

														// One partition file is merged per import; the
														// search then moves on to the next import.
														break;
													}
												}
											}
										}
									}
								}
							}

							//Version 2: export import .. :partition; //e.g. export import :B;
							fileContents = fileContents.Replace("import:", "import :");
							var aloneExportImportPartitionIndex = -1;
							// This search also finds "import :" inside the "export import :" lines
							// handled above; partitions merged there are now "ignore" and are
							// skipped.
							while ((aloneExportImportPartitionIndex = StringHelperFunctions.indexOfSubstring(fileContents, "import :", aloneExportImportPartitionIndex + 1)) > -1)
							{
								var aloneImportPartitionNameStartIndex = fileContents.IndexOf(':', aloneExportImportPartitionIndex) + 1;
								var aloneImportPartitionNameEndIndex = fileContents.IndexOf(';', aloneImportPartitionNameStartIndex);
								var aloneImportPartitionName = fileContents.Substring(aloneImportPartitionNameStartIndex, aloneImportPartitionNameEndIndex - aloneImportPartitionNameStartIndex).Trim();
								if (WordHelperFunctions.isValidWord(aloneImportPartitionName))
								{
									foreach (var partitionFilePath in filePathToFileContents.Keys)
									{
										if (partitionFilePath != filePath)
										{
											if (!filePathsToReplaceWithIgnore.ContainsKey(partitionFilePath) || filePathsToReplaceWithIgnore[partitionFilePath] != "ignore")
											{
												var partitionFileContents = filePathToFileContents[partitionFilePath];
												// The search text also occurs inside "export module
												// Name:P;", so both partition declaration forms
												// match here.
												var aloneModuleMainModulePartitionIndex = StringHelperFunctions.indexOfSubstring(partitionFileContents, "module " + moduleName + ":" + aloneImportPartitionName);
												if (aloneModuleMainModulePartitionIndex > -1)
												{
													var aloneModuleMainModulePartitionEndIndex = aloneModuleMainModulePartitionIndex + ("module " + moduleName + ":" + aloneImportPartitionName).Length;
													if (StringParsingFunctions.getCharAtIndex(partitionFileContents, aloneModuleMainModulePartitionEndIndex) == ';')
													{
														//is partition file
														if (aloneModuleMainModulePartitionIndex > 0)
														{
															var newLineBeforeModuleDeclarationIndex = StringHelperFunctions.lastIndexOfSubstring(partitionFileContents, "\r\n", aloneModuleMainModulePartitionIndex);
															if (newLineBeforeModuleDeclarationIndex == -1)
															{
																if (!string.IsNullOrWhiteSpace(partitionFileContents.Substring(0, aloneModuleMainModulePartitionIndex)))
																{
																	continue;
																}
															}
															else
															{
																var preDeclarationStartIndex = newLineBeforeModuleDeclarationIndex + "\r\n".Length;
																if (!string.IsNullOrWhiteSpace(partitionFileContents.Substring(preDeclarationStartIndex, aloneModuleMainModulePartitionIndex - preDeclarationStartIndex)))
																{
																	continue;
																}
															}
														}

														var afterModuleDeclarationIndex = partitionFileContents.IndexOf(';', aloneModuleMainModulePartitionEndIndex);
														fileContents += "\r\n\r\n" + partitionFileContents.Substring(afterModuleDeclarationIndex + 1).TrimStart();

														if (filePathsToReplaceWithIgnore.ContainsKey(filePath))
														{
															filePathsToReplaceWithIgnore[filePath] = fileContents;
														}
														else
														{
															filePathsToReplaceWithIgnore.Add(filePath, fileContents);
														}

														if (!filePathsToReplaceWithIgnore.ContainsKey(partitionFilePath))
														{
															filePathsToReplaceWithIgnore.Add(partitionFilePath, "ignore");
														}

														break;
													}
												}
											}
										}
									}
								}
							}

							//Version 3: module .. ; //e.g. module A;
							foreach (var partitionFilePath in filePathToFileContents.Keys)
							{
								// Every other file declaring "module Name;" is merged, with no
								// break, so all implementation units of the module are appended.
								if (partitionFilePath != filePath)
								{
									if (!filePathsToReplaceWithIgnore.ContainsKey(partitionFilePath) || filePathsToReplaceWithIgnore[partitionFilePath] != "ignore")
									{
										var partitionFileContents = filePathToFileContents[partitionFilePath];
										var importedModuleMainModuleIndex = StringHelperFunctions.indexOfSubstring(partitionFileContents, "module " + moduleName);
										if (importedModuleMainModuleIndex > -1)
										{
											var aloneModuleMainModuleEndIndex = importedModuleMainModuleIndex + ("module " + moduleName).Length;
											if (StringParsingFunctions.getCharAtIndex(partitionFileContents, aloneModuleMainModuleEndIndex) == ';')
											{
												//is partition file
												if (importedModuleMainModuleIndex > 0)
												{
													var newLineBeforeModuleDeclarationIndex = StringHelperFunctions.lastIndexOfSubstring(partitionFileContents, "\r\n", importedModuleMainModuleIndex);
													if (newLineBeforeModuleDeclarationIndex == -1)
													{
														if (!string.IsNullOrWhiteSpace(partitionFileContents.Substring(0, importedModuleMainModuleIndex)))
														{
															continue;
														}
													}
													else
													{
														var preDeclarationStartIndex = newLineBeforeModuleDeclarationIndex + "\r\n".Length;
														if (!string.IsNullOrWhiteSpace(partitionFileContents.Substring(preDeclarationStartIndex, importedModuleMainModuleIndex - preDeclarationStartIndex)))
														{
															continue;
														}
													}
												}

												var afterModuleDeclarationIndex = partitionFileContents.IndexOf(';', aloneModuleMainModuleEndIndex);
												fileContents += "\r\n\r\n" + partitionFileContents.Substring(afterModuleDeclarationIndex + 1).TrimStart();

												if (filePathsToReplaceWithIgnore.ContainsKey(filePath))
												{
													filePathsToReplaceWithIgnore[filePath] = fileContents;
												}
												else
												{
													filePathsToReplaceWithIgnore.Add(filePath, fileContents);
												}

												if (!filePathsToReplaceWithIgnore.ContainsKey(partitionFilePath))
												{
													filePathsToReplaceWithIgnore.Add(partitionFilePath, "ignore");
												}
											}
										}
									}
								}
							}

							// Dictionary.Add throws when two files export the same module name.
							moduleNameToConvertedModuleFileContents.Add(moduleName, fileContents);
						}
					}
				}
			}

			foreach (var filePath in filePathsToReplaceWithIgnore.Keys)
			{
				filePathToFileContents[filePath] = filePathsToReplaceWithIgnore[filePath];
			}
		}

		/// <summary>
		/// Recognizes "#ifndef X" or "#if !defined(X)" followed, on the next code line, by "#define
		/// X" with or without a value; such a pair sets isIncludeGuard. It returns true, marking
		/// the matching #endif and a value-less #define "ignore", only when the #endif directly
		/// follows the define, no matching #endif is found, or containsCode reports no code after
		/// the define. Otherwise it returns false with isIncludeGuard still set. The #ifndef line
		/// itself is not changed here.
		/// </summary>
		public static bool RemoveIncludeGuard(string lineTrimmed, List<string> fileLines, int lineIndex, ref bool isIncludeGuard)
		{
			string macroName;
			if (StringParsingFunctions.startsWithStringAtIndex(lineTrimmed, 0, "#ifndef ", true, true))
			{
				macroName = lineTrimmed.TrimStart().Substring("#ifndef ".Length).Trim();
			}
			else if (StringHelperFunctions.startsWithIgnoreCase(StringHelperFunctions.removeWhitespace(lineTrimmed), "#if!defined("))
			{
				// Whitespace is removed first, so "#if !defined( GUARD_H )" reads
				// "#if!defined(GUARD_H)" and yields "GUARD_H" once the trailing ')' is trimmed.
				macroName = StringHelperFunctions.removeWhitespace(lineTrimmed).Substring("#if!defined(".Length).TrimEnd(')').Trim();
			}
			else
			{
				macroName = ""; }

			if (macroName.Length > 0)
			{
				var definitionLineIndex = CPlusGeneralHelperFunctions.getNextCodeLine(fileLines, lineIndex + 1);
				if (definitionLineIndex > -1)
				{
					var definitionLine = fileLines[definitionLineIndex].Trim();
					// Comments on the define line are removed so they do not spoil the exact
					// comparison below.
					definitionLine = CPlusGeneralHelperFunctions.removeMultiLineComments(definitionLine);
					if (StringHelperFunctions.startsWithIgnoreCase(definitionLine, "#define"))
					{
						// Tabs become spaces and whitespace runs are collapsed, so
						// "#define\tGUARD_H" compares equal to "#define GUARD_H".
						definitionLine = StringParsingFunctions.replaceString(definitionLine, "\t", StringConstants.Space, true, true);
						StringParsingFunctions.removeExcessWhitespace(ref definitionLine);
						var simpleDefine = definitionLine == "#define " + macroName;
						var defineWithValue = !simpleDefine && StringHelperFunctions.startsWithIgnoreCase(definitionLine, "#define " + macroName + " ");
						if (simpleDefine || defineWithValue)
						{
							var closingDefinitionLineIndex = CPlusGeneralHelperFunctions.getMatchingEndifLine(fileLines, lineIndex);
							isIncludeGuard = true;
							if (closingDefinitionLineIndex == definitionLineIndex + 1 || closingDefinitionLineIndex == -1 || !CPlusGeneralHelperFunctions.containsCode(fileLines, definitionLineIndex + 1))
							{
								if (closingDefinitionLineIndex != -1)
								{
									fileLines[closingDefinitionLineIndex] = "ignore";
								}

								// A define that carries a value is kept.
								if (simpleDefine)
								{
									fileLines[definitionLineIndex] = "ignore";
								}

								return true;
							}
						}
					}
				}
			}

			return false;
		}

		private static void ConvertMultiLineComments(List<string> fileLines)
		{
			LineContinuations.JoinLines(fileLines);
			var useMultilinePreservedComments = false;
			var ignoreUntilLineContainsStartFunction = false;
			var currentLineIndex = -1;
			while (currentLineIndex < fileLines.Count - 1)
			{
				if (AppCore.IsCancelled)
				{
					return;
				}
				Errors.StartLine();
				currentLineIndex++;
				var startLineIndex = currentLineIndex;
				var lineTrimmed = fileLines[currentLineIndex];
				if (!useMultilinePreservedComments)
				{
					if (StringParsingFunctions.startsWithStringAtIndex(lineTrimmed, 0, CPlusPreProcessors.PreservedLineMarker, true, true))
					{
						continue;
					}

					if (lineTrimmed.Trim() == "/**/")
					{
						fileLines[currentLineIndex] = "ignore";
						continue;
					}
				}

				ConvertMultiLineCommentLine(ref lineTrimmed, fileLines, ref startLineIndex, ref useMultilinePreservedComments, ref ignoreUntilLineContainsStartFunction, out var lineIsCommented);
				Errors.GetLinesForward(fileLines, currentLineIndex, out var numberOfLinesForward);
				currentLineIndex += numberOfLinesForward;
				fileLines[currentLineIndex] = lineTrimmed;
			}
		}

		private static void ConvertMultiLineCommentLine(ref string lineTrimmed, List<string> fileLines, ref int startLineIndex, ref bool useMultilinePreservedComments, ref bool ignoreUntilLineContainsStartFunction, out bool lineIsCommented)
		{
			lineIsCommented = false;
			if (useMultilinePreservedComments)
			{
				var endingCharIndex = StringHelperFunctions.indexOfSubstring(lineTrimmed, "*/");
				if (endingCharIndex > -1)
				{
					if (ignoreUntilLineContainsStartFunction)
					{
						lineTrimmed = "ignore";
					}
					else if (Settings.UseSimplifiedConversion)
					{
						lineTrimmed = lineTrimmed.Remove(endingCharIndex, 2);
						lineTrimmed = "//" + lineTrimmed;
					}
					else if (StringHelperFunctions.startsWithIgnoreCase(lineTrimmed, MultilineCommentIndent))
					{
						// When the line starts with the indent recorded at the comment's opening,
						// the marker goes right after that indent so continuation lines line up
						// with the first; otherwise it goes after the line's own leading
						// whitespace.
						lineTrimmed = MultilineCommentIndent + "//Dorbevo multiline preserve" + lineTrimmed.Substring(MultilineCommentIndent.Length);
					}
					else
					{
						lineTrimmed = StringParsingFunctions.getLeadingWhitespace(lineTrimmed) + "//Dorbevo multiline preserve" + lineTrimmed.TrimStart();
					}

					lineIsCommented = true;
					useMultilinePreservedComments = false;
					ignoreUntilLineContainsStartFunction = false;
					return;
				}

				if (ignoreUntilLineContainsStartFunction)
				{
					lineTrimmed = "ignore";
				}
				else if (Settings.UseSimplifiedConversion)
				{
					lineTrimmed = "//" + lineTrimmed;
				}
				else if (StringHelperFunctions.startsWithIgnoreCase(lineTrimmed, MultilineCommentIndent))
				{
					lineTrimmed = MultilineCommentIndent + "//Dorbevo multiline preserve" + lineTrimmed.Substring(MultilineCommentIndent.Length);
				}
				else
				{
					lineTrimmed = StringParsingFunctions.getLeadingWhitespace(lineTrimmed) + "//Dorbevo multiline preserve" + lineTrimmed.TrimStart();
				}

				lineIsCommented = true;
				return;
			}

			if (StringParsingFunctions.indexOfNotInParenthesesOrQuotes(lineTrimmed, "/*", 0, true) > -1)
			{
				MultilineCommentIndent = "";
				var firstNonWhitespaceCharIndex = CPlusPreProcessors.indexOfFirstCodeChar(lineTrimmed);
				var startingCharIndex = -1;
				while ((startingCharIndex = StringParsingFunctions.indexOfNotInParenthesesOrQuotes(lineTrimmed, "/*", startingCharIndex + 1, true)) > -1)
				{
					if (AppCore.IsCancelled)
					{
						return;
					}

					if (firstNonWhitespaceCharIndex <= -1 || firstNonWhitespaceCharIndex >= startingCharIndex)
					{
						bool multilineCommentStartIsAtBeginningOfLine;
						if (StringParsingFunctions.startsWithStringAtIndex(lineTrimmed, 0, "/*", true, true))
						{
							multilineCommentStartIsAtBeginningOfLine = true;
						}
						else
						{
							if (lineTrimmed[startingCharIndex - 1] == '/')
							{
								//it's a url
								return;
							}

							multilineCommentStartIsAtBeginningOfLine = false;
						}

						var endingCharIndex = StringHelperFunctions.indexOfSubstring(lineTrimmed, "*/", startingCharIndex + 2);
						if (endingCharIndex > -1 && endingCharIndex + 2 < lineTrimmed.Length && StringParsingFunctions.startsWithStringAtIndex(lineTrimmed, endingCharIndex + 2, "/*", false, true))
						{
							//contains 2 start comments - jump ahead to ending of last comment
							endingCharIndex = StringHelperFunctions.indexOfSubstring(lineTrimmed, "*/", endingCharIndex + 2);
						}

						if (endingCharIndex == -1)
						{
							useMultilinePreservedComments = true;
							// An unterminated comment on a #define line is cut off, leaving only
							// the directive, and every later line of that comment becomes
							// "ignore".
							ignoreUntilLineContainsStartFunction = StringParsingFunctions.startsWithStringAtIndex(lineTrimmed, 0, "#define", true, true);
							if (ignoreUntilLineContainsStartFunction)
							{
								lineTrimmed = lineTrimmed.Substring(0, startingCharIndex).TrimEnd();
								return;
							}

							if (multilineCommentStartIsAtBeginningOfLine)
							{
								if (Settings.UseSimplifiedConversion)
								{
									lineTrimmed = "//" + lineTrimmed.Remove(startingCharIndex, 2);
								}
								else
								{
									// The indentation is remembered so continuation lines can
									// place the marker after the same indent.
									MultilineCommentIndent = StringParsingFunctions.getLeadingWhitespace(lineTrimmed);
									lineTrimmed = StringParsingFunctions.getLeadingWhitespace(lineTrimmed) + "//Dorbevo multiline preserve" + lineTrimmed.TrimStart();
									startingCharIndex += "//Dorbevo multiline preserve".Length;
								}

								lineIsCommented = true;
							}
							else
							{
								if (StringParsingFunctions.getCodeCharAtIndex(lineTrimmed, startingCharIndex - 1) == '{')
								{
									//the comment follows an opening brace: split the line so the brace stays as code
									var documentationCandidateStartIndex = lineTrimmed.LastIndexOf('{', startingCharIndex);
									var remainder = lineTrimmed.Substring(startingCharIndex);
									startLineIndex++;
									fileLines.Insert(startLineIndex, StringParsingFunctions.getLeadingWhitespace(lineTrimmed) + "{");
									startLineIndex++;
									fileLines.Insert(startLineIndex, StringParsingFunctions.getLeadingWhitespace(lineTrimmed) + remainder);
									lineTrimmed = lineTrimmed.Substring(0, documentationCandidateStartIndex).TrimEnd();
									useMultilinePreservedComments = false;
									return;
								}

								//converted later
								if (Settings.UseSimplifiedConversion)
								{
									lineTrimmed = StringHelperFunctions.replaceStringPortionAtIndex(lineTrimmed, startingCharIndex, 2, "//");
								}
								else
								{
									lineTrimmed = lineTrimmed.Insert(startingCharIndex, "//Dorbevo multiline preserve");
									startingCharIndex += "//Dorbevo multiline preserve".Length;
								}
							}
						}
						else if (lineTrimmed.Length > endingCharIndex + 2 && !string.IsNullOrWhiteSpace(lineTrimmed.Substring(endingCharIndex + 2)))
						{
							//ending comment code is included on same line
							if (multilineCommentStartIsAtBeginningOfLine)
							{
								lineTrimmed = StringParsingFunctions.getLeadingWhitespace(lineTrimmed) + lineTrimmed.Substring(endingCharIndex + 2).Trim();
							}
							else
							{
								lineTrimmed = lineTrimmed.Substring(0, startingCharIndex) + lineTrimmed.Substring(endingCharIndex + 2);
								StringParsingFunctions.removeExcessWhitespace(ref lineTrimmed);
							}
						}
						else if (multilineCommentStartIsAtBeginningOfLine)
						{
							if (Settings.UseSimplifiedConversion)
							{
								lineTrimmed = lineTrimmed.Remove(endingCharIndex, 2);
								lineTrimmed = StringHelperFunctions.replaceStringPortionAtIndex(lineTrimmed, startingCharIndex, 2, "//");
							}
							else
							{
								lineTrimmed = StringParsingFunctions.getLeadingWhitespace(lineTrimmed) + "//Dorbevo multiline preserve" + lineTrimmed.TrimStart();
								startingCharIndex += "//Dorbevo multiline preserve".Length;
							}

							lineIsCommented = true;
						}
						else
						{
							lineTrimmed = lineTrimmed.Remove(endingCharIndex, 2);
							lineTrimmed = StringHelperFunctions.replaceStringPortionAtIndex(lineTrimmed, startingCharIndex, 2, "//");
						}
					}
				}
			}
		}

		/// <summary>
		/// Rewrites a statement "assert(expr);" or "ASSERT(expr);" holding one argument. With
		/// UseAssertKeyword or simplified conversion it becomes "assert expr;", otherwise
		/// "System.Diagnostics.Debug.Assert(expr);", keeping the indentation. The '(' must directly
		/// follow the name, the matching ')' must be the second-to-last character, and the argument
		/// must be non-empty with no top-level comma; any other form returns false with the line
		/// unchanged. Example: "  assert(x &gt; 0);" becomes "  assert x &gt; 0;".
		/// </summary>
		private static bool ConvertAssert(ref string line)
		{
			if (Settings.UseAssertKeyword || Settings.UseSimplifiedConversion)
			{
				if ((StringParsingFunctions.startsWithStringAtIndex(line, 0, "assert", true, true) || StringParsingFunctions.startsWithStringAtIndex(line, 0, "assert".ToUpper(), true, true)) && StringParsingFunctions.getCharAtIndex(line.TrimStart(), "assert".Length) == '(')
				{
					var openingParenIndex = line.IndexOf('(');
					var closingParenIndex = BracketHelperFunctions.indexOfClosingBracket(line, openingParenIndex);
					// Because ')' must be second-to-last, a trailing space after the ';' makes
					// this check fail.
					if (closingParenIndex > -1 && closingParenIndex == line.Length - 2)
					{
						//is alone on last position of the line
						var contents = BracketHelperFunctions.getStringBetweenIndexes(line, openingParenIndex, closingParenIndex);
						if (contents.Length > 0 && StringParsingFunctions.splitNotInNestedParentheses(contents, ',', false).Count == 1)
						{
							//is single parameter, not a variadic version that needs to be converted in a special way
							line = StringParsingFunctions.getLeadingWhitespace(line) + "assert " + contents + ";";
							return true;
						}
					}
				}
			}
			else if (StringParsingFunctions.startsWithStringAtIndex(line, 0, "assert", true, true) || StringParsingFunctions.startsWithStringAtIndex(line, 0, "assert".ToUpper(), true, true))
			{
				if (StringParsingFunctions.getCharAtIndex(line.TrimStart(), "assert".Length) == '(')
				{
					var openingParenIndex = line.IndexOf('(');
					var closingParenIndex = BracketHelperFunctions.indexOfClosingBracket(line, openingParenIndex);
					if (closingParenIndex > -1 && closingParenIndex == line.Length - 2)
					{
						//is alone on last position of the line
						var contents = BracketHelperFunctions.getStringBetweenIndexes(line, openingParenIndex, closingParenIndex);
						if (contents.Length > 0 && StringParsingFunctions.splitNotInNestedParentheses(contents, ',', false).Count == 1)
						{
							//is single parameter, not a variadic version that needs to be converted in a special way
							line = StringParsingFunctions.getLeadingWhitespace(line) + "System.Diagnostics.Debug.Assert(" + contents + ");";
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Turns each R"delim(...)delim" literal into an ordinary quoted string bounded by
		/// RawStringOpenTag and RawStringCloseTag, with backslashes and quotes inside replaced by
		/// their placeholder tags. A literal that does not close on its line pulls following lines
		/// in, joined by RawStringLineJoin, and marks them "ignore". Example: x = R"ab(hi)ab";
		/// becomes a quoted string holding the open tag, hi and the close tag. Returns early if no
		/// '(' follows R".
		/// </summary>
		private static void ConvertRawStrings(ref string line, List<string> fileLines, int lineIndex)
		{

			//handling custom delimiters
			var nextIndex = lineIndex + 1;
			var rawStringSearchIndex = -2; //so first call doing a +2 will be 0
			while ((rawStringSearchIndex = StringParsingFunctions.indexOfStringNotBetweenQuotes(line, "R\"", rawStringSearchIndex + 2, true)) > -1)
			{
				if (AppCore.IsCancelled)
				{
					return;
				}

				// Removing the 'R' leaves rawStringSearchIndex on the opening quote.
				line = line.Remove(rawStringSearchIndex, 1);
				var representationEndIndex = line.IndexOf('(', rawStringSearchIndex);
				if (representationEndIndex == -1)
				{
					return;
				}

				string representation;
				// With no delimiter only the '(' is removed; otherwise the delimiter and '(' go
				// together, such as "ab(" for R"ab(.
				if (representationEndIndex == rawStringSearchIndex + 1)
				{
					representation = "";
					line = line.Remove(representationEndIndex, 1);
				}
				else
				{
					representation = line.Substring(rawStringSearchIndex + 1, representationEndIndex - (rawStringSearchIndex + 1));
					line = line.Remove(rawStringSearchIndex + 1, representationEndIndex - rawStringSearchIndex);
				}

				// The closing sequence is ')' plus the same delimiter plus the quote, for example
				// )ab".
				var closingRepresentation = @")" + representation + "\"";

				//replace opening with placeholder
				line = line.Insert(rawStringSearchIndex + 1, RawStringOpenTag);

				//finding the closing delimeter
				int delimiterIndex;
				if (rawStringSearchIndex + 1 < line.Length)
				{
					delimiterIndex = StringHelperFunctions.indexOfSubstring(line, closingRepresentation, rawStringSearchIndex);
				}
				else
				{
					delimiterIndex = -1;
				}

				if (delimiterIndex == -1)
				{
					for (var i = nextIndex; i < fileLines.Count; i++)
					{
						// The search on each joined line starts where that line's text begins, so
						// only new text is scanned. nextIndex moves past the line that closed the
						// literal, so a later raw string on the joined line keeps joining from
						// there.
						var previousLength = line.Length - 1;
						line = line + RawStringLineJoin + fileLines[i];
						fileLines[i] = "ignore";
						delimiterIndex = StringHelperFunctions.indexOfSubstring(line, closingRepresentation, (1 + previousLength) + RawStringLineJoin.Length);
						if (delimiterIndex > -1)
						{
							nextIndex = i + 1;
							break;
						}
					}
				}

				//replace closing with place holder
				if (delimiterIndex > -1)
				{
					// Only ')' and the delimiter are removed; the final quote stays as the
					// string's closing quote, and after the tag is inserted delimiterIndex points
					// at that quote.
					line = line.Remove(delimiterIndex, closingRepresentation.Length - 1);
					line = line.Insert(delimiterIndex, RawStringCloseTag);
					delimiterIndex += RawStringCloseTag.Length;

					//replace "" + placeholder joins
					var stringPlusEmptyStringSearchIndex = -1;
					// Each `+ "" +` outside parentheses and quotes is collapsed to "+", shortening
					// the line by five characters, and delimiterIndex is moved back by that
					// amount.
					while ((stringPlusEmptyStringSearchIndex = StringParsingFunctions.indexOfNotInParenthesesOrQuotes(line, "+ \"\" +", stringPlusEmptyStringSearchIndex + 1, true)) > -1)
					{
						if (AppCore.IsCancelled)
						{
							return;
						}

						line = StringHelperFunctions.replaceStringPortionAtIndex(line, stringPlusEmptyStringSearchIndex, "+ \"\" +".Length, '+');
						delimiterIndex -= "+ \"\" +".Length - "+".Length;
					}

					//replacing the content in between " delimiters

					//ignore escapes
					var contentStartIndex = rawStringSearchIndex - 1;
					while (contentStartIndex + 2 < line.Length && (contentStartIndex = line.IndexOf('\\', contentStartIndex + 2)) > -1)
					{
						if (AppCore.IsCancelled)
						{
							return;
						}
						if (contentStartIndex > delimiterIndex)
						{
							break;
						}

						line = StringHelperFunctions.replaceStringPortionAtIndex(line, contentStartIndex, 1, RawStringBackslash);
						delimiterIndex += RawStringBackslash.Length - 1; //is replacing 1 character
					}

					//escape quotes
					var quoteIndex = rawStringSearchIndex;
					while (quoteIndex + 1 < line.Length && (quoteIndex = StringHelperFunctions.indexOfSubstring(line, "\"", quoteIndex + 1)) > -1)
					{
						if (AppCore.IsCancelled)
						{
							return;
						}

						if (quoteIndex >= delimiterIndex)
						{
							break;
						}

						line = StringHelperFunctions.replaceStringPortionAtIndex(line, quoteIndex, 1, RawStringDoubleQuote);
						delimiterIndex += RawStringDoubleQuote.Length - 1;
					}
				}
			}
		}

		/// <summary>
		/// A line that is "asm" alone or "asm {" starts a block, which is logged and handed with
		/// the following lines to convertAsmBlock; a single "asm ..." or asm("...") statement is
		/// logged and commented out. Returns true when either case applied, and false with the line
		/// unchanged otherwise.
		/// </summary>
		private static bool ConvertInlineAssembly(ref string line, List<string> fileLines, int lineIndex)
		{
			if (line.Trim() == "asm" || StringHelperFunctions.removeWhitespace(line) == "asm{")
			{
				Errors.Write(ErrorType.TargetLanguageDoesNotAllowEmbeddedAssemblyInstructions);
				CPlusAssemblyCode.convertAsmBlock(ref line, fileLines, lineIndex);
				return true;
			}

			if (StringParsingFunctions.startsWithStringAtIndex(line, 0, "asm ", true, true) || StringHelperFunctions.startsWithIgnoreCase(StringHelperFunctions.removeWhitespace(line), "asm(\""))
			{
				Errors.Write(ErrorType.TargetLanguageDoesNotAllowEmbeddedAssemblyInstructions);
				line = CPlusPreProcessors.commentOut(line);
				return true;
			}

			return false;
		}
	}
}
