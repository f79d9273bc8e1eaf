using System.Collections.Generic;

namespace CPlusToPythonLogic
{
	internal enum ErrorType
	{
		ConstraintsNotConverted,
		CPlusAttributesIgnored,
		TargetLanguageDoesNotAllowEmbeddedAssemblyInstructions
	}

	// Converter comments for the line being converted by CPlusRules; they are inserted above that line.
	internal static class Errors
	{
		/// <summary>
		/// Shared across lines: StartLine must run before each line, or comments from an earlier
		/// line are inserted above the next.
		/// </summary>
		private static readonly List<string> lineErrors = new List<string>();

		public static void StartLine() => lineErrors.Clear();

		public static void Write(ErrorType errorType)
		{
			string comment = ConversionProgress.CommentLine(errorType);
			// The same message is kept only once per line.
			if (!lineErrors.Contains(comment))
				lineErrors.Add(comment);
		}

		// inserts the comments above the line at lineIndex; linesForward is how far that line moved down
		public static void GetLinesForward(List<string> fileLines, int lineIndex, out int linesForward)
		{
			string indent = CodeAnalysisHelper.GetIndentation(fileLines[lineIndex]);
			// All pending comments get the target line's indentation and the list is emptied, so a
			// second call inserts nothing.
			fileLines.InsertRange(lineIndex, lineErrors.Select(comment => indent + comment));
			linesForward = lineErrors.Count;
			lineErrors.Clear();
		}
	}
}
