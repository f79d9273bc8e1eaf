/*
 * Records message ids in one shared static list and turns an id into a commented warning line.
 * Text gives a known id its sentence or falls back to the enum name, and MessageText puts "# " and
 * the configured warning prefix before it.
 */
using CPlusToPythonLogic;

public static partial class Translator
{
    // Comment lines for the messages that the method-implementation moves report.
    internal static class TranslationMessages
    {
        /// <summary>
        /// This list is static, so ids gathered here remain for the life of the process unless some
        /// caller clears them.
        /// </summary>
        public static readonly System.Collections.Generic.List<TranslationMessageId> Errors = new System.Collections.Generic.List<TranslationMessageId>();

        private static string Text(TranslationMessageId id) => id switch
        {
            TranslationMessageId.MethodDeclarationNotFound => "The original C++ declaration of the following method implementation was not found:",
            _ => id.ToString()
        };

        public static void MessageText(ref string message, TranslationMessageId id) => message = "# " + Options.Defaults.WarningPrefix + " " + Text(id);

        public static void ErrorMessage(TranslationMessageId id) => Errors.Add(id);
    }
}
