// A #define met again while preprocessing: the first definition stays; a different value is reported.
public static partial class _g468
{
	internal static bool _g517(string definition, string name, Definitions.DefinitionsClass defines, bool processOnly, int ifLevel, bool reportConflict)
	{
		if (!defines.Constants.TryGetValue(name, out Definitions.DefinitionsClass.Define define) && !defines.Macros.TryGetValue(name, out define))
			return false;

		string value = definition.Length > name.Length ? definition.Substring(name.Length).Trim() : "";
		if (reportConflict && define.Parameters == null && define.Value != value)
			_g1255._g1277(_g447.DefineConstantDefinedInDifferentWays);

		return true;
	}
}
