namespace CPlusToPythonLogic.CodeLibraries
{
    /// <summary>Stream features met in converted output that have no direct Python equivalent; each is recorded once per conversion.</summary>
    internal enum CodeBlockType
    {
        /// <summary>
        /// The order of these members must match featureNames, because each member's value is used
        /// as an index into it.
        /// </summary>
        CallsToSetfUsingTwoArgs, CoutBoolAlpha, CoutFillFunction, CoutFlush, CoutInternal, CoutNoBoolAlpha, CoutNoShowBase,
        CoutNoShowPoint, CoutNoShowPos, CoutNoUnitBuf, CoutNoUppercase, CoutSetBase, CoutSetFill, CoutShowBase, CoutShowPoint,
        CoutShowPos, CoutUnitBuf, CoutUppercase
    }

    internal static class OutputFunctions
    {
        public static string indentIncreaseString => TextUtils.IndentUnit;

        /// <summary>
        /// Indexed by (int)CodeBlockType, so each name must sit at its member's position: eighteen
        /// names for eighteen members, and a new member needs its name at the same place.
        /// </summary>
        private static readonly string[] featureNames = { "setf with two arguments", "boolalpha", "fill", "flush", "internal", "noboolalpha", "noshowbase",
            "noshowpoint", "noshowpos", "nounitbuf", "nouppercase", "setbase", "setfill", "showbase", "showpoint", "showpos", "unitbuf", "uppercase" };

        /// <summary>Records a converter comment on the stream feature for the line being converted.</summary>
        public static void AppendToCodeBlock(CodeBlockType type) =>
            ConversionProgress.AddConverterComment("No equivalent to the stream's '" + featureNames[(int)type] + "' in Python's print: it was not converted");

        /// <summary>A Python format field such as {0:>5.2f}; the same field printf's format specifiers become.</summary>
        public static string GetFormatString(int argumentIndex, string width, char conversion, string precision, bool isString, bool leftAlign, bool zeroPad) =>
            StandardLibraryConverter.BuildFormatField(argumentIndex, width, conversion, precision, isString, leftAlign, zeroPad);
    }
}
