namespace Dorbevo
{
    /// <summary>
    /// The search state shared by the find dialogs (term, case, whole word, regex), kept by SnippetCorePrep.
    /// </summary>
    internal class SearchBase : SnippetCorePrep
    {
        protected static string SearchTerm => FindText;

        protected static bool MatchWholeWord => WholeWord;

        protected static void SetSearchCriteria( string term, bool matchCase, bool matchWholeWord, bool useRegex )
        {
            SetFindRegex( term, matchCase, matchWholeWord, useRegex );
        }
    }

    internal enum SearchTarget
    {
        OriginalCode,
        ConvertedCode
    }
}
