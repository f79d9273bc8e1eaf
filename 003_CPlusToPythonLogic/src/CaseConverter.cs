/*
 * Turns the case and default labels of a C-style switch into either Python if/elif/else chains or
 * case statements, one label per call. The constructor takes the switched expression from the
 * switch line, checks whether every label can become a case statement, and notes whether the
 * switched type is a string or an enum. Case_ProcessCaseLabel builds each label's condition and
 * scans ahead to see whether it falls through, breaks or jumps away, recording conditions in two
 * lists. Case_ProcessDefaultLabel reads those lists to choose else, an inverted if, case other, or
 * removal. Both methods rewrite the passed line, may edit the line list in place, and set exit
 * when the label should produce no output.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class CaseConverter
{
	private readonly bool _characterVariableIsString;
	private readonly string _characterVariable;
	private readonly string _indent;

	private readonly string _enumPrefix = "";

	/// <summary>
	/// Holds the condition of every case label that got past the empty-default check, in label
	/// order.
	/// </summary>
	private List<string> _conditionList = new();
	/// <summary>
	/// Holds conditions of labels that fall through into one shared body; it is cleared when a
	/// label ends in break, return, throw or goto.
	/// </summary>
	private List<string> _conditionListInCurrentBlock = new();

	/// <summary>
	/// Stays false until a label emits output, so the first emitted label always opens with "if".
	/// </summary>
	private bool _firstIfElseIfInserted;

	public bool UseCases { get; }
	public bool BlockRemoved { get; private set; }
	public bool ConditionInverted { get; private set; }

	public CaseConverter(string caseExpression, List<string> lines, int i)
	{
		var switchParenEndIndex = caseExpression.IndexOf('(');
		_characterVariable = Parentheses.StringBetween(caseExpression, switchParenEndIndex);
		_indent = StringHelper.LeadingWhitespace(caseExpression);
		_firstIfElseIfInserted = false;

		UseCases = CanUseCaseStatements(lines, i);
		string dataType, name, initExpression;
		// Only a switched expression that parses as a bare type, with no name and no initializer,
		// sets the string flag or enum prefix; a string type returns early, so it never also gets
		// an enum prefix.
		if (Variable.ParseDeclarationParts(_characterVariable, out dataType, out name, out initExpression, false, false) && initExpression.Length == 0 && name.Length == 0)
		{
			if (Variable.GetTypeString(dataType) == TypeString.String)
			{
				_characterVariableIsString = true;
				return;
			}

			if (EnumRegistry.Instance.IsEnum(dataType))
			{
				_enumPrefix = dataType;
			}
		}
	}

	public CaseConverter Clone
	{
		get
		{
			// MemberwiseClone would share both lists, so they are copied to keep the clone's
			// condition tracking apart from the original.
			var clone = (CaseConverter)MemberwiseClone();
			clone._conditionList = ListHelper.Clone(_conditionList, null);
			clone._conditionListInCurrentBlock = ListHelper.Clone(_conditionListInCurrentBlock, null);
			return clone;
		}
	}

	public void Case_ProcessCaseLabel(ref string code, List<string> lines, int i, out bool exit)
	{
		exit = false;

		code = code.TrimEnd(':');

		//remove case keyword
		var caseOffset = StringParser.IndexOfKeepOutsideStrings(code, "case");
		var caseExpression = code.Substring(caseOffset + "case".Length).Trim();

		// In Java, an unqualified enum constant gets the enum type as its prefix, for example RED
		// becomes Color.RED when the prefix is Color.
		if (TargetLanguage.IsJava && _enumPrefix.Length > 0 && caseExpression.Length > 0 && caseExpression.IndexOf('.') == -1)
		{
			caseExpression = _enumPrefix + "." + caseExpression;
		}

		string ifCondition;
		if (TargetLanguage.IsJava && (_characterVariableIsString || Variable.IsDeclaredAsString(caseExpression)))
		{
			ifCondition = _characterVariable + ".equals(" + caseExpression + ")";
		}
		else if (caseExpression.StartsWith('<') || caseExpression.StartsWith('>'))
		{
			// A relational case label is appended without ==, so variable x with label "> 5" gives
			// "x > 5".
			ifCondition = _characterVariable + " " + caseExpression;
		}
		else
		{
			ifCondition = _characterVariable + " == " + caseExpression;
		}

		// Pending fall-through conditions are joined with |, keeping only the text after == in
		// each, so a stored "x == 1" followed by label 2 gives "case 1 | 2".
		if (Options.Current.UseSwitchStatements && UseCases)
		{
			code = StringHelper.LeadingWhitespace(code) + "case ";
			if (_conditionListInCurrentBlock.Count > 0)
			{
				foreach (var condition in _conditionListInCurrentBlock)
				{
					string conditionExpression;
					var equalsOffset = StringParser.IndexOfKeepOutsideStrings(condition, "==");
					if (equalsOffset > - 1)
					{
						conditionExpression = condition.Substring(equalsOffset + "==".Length).TrimStart();
					}
					else
					{
						conditionExpression = condition;
					}

					if (CodeAnalysis.ContainsOperator(conditionExpression))
					{
						code += "(" + conditionExpression + ") |";
					}
					else
					{
						code += conditionExpression + " | ";
					}
				}
			}
			code += caseExpression;
		}
		else
		{
			if (!_firstIfElseIfInserted)
			{
				code = _indent + "if ";
			}
			else if (_conditionListInCurrentBlock.Count > 0 && _conditionListInCurrentBlock.Count == _conditionList.Count)
			{
				// Equal counts mean every recorded condition is still waiting to be combined, so
				// there is no earlier branch to chain an elif onto.
				code = _indent + "if ";
			}
			else
			{
				code = _indent + "elif ";
			}

			//with multiple case expressions for one condition, combine them with the OR operator
			if (_conditionListInCurrentBlock.Count > 0)
			{
				foreach (var condition in _conditionListInCurrentBlock)
				{
					if (CodeAnalysis.ContainsOperator(condition))
					{
						code += "(" + condition + ") or ";
					}
					else
					{
						code += condition + " or ";
					}
				}

				// Operands that contain operators are parenthesised so the or chain keeps their
				// grouping.
				if (CodeAnalysis.ContainsOperator(ifCondition))
				{
					code += "(" + ifCondition + ")";
				}
				else
				{
					code += ifCondition;
				}
			}
			else
			{
				code += ifCondition;
			}
		}

		//determine what follows this case label
		var nextCaseFound = false;
		var defaultFound = false;
		var breakFound = false;
		var hasReturn = false;
		var hasThrow = false;
		var hasGoTo = false;
		var hasStatements = false;

		// Skips blank lines, comments and, outside Java, lines starting with #, and stops at the
		// next case, default or bare break; line.
		for (var nextLineNum = i + 1; nextLineNum < lines.Count; nextLineNum++)
		{
			var nextLine = lines[nextLineNum].Trim();

			if (nextLine.Length == 0 || nextLine.StartsWith(Comments.LinePrefix))
			{
				continue;
			}

			if (!TargetLanguage.IsJava && nextLine.StartsWith('#'))
			{
				continue;
			}

			//ignore prefix
			string prefix;
			Comments.SplitPrefix(ref nextLine, out prefix);

			// A nested switch counts as a statement, and the scan jumps to its end so that its
			// labels are not read as this switch's labels.
			if (StringHelper.StartsWithWord(nextLine, 0, LogicReservedWords.Switch, false, true))
			{
				hasStatements = true;
				var switchEndIndex = EndStructure.SwitchEndIndex(lines, nextLineNum + 1);
				if (switchEndIndex > - 1)
				{
					nextLineNum = switchEndIndex;
				}
				continue;
			}
			else if (StringHelper.StartsWithWord(nextLine, 0, LogicReservedWords.Case, false, true))
			{
				nextCaseFound = true;
				break;
			}
			else if (StringParser.BeforeFirstChar(nextLine) == LogicReservedWords.Default + ":")
			{
				defaultFound = true;
				break;
			}
			else if (nextLine == "break;")
			{
				breakFound = true;
				break;
			}

			hasStatements = true;

			if (StringHelper.StartsWithWord(nextLine, 0, "return", false, true))
			{
				hasReturn = true;
			}
			else if (StringHelper.StartsWithWord(nextLine, 0, "throw", false, true))
			{
				hasThrow = true;
			}
			else if (!TargetLanguage.IsJava && StringHelper.StartsWithWord(nextLine, 0, "goto", false, true))
			{
				hasGoTo = true;
			}
		}

		// A case that leads straight into an empty default is dropped, and its condition is never
		// recorded.
		if (defaultFound && !hasStatements)
		{
			exit = true;
			return;
		}

		_conditionList.Add(ifCondition);

		if (breakFound)
		{
			_conditionListInCurrentBlock.Clear();
			// With no statements, the first code line after the label is the break itself, which
			// becomes pass so the Python branch is not empty.
			var blockEndIndex = CodeAnalysis.NextCodeLineIndex(lines, i + 1);
			if (blockEndIndex > -1 && !hasStatements)
			{
				//replace the break statement with pass
				lines[blockEndIndex] = "pass";
			}
		}
		else if (hasReturn || hasThrow || hasGoTo)
		{
			//this block jumps somewhere else, so the next condition is checked independently
			_conditionListInCurrentBlock.Clear();
		}
		else
		{
			//conditions after this should be combined with this one
			_conditionListInCurrentBlock.Add(ifCondition);
			// An empty label directly before another case emits nothing, and its condition is
			// merged into the next label's condition.
			if (nextCaseFound && !hasStatements)
			{
				exit = true;
				return;
			}
		}

		_firstIfElseIfInserted = true;
		code += ":";
	}

	public void Case_ProcessDefaultLabel(ref string code, List<string> lines, ref int i, StringBuilder notBodyLines, out bool exit)
	{
		exit = false;

		var nextCodeLineIndex = CodeAnalysis.NextCodeLineIndex(lines, i + 1);
		if (nextCodeLineIndex > -1)
		{
			var foundAnyMore = false;
			// Case labels that come right after default share its body and are overwritten with
			// "ignore".
			for (var nextLineNum = nextCodeLineIndex; StringHelper.StartsWithWord(lines[nextLineNum], 0, LogicReservedWords.Case, true, true); nextLineNum++)
			{
				foundAnyMore = true;
				lines[nextLineNum] = "ignore";
			}

			//move the following cases above the default label and process again
			if (!foundAnyMore && MoveLaterCasesAboveDefault(lines, i))
			{
				// Stepping i back by one makes processing resume at the default's old index, where
				// the first moved line now sits, provided the caller advances i after this call.
				i = i - 1;
				exit = true;
				return;
			}
		}

		// A default whose body is only break produces nothing.
		if (nextCodeLineIndex > -1 && lines[nextCodeLineIndex].Trim() == "break;")
		{
			exit = true;
			return;
		}

		if (_firstIfElseIfInserted)
		{
			if (_conditionListInCurrentBlock.Count > 0)
			{
				//Need to invert the combined condition since we only came into this code if the combined "case" condition is true.
				var combinedInvertedCondition = "";
				// Each recorded condition outside the current block is negated and joined with
				// and; with conditions x == 1 and x == 2 and only x == 2 pending, the result is
				// "if x != 1:".
				for (var index = 0; index < _conditionList.Count; index++)
				{
					var condition = _conditionList[index];
					if (!_conditionListInCurrentBlock.Contains(condition))
					{
						if (index > 0)
						{
							combinedInvertedCondition += " and ";
						}
						combinedInvertedCondition += condition.Replace("==", "!=");
					}
				}

				notBodyLines.Append("\r\n");

				// An empty result means every recorded condition belongs to the pending block, so
				// the default body is dropped.
				if (combinedInvertedCondition.Length == 0)
				{
					//the multiple case conditions covered everything
					exit = true;
					BlockRemoved = true;
					return;
				}

				code = _indent + "if " + combinedInvertedCondition + ":";
				ConditionInverted = true;
				return;
			}

			if (Options.Current.UseSwitchStatements && UseCases)
			{
				code = StringHelper.LeadingWhitespace(code) + "case other:";
				return;
			}

			code = _indent + "else:";
			return;
		}

		// Reached when no earlier label emitted output, so default is the first label that
		// produces code.
		if (Options.Current.UseSwitchStatements && UseCases)
		{
			//Replace the default label with a catch-all case.
			code = StringHelper.ReplaceWordKeepOutsideStrings(code, "default", "case other", false, true);
			return;
		}

		//Remove the Default code.
		exit = true;
		BlockRemoved = true;
	}

	//Moves the case labels that follow the default label above it, so that the default label is processed last
	private static bool MoveLaterCasesAboveDefault(List<string> lines, int defaultLineNum)
	{
		// The counter starts at depth one, so a count of 1 means directly inside the switch body;
		// labels in nested blocks do not start the move.
		var statement = new BraceCounter(1);
		var foundAnyEmptyCaseConditions = false;
		var emptyCaseConditions = new List<string>();
		for (var nextLineNum = defaultLineNum + 1; nextLineNum < lines.Count; nextLineNum++)
		{
			var nextLine = lines[nextLineNum].Trim();

			if (nextLine.Length == 0 || StringParser.StartsWithText(nextLine, Comments.BlockPrefix))
			{
				continue;
			}

			//ignore prefix
			string prefix;
			Comments.SplitPrefix(ref nextLine, out prefix);

			bool notInString;
			if (statement.ReachedEnd(nextLine, out notInString))
			{
				if (notInString)
				{
					//found a line that ends the switch statement
					break;
				}
			}

			// From the first top-level case after default up to the end of the switch, every line,
			// labels and bodies alike, is collected and replaced with "ignore".
			if (statement.Count == 1 && StringHelper.StartsWithWord(nextLine, 0, LogicReservedWords.Case, false, true))
			{
				foundAnyEmptyCaseConditions = true;
			}

			if (foundAnyEmptyCaseConditions)
			{
				emptyCaseConditions.Add(lines[nextLineNum]);
				lines[nextLineNum] = "ignore";
			}
		}

		if (emptyCaseConditions.Count > 0)
		{
			//insert the moved lines where the default label was
			var index = defaultLineNum - 1;
			for (var i = 0; i < emptyCaseConditions.Count; i++)
			{
				index += 1;
				lines.Insert(index, emptyCaseConditions[i]);
			}
			return true;
		}
		return false;
	}

	//Determines whether every case label of the switch statement can be written as a case statement
	private static bool CanUseCaseStatements(List<string> lines, int switchLineNum)
	{
		// If the switch end is not found, the index is -1, the scan is skipped and case statements
		// are allowed.
		var lastLine = EndStructure.SwitchEndIndex(lines, switchLineNum + 1);
		if (lastLine > 0)
		{
			//find any case statements
			for (var nextLineNum = switchLineNum + 1; nextLineNum < lastLine; nextLineNum++)
			{
				var nextLine = lines[nextLineNum].Trim();

				if (nextLine.Length == 0 || StringParser.StartsWithText(nextLine, Comments.LinePrefix))
				{
					continue;
				}

				if (!TargetLanguage.IsJava && StringParser.StartsWithText(nextLine, "#"))
				{
					continue;
				}

				// Nested switches are skipped to their end so that their labels do not affect this
				// switch.
				if (StringHelper.StartsWithWord(nextLine, 0, LogicReservedWords.Switch, false, true))
				{
					var possibleCaseOffset = EndStructure.SwitchEndIndex(lines, nextLineNum + 1);
					if (possibleCaseOffset > -1)
					{
						nextLineNum = possibleCaseOffset;
					}
					continue;
				}
				else if (StringHelper.StartsWithWord(nextLine, 0, LogicReservedWords.Case, false, true) || StringParser.BeforeFirstChar(nextLine) == LogicReservedWords.Default + ":")
				{
					// A single label that needs an if statement forces the whole switch onto the
					// if/elif path.
					if (CaseCondition.NeedsIfStatement(nextLine, lines, nextLineNum))
					{
						return false;
					}
				}
			}
		}
		return true;
	}
}
