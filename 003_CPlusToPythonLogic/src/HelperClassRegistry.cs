/*
 * Records which Python helper classes the converted code needs, namely the array helper and the
 * by-reference wrapper, and supplies their text. The static constructor fills a dictionary keyed
 * by HelperClassKind with each class's name, file name and source. Converters set the flags
 * through MarkUsed, and output code reads them through AppendUsedHelpers, UsedHelpers or AnyUsed.
 * The flags are static state shared across conversions: AppendUsedHelpers clears each flag it
 * writes, and ResetAll clears them all.
 */
using System.Collections.Generic;

public static class HelperClassRegistry
{
    /// <summary>
    /// Holds exactly the two kinds added in Initialize. Any other kind is never marked or reported
    /// as used.
    /// </summary>
    private static readonly Dictionary<HelperClassKind, HelperClassInfo> helpers;

    static HelperClassRegistry()
    {
        helpers = new Dictionary<HelperClassKind, HelperClassInfo>();
        Initialize();
    }
    private static void Initialize()
    {
        helpers.Clear();
        // Each file name is a fixed base name plus the current OutputFile.Extension.
        helpers.Add(HelperClassKind.ArrayHelper, new HelperClassInfo(HelperClasses.ArrayHelperClassName, "converter_arrays" + OutputFile.Extension, HelperClasses.ArrayHelperClassText));
        helpers.Add(HelperClassKind.RefObject, new HelperClassInfo(HelperClasses.RefObjectClassName, "converter_ref_object" + OutputFile.Extension, HelperClasses.RefObjectText));
    }

    internal static void MarkUsed(HelperClassKind kind)
    {
        if (helpers.ContainsKey(kind))
        {
            helpers[kind].MarkUsed();
        }
    }
    internal static bool IsUsed(HelperClassKind kind)
    {
        return helpers.ContainsKey(kind) && helpers[kind].IsUsed;
    }
    public static void ResetAll()
    {
        foreach (HelperClassKind key in helpers.Keys)
        {

            helpers[key].IsUsed = false;
        }
    }

    /// <summary>
    /// Appends each used helper to code as a blank-line-separated header comment naming the current
    /// product, followed by the class text. It then clears that helper's flag, so a second call
    /// adds nothing. OutputText is overwritten each time.
    /// </summary>
    public static void AppendUsedHelpers(ref string code)
    {
        foreach (HelperClassKind key in helpers.Keys)
        {

            if (helpers[key].IsUsed)
            {
                helpers[key].OutputText = "\r\n\r\n# Helper class added by " + AppCore.CurrentProductName + ":";

                helpers[key].OutputText += "\r\n\r\n" + helpers[key].ClassText;

                code += helpers[key].OutputText;

                helpers[key].IsUsed = false;
            }
        }
    }

    /// <summary>
    /// Unlike AppendUsedHelpers, this getter leaves the flags set. It overwrites OutputText with
    /// the bare class text, making sure it ends in CRLF.
    /// </summary>
    public static List<HelperClassInfo> UsedHelpers
    {
        get

        {
            List<HelperClassInfo> used = new List<HelperClassInfo>();

            foreach (HelperClassKind key in helpers.Keys)
            {
                if (helpers[key].IsUsed)
                {
                    helpers[key].OutputText = helpers[key].ClassText;
                    if (!StringOps.EndsWithText(helpers[key].OutputText, "\r\n"))
                    {
                        helpers[key].OutputText += "\r\n";
                    }
                    used.Add(helpers[key]);
                }
            }

            return used;
        }
    }
    internal static bool AnyUsed
    {
        get
        {
            foreach (HelperClassKind key in helpers.Keys)
            {
                if (helpers[key].IsUsed)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public sealed class HelperClassInfo
    {
        private readonly string className;

        public string FileName
        {
            get;
        }
        public string ClassText
        {
            get;
        }
        public string OutputText = "";
        /// <summary>
        /// Set by MarkUsed and cleared by the registry's ResetAll and AppendUsedHelpers.
        /// </summary>
        public bool IsUsed;

        public HelperClassInfo(string className, string fileName, string classText)
        {
            this.className = className;
            FileName = fileName;
            ClassText = classText;
        }

        public void MarkUsed()
        {
            IsUsed = true;
        }
    }
}
