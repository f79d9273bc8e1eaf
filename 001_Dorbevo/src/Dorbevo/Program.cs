/*
 * Starts the Avalonia desktop application: it builds an app around App and runs it with the
 * classic desktop lifetime until the last window closes.
 */
using Avalonia;

namespace Dorbevo;

internal class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
    }

    public static AppBuilder BuildAvaloniaApp()
    {
        return AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .WithInterFont()
            .LogToTrace();
    }
}
