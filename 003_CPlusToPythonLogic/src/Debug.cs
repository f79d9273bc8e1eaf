using System.Collections.Generic;

public static class Debug
{
	//the maximum number of call stack messages to store
	public const int MaxCallStackMessages = 50;

	/// <summary>
	/// Indented messages are never cleared here. Clear only empties the performance list.
	/// </summary>
	private static readonly List<string> _debugMessages = [];

	private static bool _isOn;
	private static bool _isCallStackOn;

	private static int _currentIndentLevel;
	private static string _currentCallStackCallMethod;

	private static readonly List<string> _callStackMessages = [];
	private static readonly List<string> _performanceMessages = [];

	//A method for controlling whether messages are stored.
	//	Stored messages are cleared when storing is stopped.
	//	<param name="isOn">If true then method performance messages are stored.</param>
	//	<param name="isCallStackOn">If true then posts the method call stack.</param>
	public static void Start(bool isOn, bool isCallStackOn)
	{
		_isOn = isOn;
		if (!isOn)
		{
			Clear();
		}
		_isCallStackOn = isCallStackOn;
		if (!isCallStackOn)
		{
			ClearCallStack();
		}
	}

	public static bool IsOn => _isOn;

	public static bool IsCallStackOn => _isCallStackOn;

	//A method that posts an indented message. A leading '+' increases
	//	and a leading '-' decreases the indent level.
	public static void IndentedPrint(string message)
	{
		// A '+' raises the level before the message is stored and a '-' lowers it after. This way
		// an opening line and its matching closing line share the same indent.
		if (message.StartsWith('+'))
		{
			_currentIndentLevel += 1;
		}
		// Levels 0 and 1 both get a single four-space indent.
		if (_currentIndentLevel > 1)
		{
			_debugMessages.Add(StringHelper.RepeatToLength(_currentIndentLevel, "    ") + message);
		}
		else
		{
			_debugMessages.Add("    " + message);
		}
		if (message.StartsWith('-'))
		{
			_currentIndentLevel -= 1;
		}
	}

	//A read only property containing all posted indented messages.
	public static string OutputText
	{
		get
		{
			var output = "";
			foreach (var message in _debugMessages)
			{
				if (output.Length > 0)
				{
					output += "\n";
				}
				output += message;
			}
			return output;
		}
	}

	//A method for posting time to convert a routine.
	//	<param name="name">Name of the method or snippet.</param>
	//	<param name="performanceTime">Time in milliseconds.</param>
	//	<param name="description">Description of performance time.</param>
	public static void LogMethodPerformance(string name, int performanceTime, string description)
	{
		if (_isOn)
		{
			// An empty name is shown as "snippet", e.g. "snippet - parse - 12 ms".
			_performanceMessages.Add((name.Length > 0 ? name : "snippet") + " - " + description + " - " + performanceTime + " ms");
		}
	}

	public static void CallStackPush(string code, string methodName, string fileName, bool isRecursive)
	{
		if (_isCallStackOn)
		{
			if (fileName.Length > 0)
			{
				// Only the most recently pushed method is kept, and it is appended to the call
				// stack text as a comment line.
				_currentCallStackCallMethod = fileName + " - " + methodName + (isRecursive ? " (recursive)" : "");
			}
			else
			{
				_currentCallStackCallMethod = "snippet - " + methodName + (isRecursive ? " (recursive)" : "");
			}
			_callStackMessages.Add(code);

			//keep the list at "max" limit
			if (_callStackMessages.Count > MaxCallStackMessages)
			{
				_callStackMessages.RemoveAt(0);
			}
		}
	}

	//A method that clears all stored performance messages.
	public static void Clear()
	{
		_performanceMessages.Clear();
	}

	public static string PerformanceMessagesText
	{
		get
		{
			var output = "";

			if (_isOn && _performanceMessages.Count > 0)
			{
				for (var i = 0; i < _performanceMessages.Count; i++)
				{
					// Every message is preceded by CRLF, so text that is not empty starts with a
					// line break.
					output += "\r\n" + _performanceMessages[i];
				}
			}
			return output;
		}
	}

	//A method that clears all stored call stack information.
	public static void ClearCallStack()
	{
		_callStackMessages.Clear();
	}

	public static string CallStackMessagesText
	{
		get
		{
			var output = "";
			if (_isCallStackOn && _callStackMessages.Count > 0)
			{
				for (var i = 0; i < _callStackMessages.Count; i++)
				{
					output += "\r\n" + _callStackMessages[i];
				}
				if (_currentCallStackCallMethod != null)
				{
					output += "\r\n" + Comments.LinePrefix + _currentCallStackCallMethod;
				}
			}
			return output;
		}
	}
}
