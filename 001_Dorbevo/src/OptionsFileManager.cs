/// <summary>
/// Manages the options file, stored in the settings folder, plus a temporary options file beside
/// it. InitializeOptions builds both paths and must run first, since the paths stay null until
/// then. Every load goes through LoadOptions. It first copies the main options file to a weekday
/// backup, then reads the given file and passes the text to OptionsStore. Saving writes
/// OptionsStore.OptionsText as UTF-8. SaveTempOptions and RestoreTempOptions form a pair: restoring
/// loads the temp file and then deletes it.
/// </summary>
internal static class OptionsFileManager
{
	#region OptionsFileExtension
	public const string OptionsFileExtension = ".opt";
	#endregion
	#region _optionsFilePath
	private static string _optionsFilePath;
	#endregion
	#region _tempOptionsFilePath
	private static string _tempOptionsFilePath;
	#endregion

	#region InitializeOptions
	public static void InitializeOptions()
	{
		TraceLog.LogMessage("+ InitializeOptions");

		// A '/' in the product name is turned into a space so it cannot add a folder level, e.g.
		// "A/B" gives "A B.opt".
		string optionsFileName = AppCore.CurrentProductName.Replace('/', ' ') + OptionsFileExtension;
		_optionsFilePath = FileOperations.SettingsFolder + System.IO.Path.DirectorySeparatorChar + optionsFileName;
		_tempOptionsFilePath = FileOperations.SettingsFolder + System.IO.Path.DirectorySeparatorChar + "temp.opt";

		if (System.IO.File.Exists(_optionsFilePath))
		{
			bool optionsChanged;
			LoadOptions(_optionsFilePath, out optionsChanged);
		}
		else
		{
			// With no saved options file, the store falls back to its defaults.
			OptionsStore.ResetToDefaults();
		}

		TraceLog.LogMessage("- InitializeOptions");
	}
	#endregion

	#region SaveTempOptions
	public static void SaveTempOptions()
	{
		SaveOptions(_tempOptionsFilePath);
	}
	#endregion

	#region RestoreTempOptions
	public static void RestoreTempOptions()
	{
		if (System.IO.File.Exists(_tempOptionsFilePath))
		{
			bool optionsChanged;
			LoadOptions(_tempOptionsFilePath, out optionsChanged);
			// Deleting after loading means a second restore does nothing until SaveTempOptions
			// runs again.
			System.IO.File.Delete(_tempOptionsFilePath);
		}
	}
	#endregion

	#region ImportOptions
	public static bool ImportOptions(string filePath)
	{
		bool optionsChanged;
		// The extension check works on a lowercased path, so ".OPT" also passes. Nothing is loaded
		// unless the file exists and has that extension.
		return System.IO.File.Exists(filePath) && (OrdinalStringExtensions.EndsWithExact(filePath.ToLower(), OptionsFileExtension) && LoadOptions(filePath, out optionsChanged));
	}
	#endregion

	#region SaveOptions
	public static void SaveOptions()
	{
		FileOperations.WriteTextFile(_optionsFilePath, OptionsStore.OptionsText, System.Text.Encoding.UTF8);
	}
	#endregion

	#region SaveOptions
	public static void SaveOptions(string filePath)
	{
		FileOperations.WriteTextFile(filePath, OptionsStore.OptionsText, System.Text.Encoding.UTF8);
	}
	#endregion

	#region LoadOptions
	public static bool LoadOptions(string filePath, out bool optionsChanged)
	{
		optionsChanged = false;

		// An empty path returns false without making a backup or reading anything.
		if (filePath.Length > 0)
		{
			// The backup is always of the main options file, even when a different file is being
			// loaded.
			MakeOptionsFileBackup();
			string optionsText;
			FileOperations.ReadOptionsFile(filePath, out optionsText);
			return OptionsStore.LoadOptionsText(optionsText, ref optionsChanged);
		}

		return false;
	}
	#endregion

	#region MakeOptionsFileBackup
	private static void MakeOptionsFileBackup()
	{
		TraceLog.LogMessage("+ MakeOptionsFileBackup");

		if (System.IO.File.Exists(_optionsFilePath))
		{
			// For example, "App.opt" becomes "App - Monday.opt", giving one copy per weekday that
			// is overwritten a week later.
			string backupFilePath = _optionsFilePath.Replace(OptionsFileExtension, " - " + System.DateTime.Now.DayOfWeek.ToString() + OptionsFileExtension);
			System.IO.File.Copy(_optionsFilePath, backupFilePath, true);
		}

		TraceLog.LogMessage("- MakeOptionsFileBackup");
	}
	#endregion
}
