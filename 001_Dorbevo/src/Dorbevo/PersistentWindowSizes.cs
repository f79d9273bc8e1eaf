/*
 * Saves and restores window state, size and position through RegistryAccess. The main window uses
 * fixed keys, and any other window uses keys derived from its title. Save calls belong in closing
 * or shutdown code and restore calls in loading code, so that a restore reads what the last save
 * wrote. Position is recorded only in the Normal state, so a session ending maximized keeps the
 * last normal position for the next restore.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;

namespace Dorbevo
{
	internal static class PersistentWindowSizes
	{
		private const	string	MainWindowStateKey		= "main_window_state";

		private const	string	MaximizedBeforeMinimizedKey	= "maximized_before_minimized";
		private const	string	MainWindowWidthKey		= "main_window_width_avalonia";
		private const	string	MainWindowHeightKey		= "main_window_height_avalonia";

		private const	string	MainWindowXKey			= "main_window_x_avalonia";

		private const	string	MainWindowYKey			= "main_window_y_avalonia";

		public static void RestoreMainWindow( Avalonia.Controls.Window winMain )
		{
			string str = RegistryAccess.GetString( MainWindowStateKey, "Normal" );

			// A saved Maximized state wins outright, and the stored size and position are not
			// applied.
			if (str == "Maximized")
			{
				winMain.WindowState = WindowState.Maximized;
				return;
			}

			if (str == "Minimized")
			{
				// A window closed while minimized reopens maximized if it had been maximized
				// before minimizing. Otherwise it falls through to the stored normal size and
				// position.
				if (RegistryAccess.GetBool( MaximizedBeforeMinimizedKey, false ))
				{
					winMain.WindowState = WindowState.Maximized;
					return;
				}
			}

			int width = RegistryAccess.GetInt( MainWindowWidthKey, 0 );
			int height = RegistryAccess.GetInt( MainWindowHeightKey, 0 );

			// Zero means no stored width. A stored size below the window's minimum is ignored, so
			// the window keeps its design size.
			if (width != 0)
			{
				if (width >= winMain.MinWidth)
				{
					winMain.Width = width;
				}
			}

			if (height != 0)
			{
				if (height >= winMain.MinHeight)
				{
					winMain.Height = height;
				}
			}

			int x = RegistryAccess.GetInt( MainWindowXKey, 0 );
			int y = RegistryAccess.GetInt( MainWindowYKey, 0 );

			// A position is applied only when both coordinates are positive, so a saved coordinate
			// of 0 or less leaves placement at its default.
			if (x > 0 && y > 0)
			{
				winMain.Position = new PixelPoint( x, y );
			}
		}

		// NOTE|NB: Call this method from the application's shut down procedure.
		public static void SaveMainWindow( Avalonia.Controls.Window winMain, WindowState previousWindowState, int width, int height )
		{
			RegistryAccess.SetString( MainWindowStateKey, winMain.WindowState.ToString() );

			// When minimized, the size comes from the caller's width and height rather than from
			// the window, together with whether the previous state was Maximized. Position is not
			// saved in this case.
			if (winMain.WindowState == WindowState.Minimized)
			{
				RegistryAccess.SetBool( MaximizedBeforeMinimizedKey, previousWindowState == WindowState.Maximized );
				RegistryAccess.SetInt( MainWindowWidthKey, width );
				RegistryAccess.SetInt( MainWindowHeightKey, height );
			}
			else if (winMain.WindowState == WindowState.Normal)
			{
				RegistryAccess.SetInt( MainWindowWidthKey, (int)winMain.Width );
				RegistryAccess.SetInt( MainWindowHeightKey, (int)winMain.Height );
				RegistryAccess.SetInt( MainWindowXKey, winMain.Position.X );
				RegistryAccess.SetInt( MainWindowYKey, winMain.Position.Y );
			}
		}


		/// <summary>
		/// This method is especially useful if a window can be present in more than one instance,
		/// because window size preferences are unique to each window title.
		/// </summary>

		private static string WidthKey( Avalonia.Controls.Window window )
		{
			// Keys derive from the title, so windows sharing a title share stored geometry, and
			// changing a title loses its saved values.
			return StringHelpers.ToSettingsKey( window.Title ) + "_avalonia_width";
		}

		private static string HeightKey( Avalonia.Controls.Window window )
		{
			return StringHelpers.ToSettingsKey( window.Title ) + "_avalonia_height";
		}

		private static string XKey( Avalonia.Controls.Window window )
		{
			return StringHelpers.ToSettingsKey( window.Title ) + "_avalonia_x";
		}

		private static string YKey( Avalonia.Controls.Window window )
		{
			return StringHelpers.ToSettingsKey( window.Title ) + "_avalonia_y";
		}

		/// <summary>
		/// NOTE|NB: Call this method from the window's loading procedure.
		/// </summary>
		public static void RestoreWindow( Avalonia.Controls.Window window )
		{
			int width = RegistryAccess.GetInt( WidthKey( window ), 0 );

			// A stored size only ever enlarges the window: a stored 0, or any value not larger
			// than the current width, leaves it unchanged.
			if (width > window.Width)
			{
				window.Width = width;
			}

			int height = RegistryAccess.GetInt( HeightKey( window ), 0 );

			if (height > window.Height)
			{
				window.Height = height;
			}

			int x = RegistryAccess.GetInt( XKey( window ), 0 );
			int y = RegistryAccess.GetInt( YKey( window ), 0 );

			if (x > 0 && y > 0)
			{
				window.Position = new PixelPoint( x, y );
			}
		}

		/// <summary>
		/// NOTE|NB: Call this method from the window's closing procedure.
		/// </summary>
		public static void SaveWindow( Avalonia.Controls.Window window )
		{
			if (window.WindowState == WindowState.Normal)
			{
				RegistryAccess.SetInt( WidthKey( window ), (int)window.Width );

				RegistryAccess.SetInt( HeightKey( window ), (int)window.Height );

				RegistryAccess.SetInt( XKey( window ), window.Position.X );

				RegistryAccess.SetInt( YKey( window ), window.Position.Y );
			}
		}

	}
}
