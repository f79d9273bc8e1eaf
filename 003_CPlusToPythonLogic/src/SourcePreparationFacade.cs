using System.Collections.Generic;
using System.Text;

// The façade of the logic that both programs call (with CPlusToPythonLogic.cs and SourcePreparation.cs).
public static partial class SourcePreparation
{
	private static readonly string[] DirectivesWithoutPythonMeaning = { "#pragma", "#line", "#import", "#using", "#ident", "#warning" };

	// multi-line /* */ comments become line comments, so that each line of the source is either code or a comment
	internal static void ConvertBlockComments(List<string> lines)
	{
		bool inBlock = false;
		string indent = "";
		for (int i = 0; i < lines.Count; i++)
		{
			string line = lines[i];
			if (inBlock)
			{
				int end = line.IndexOf("*/");
				string text = (end == -1 ? line : line.Substring(0, end)).Trim().TrimStart('*').TrimStart();
				// Continuation lines take the indent of the line that opened the comment, not
				// their own.
				lines[i] = indent + CommentHandling.CommentMarker + (text.Length > 0 ? " " + text : "");
				if (end > -1)
				{
					inBlock = false;
					string rest = line.Substring(end + 2);
					if (rest.Trim().Length > 0)
						lines.Insert(i + 1, indent + rest.Trim());
				}
				continue;
			}
			int start = CodeTextScanning.IndexOfWordInCode(line, "/*", 0, false);
			if (start == -1 || line.IndexOf("*/", start + 2) > -1)
				continue;
			string code = line.Substring(0, start).TrimEnd();
			string comment = line.Substring(start + 2).Trim();
			indent = StringHelper.LeadingWhitespace(line);
			lines[i] = (code.Length > 0 ? code + " " : indent) + CommentHandling.CommentMarker + (comment.Length > 0 ? " " + comment : "");
			inBlock = true;
		}

		// the file's include guard (#ifndef X / #define X ... #endif around all of its code) is dropped
		bool isIncludeGuard = false;
		// Only the leading run of directive lines is examined. The loop stops at the first other
		// code line or once the guard is found.
		for (int i = CPlusToPythonLogic.CPlusGeneralHelperFunctions.getNextCodeLine(lines, 0); i > -1 && !isIncludeGuard && lines[i].TrimStart().StartsWith('#'); i = CPlusToPythonLogic.CPlusGeneralHelperFunctions.getNextCodeLine(lines, i + 1))
		{
			if (CPlusToPythonLogic.CPlusRules.RemoveIncludeGuard(lines[i].Trim(), lines, i, ref isIncludeGuard))
				lines[i] = "ignore";
		}
	}

	// the line ending that each file uses, for writing the converted file the same way
	internal static void DetectLineEndings(Dictionary<string, string> files, ref Dictionary<string, string> lineEndings)
	{
		lineEndings ??= new Dictionary<string, string>();
		foreach (var file in files)
		{
			string code = file.Value ?? "";
			// '\r\n' is tested first because it also contains '\n' and '\r'. A null file counts as
			// empty, and a file with no line break gets the platform's newline.
			lineEndings[file.Key] = code.Contains("\r\n") ? "\r\n" : code.Contains('\n') ? "\n" : code.Contains('\r') ? "\r" : System.Environment.NewLine;
		}
	}

	// directives without a Python meaning become comments; the flag tells the caller that the line was replaced
	internal static bool CommentOutDirectiveWithoutMeaning(string line, List<string> lines, int index, ref bool replaced)
	{
		foreach (string directive in DirectivesWithoutPythonMeaning)
		{
			int end = line.IndexOf(directive) + directive.Length;
			if (CodeTextScanning.HasTokenAt(line, 0, directive, true, true) && (end == line.Length || !TextUtil.IsIdentifierChar(line[end])))
			{
				lines[index] = CommentHandling.ToCommentedText(line);
				replaced = true;
				return true;
			}
		}
		return false;
	}

	// the custom string replacements and the per-line clean-ups, before the declarations are scanned
	internal static string PrepareSourceCode(string code, string fileName)
	{
		Copyright_LorriVik_g31._g35 = fileName;
		List<string> lines = CodeTextScanning.SplitIntoLines(code);
		ApplyReplacements(lines);
		ConvertBraceInitializers(lines);
		// The lines are joined with '\r\n' whatever ending the input used.
		return string.Join("\r\n", lines);
	}

	// the brace initializers that FindStatementSplit marks: a declaration's ('Foo f{1, 2}', 'int n{}') is left to the declaration conversion,
	// a value's ('return Foo{1, 2}', 'new Foo{1, 2}', the member initializer 'x{a}') is made as 'Foo(1, 2)' makes it
	private static void ConvertBraceInitializers(List<string> lines)
	{
		for (int i = 0; i < lines.Count; i++)
		{
			string line = lines[i];
			// The next search starts again at 'at' because the marker was just removed from there.
			for (int at = line.IndexOf(BraceInitializerMarker); at > -1; at = line.IndexOf(BraceInitializerMarker, at))
			{
				line = line.Remove(at, BraceInitializerMarker.Length);
				int nameStart = at - IdentifierParser.GetIdentifierBefore(line, at - 1).Length;
				int close = CodeTextScanning.NextNonSpaceCharacter(line, at) == '{' ? BracketMatching.ClosingBracketIndex(line, at) : -1;
				// For example, 'return Foo{1, 2}' becomes 'return Foo(1, 2)'. A brace right after
				// ')' or ']' is left as a brace.
				if (close > -1 && !ExpressionParser.DeclaresNameAt(line, nameStart) && CodeTextScanning.PreviousNonSpaceCharacter(line, nameStart - 1) is not (')' or ']'))
					line = line.Substring(0, at) + "(" + line.Substring(at + 1, close - at - 1) + ")" + line.Substring(close + 1);
			}
			lines[i] = line;
		}
	}

	// alternative operator tokens, arrays allocated with new[], smart pointers, __declspec
	private static void CleanUpLines(List<string> lines)
	{
		StringBuilder output = new StringBuilder();
		for (int i = 0; i < lines.Count; i++)
		{
			if (AppCore.CancelFlag)
				return;
			string line = lines[i];
			if (line == "ignore" || line.TrimStart().StartsWith('#') || CodeTextScanning.HasTokenAt(line, 0, CommentHandling.CommentMarker, true, true))
				continue;
			foreach (var token in AlternativeOperatorTokens)
			{
				if (TextUtil.IndexOfWord(line, token.Key, 0, true) > -1)
					line = TextUtil.ReplaceAll(line, token.Key, token.Value, true, true);
			}
			int newPos = TextUtil.IndexOfWord(line, "new", 0, true);
			if (newPos > -1)
			{
				int bracket = line.IndexOf('[', newPos);
				// Only the form 'name = new T[...]' registers a name, with a single word between
				// 'new' and '['. 'p = new int[10]' registers 'p', while 'new unsigned int[5]' does
				// not.
				int equals = line.LastIndexOf('=', newPos);
				if (bracket > -1 && equals > 0 && line.Substring(newPos + 3, bracket - newPos - 3).Trim().IndexOf(' ') == -1)
				{
					string name = IdentifierParser.GetIdentifierBefore(line, equals - 1);
					if (name.Length > 0)
						_registeredNames.Add(name);
				}
			}
			string nextLine = i + 1 < lines.Count ? lines[i + 1] : "";
			ConvertSmartPointers(ref line, ref nextLine);
			ConvertDeclspec(ref line, output);
			lines[i] = line;
		}
	}

	// one statement to a line: splits lines where FindStatementSplit finds the end of a statement or a block start
	private static void SplitStatementsOntoLines(List<string> lines)
	{
		Stack<string> indents = new Stack<string>();
		bool inInitializer = false;
		for (int i = 0; i < lines.Count; i++)
		{
			if (AppCore.CancelFlag)
				return;
			string line = lines[i];
			if (line.Trim().Length == 0 || line == "ignore" || line.TrimStart().StartsWith('#') || CodeTextScanning.HasTokenAt(line, 0, CommentHandling.CommentMarker, true, true))
				continue;
			int nextIndex = i + 1;
			while (nextIndex < lines.Count && lines[nextIndex].Trim().Length == 0)
				nextIndex++;
			string nextLine = nextIndex < lines.Count ? lines[nextIndex].TrimStart() : "";
			FindStatementSplit(ref line, nextLine, lines, i, ref nextIndex, indents, inInitializer, out _, out int splitAfter, out int unclosedBrace);
			// This tracks whether the lines that follow are inside a braced initializer. It ends
			// at a line that starts with '}'.
			if (unclosedBrace > -1 && line.Substring(0, unclosedBrace).TrimEnd().EndsWith(BraceInitializerMarker))
				inInitializer = true;
			else if (inInitializer && line.TrimStart().StartsWith('}'))
				inInitializer = false;
			if (splitAfter > -1 && splitAfter < line.Length - 1)
			{
				string first = line.Substring(0, splitAfter + 1).TrimEnd();
				string rest = line.Substring(splitAfter + 1).Trim();
				// A lone ';' or a trailing comment is not split off onto its own line.
				if (first.Trim().Length > 0 && rest.Length > 0 && rest != ";" && !rest.StartsWith(CommentHandling.CommentMarker))
				{
					string indent = StringHelper.LeadingWhitespace(line);
					string firstWord = IdentifierParser.ReadIdentifier(first.TrimStart(), 0);
					// '&&' binds tighter than '||', so the ';' and '{' checks apply only to the
					// keyword case. 'if (x) y();' becomes 'if (x)' and an indented 'y();'.
					if (first.Trim() == "{" || firstWord is "if" or "else" or "while" or "for" or "do" && !first.TrimEnd().EndsWith(';') && !rest.StartsWith('{'))
						indent += OutputFormatting.IndentText;
					else if ((rest.StartsWith('}') || IdentifierParser.ReadIdentifier(rest, 0) == "else") && indent.EndsWith(OutputFormatting.IndentText))
						indent = indent.Substring(0, indent.Length - OutputFormatting.IndentText.Length);
					lines[i] = first;
					// The inserted rest is visited on the next pass, so it can be split again.
					lines.Insert(i + 1, indent + rest);
					continue;
				}
			}
			lines[i] = line;
		}
	}

	// whether the brace after 'before' opens a block (a body) rather than a braced initializer
	private static bool BraceOpensBlock(string line, string before, List<string> lines, int lineIndex, out bool needsInitializer)
	{
		needsInitializer = false;
		if (before.Length == 0)
			return true;
		char last = before[before.Length - 1];
		// A brace after these characters starts a value, as in '= {', 'f({' or '[{'.
		if (last == '=' || last == ',' || last == '(' || last == '[' || last == '{' || last == '?')
			return false;
		string lastWord = IdentifierParser.GetIdentifierBefore(before, before.Length - 1);
		if (lastWord == "return")
			return false;
		// After ')', a trailing return type '->' or these keywords, the brace opens a body.
		if (last == ')' || before.Contains("->") || lastWord is "else" or "do" or "try" or "const" or "override" or "final" or "noexcept" or "mutable" or "volatile")
			return true;
		string first = IdentifierParser.ReadIdentifier(before.TrimStart(), 0);
		if (first is "class" or "struct" or "union" or "enum" or "namespace" or "extern" or "template" or "public" or "private" or "protected")
			return true;
		// After a name or '>', as in 'Foo f{' or 'vector<int> v{', the brace is a declaration's
		// initializer.
		if (char.IsLetterOrDigit(last) || last == '_' || last == '>')
		{
			needsInitializer = true;
			return false;
		}
		return true;
	}
}

public static partial class SourcePreparation
{
	// the Python name of a method that a __declspec property (found by ConvertDeclspec) names as its getter or setter:
	// get_ or set_ and the property's name; null for other methods
	internal static string DeclspecAccessorName(string method)
	{
		DeclspecPropertyInfo property = _items.Find(item => item.Getter == method || item.Setter == method);
		return property == null ? null : property.Getter == method ? Common.GetGetterName(property.PropertyName) : Common.GetSetterName(property.PropertyName);
	}

	internal static void ClearDeclspecProperties() => _items.Clear();
}

// a property declared with __declspec(property(get=..., put=...))
internal sealed class DeclspecPropertyInfo
{
	internal string Getter { get; }
	internal string Setter { get; }
	internal string PropertyName { get; }

	internal DeclspecPropertyInfo(string getter, string setter, string propertyName)
	{
		Getter = getter;
		Setter = setter;
		PropertyName = propertyName;
	}
}

// a named scope (namespace or class) whose name is joined into qualified names
internal sealed class NamedScope<T>
{
	internal string ScopeName { get; set; } = "";
}

internal sealed class _g487 { }

internal sealed class _g488 { }

internal static class ParenthesisSearch
{
	// the next opening parenthesis at or after start that is not inside a string or character literal
	internal static int NextOpeningParenthesis(string line, int start, List<string> lines, int lineIndex, out bool found)
	{
		int pos = TextUtil.IndexOfCode(line, "(", start, true);
		found = pos > -1;
		return pos;
	}
}
