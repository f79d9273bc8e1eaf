using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Avalonia.Controls;

namespace Dorbevo
{
    /// <summary>
    /// Drives the find dialog and find-next over one text box. The shared search settings live in
    /// SearchBase.
    /// </summary>
    internal sealed class FindController : SearchBase
    {
        /// <summary>
        /// The text box being searched.
        /// </summary>
        private readonly TextBox _textBox;

        private readonly Avalonia.Controls.Window _ownerWindow;

        /// <summary>
        /// The find window.
        /// </summary>
        private Dorbevo.winFind _findWindow;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="ownerWindow"></param>
        public FindController( TextBox textBox, Avalonia.Controls.Window ownerWindow )
        {
            _textBox = textBox;
            _ownerWindow = ownerWindow;
        }

        /// <summary>
        /// Performs a search.
        /// </summary>
        public async Task ShowFindDialog( SearchTarget target )
        {
            // make sure there is something there to search.
            if (string.IsNullOrWhiteSpace( _textBox.Text ))
            {
                if (target == SearchTarget.OriginalCode)
                {
                    await UserInterface.ShowInformation( _ownerWindow, "There is no original code to search." );
                }
                else
                {
                    await UserInterface.ShowInformation( _ownerWindow, "There is no converted code to search." );
                }

                _textBox.Focus();
                return;
            }

            // the term specifically selected by the user always takes priority
            string term;
            // Selected text becomes the term only outside regex mode. In regex mode, or with no
            // selection, the stored term is reused.
            if (_textBox.SelectedText.Length > 0 && !SearchBase.UseRegex)
            {
                term = _textBox.SelectedText;
            }
            else if (SearchBase.SearchTerm.Length > 0)
            {
                term = SearchBase.SearchTerm;
            }
            else
            {
                term = "";
            }

            string title;
            if (target == SearchTarget.OriginalCode)
            {
                title = "Find in Original Code";
            }
            else
            {
                title = "Find in Converted Code";
            }

            // Keeps a reference so that later "not found" messages can be shown over this dialog.
            _findWindow = new winFind( title, term, SearchBase.MatchCase, SearchBase.MatchWholeWord,
                SearchBase.UseRegex, this );
            await _findWindow.ShowDialog( _ownerWindow );
        }

        /// <summary>
        /// Find the next match of the settings specified in the find dialog.
        /// </summary>
        public async Task FindNext()
        {
            await FindNextMatch( false );
        }

        /// <summary>
        /// Perform a search on a term specified by the user in winFind.
        /// </summary>
        /// <param name="term"></param>
        /// <param name="matchCase"></param>
        /// <param name="matchWholeWord"></param>
        /// <param name="useRegex"></param>
        public async Task Find( string term, bool matchCase, bool matchWholeWord, bool useRegex )
        {
            SearchBase.SetSearchCriteria( term, matchCase, matchWholeWord, useRegex );

            await FindNextMatch( true );
        }

        /// <summary>
        /// Performs a find next with the current data.
        /// </summary>
        private async Task FindNextMatch( bool fromFindWindow )
        {
            // start at the current index and search for a match
            string text = _textBox.Text;
            Match regexMatch = null;
            bool regexException = false;
            int index = -1;
            // The search starts one past the selection start so that a repeated find moves beyond
            // the current match. When that position is at or past the end, this pass is skipped.
            if (_textBox.SelectionStart + 1 < text.Length)
            {
                index = SearchBase.FindIndex( text, _textBox.SelectionStart + 1, out regexMatch,
                    out regexException );
            }

            // Wraps around: a miss after the caret retries from the start of the text, and only a
            // miss there counts as not found.
            if (index == -1)
            {
                index = SearchBase.FindIndex( text, 0, out regexMatch, out regexException );

                if (index == -1)
                {
                    // Messages are parented to the find dialog when the search came from it, so
                    // they appear above that dialog.
                    if (fromFindWindow)
                    {
                        await UserInterface.ShowInformation( _findWindow, "The term \"" + SearchBase.SearchTerm + "\" was not found." );
                    }
                    else
                    {
                        await UserInterface.ShowInformation( _ownerWindow, "The term \"" + SearchBase.SearchTerm + "\" was not found." );
                    }
                }
            }

            if (regexException)
            {
                if (fromFindWindow)
                {
                    await UserInterface.ShowInformation( _findWindow, "The regex specified caused an exception in the call to System.Text.RegularExpressions.Regex.Match." );
                }
                else
                {
                    await UserInterface.ShowInformation( _ownerWindow, "The regex specified caused an exception in the call to System.Text.RegularExpressions.Regex.Match." );
                }
            }

            if (index > -1)
            {
                // if the term was found, set the index to its location and
                // select the text
                _textBox.CaretIndex = index;
                _textBox.SelectionStart = index;

                // The selection length comes from the actual match in regex mode, because the
                // pattern length differs from the matched text.
                if (SearchBase.UseRegex)
                {
                    _textBox.SelectionEnd = index + regexMatch.Length;
                }
                else
                {
                    _textBox.SelectionEnd = index + SearchBase.SearchTerm.Length;
                }
                _textBox.Focus();
            }
        }

    }
}
