using System.Text;

namespace Dorbevo
{
    internal static class StringHelpers
    {
        /// <summary>
        /// Makes a settings key from a text such as a window title: "Find in Original Code" gives "find_in_original_code".
        /// </summary>
        public static string ToSettingsKey( string text )
        {
            StringBuilder key = new StringBuilder();
            foreach (char c in (text ?? "").Trim())
            {
                if (char.IsLetterOrDigit( c ))
                {
                    key.Append( char.ToLowerInvariant( c ) );
                }
                else if (key.Length > 0 && key[key.Length - 1] != '_')
                {
                    key.Append( '_' );
                }
            }
            return key.ToString().TrimEnd( '_' );
        }
    }
}
