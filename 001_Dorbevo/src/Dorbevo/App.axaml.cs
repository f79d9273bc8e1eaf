/*
 * Starts the desktop application. It loads the options, creates the main window, makes it the main
 * window of both UserInterface and the desktop lifetime, and then restores its saved size. A
 * failure while loading the options or restoring the size does not stop start-up. Instead, the
 * first such error is passed to UserInterface.ShowStartupError once the window has opened,
 * together with the steps reached. Local variables captured by the handlers track state changes
 * and normal-state sizes, so closing saves the state held before the last change and the last
 * normal size.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;

namespace Dorbevo;

public class App : Application
{
    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            // Each step appends its line before it runs, so the report lists every step reached
            // and not only the one that failed.
            string startupSequence = "";
            Exception startupError = null;
            try
            {
                startupSequence += "Loading the options\r\n";
                OptionsFileManager.InitializeOptions();
            }
            catch (Exception ex)
            {
                startupError = ex;
            }

            startupSequence += "Opening the main window\r\n";
            winMain mainWindow = new winMain();
            UserInterface.MainWindow = mainWindow;
            desktop.MainWindow = mainWindow;

            try
            {
                startupSequence += "Restoring the main window size\r\n";
                // The position is read before restoring, so a changed position afterwards shows
                // that a saved one was applied.
                PixelPoint centred = mainWindow.Position;
                PersistentWindowSizes.RestoreMainWindow(mainWindow);
                // a position saved at the last exit is where the window opens; without one it opens centred
                if (mainWindow.Position != centred)
                {
                    mainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                }
            }
            catch (Exception ex)
            {
                // ??= keeps an earlier options error when both steps fail, so only the first error
                // is reported.
                startupError ??= ex;
            }

            if (startupError != null)
            {
                // The error is shown from Opened so that its dialog has an owner window already on
                // screen.
                mainWindow.Opened += async (sender, e) => await UserInterface.ShowStartupError(mainWindow, startupError, startupSequence);
            }

            // the size before the last change of state, for SaveMainWindow at shut down
            WindowState previousState = mainWindow.WindowState;
            int normalWidth = (int)mainWindow.Width, normalHeight = (int)mainWindow.Height;
            mainWindow.PropertyChanged += (sender, e) =>
            {
                if (e.Property == Window.WindowStateProperty)
                {
                    // OldValue is the state being left: after maximising a normal window, for
                    // example, previousState is Normal.
                    previousState = (WindowState)e.OldValue;
                }
                else if (e.Property == Window.ClientSizeProperty && mainWindow.WindowState == WindowState.Normal)
                {
                    normalWidth = (int)mainWindow.Width;
                    normalHeight = (int)mainWindow.Height;
                }
            };
            mainWindow.Closing += (sender, e) => PersistentWindowSizes.SaveMainWindow(mainWindow, previousState, normalWidth, normalHeight);
        }

        base.OnFrameworkInitializationCompleted();
    }
}
