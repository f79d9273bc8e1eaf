/*
 * Gives message-box icons as Bitmaps read from the application's assets under src/Assets, keyed by
 * file name. The first request for a name reads the asset and keeps the bitmap, and every later
 * request for that name returns the same object.
 */
using System.Collections.Generic;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace Dorbevo
{
    /// <summary>
    /// Loads the icons of the message boxes from the program's resources, once each.
    /// </summary>
    internal static class IconCache
    {
        private static readonly Dictionary<string, Bitmap> _icons = new Dictionary<string, Bitmap>();

        public static Bitmap GetIcon( string fileName )
        {
            if (!_icons.TryGetValue( fileName, out Bitmap icon ))
            {
                // If opening the asset throws, nothing is stored, so a later call for that name
                // tries again.
                using (System.IO.Stream stream = AssetLoader.Open( new System.Uri( "avares://Dorbevo/src/Assets/" + fileName ) ))
                {
                    icon = new Bitmap( stream );
                }
                _icons[fileName] = icon;
            }
            return icon;
        }
    }
}
