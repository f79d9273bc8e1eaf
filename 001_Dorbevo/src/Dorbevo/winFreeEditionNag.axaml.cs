/*
 * Information window whose title and text are built from AppCore.CurrentProductName when it is
 * created. It records no outcome, so the caller only waits for it to close.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Dorbevo;

// Shown once after a conversion while the Free Edition is in effect.
partial class winFreeEditionNag : Window
{
    public winFreeEditionNag()
    {
        InitializeComponent();
        Title = AppCore.CurrentProductName + " - Free Edition";
        // The restrictions text is set in code, with the product name inserted twice.
        txtNag.Text = "You are using the Free Edition of " + AppCore.CurrentProductName + ". " +
            "The Free Edition has some feature restrictions: file and folder conversions stop at the Free Edition's line limit " +
            "(snippet conversions are not limited).\n\nThe Premium Edition license is a subscription license which includes updates and support.";
    }

    void cmdOK_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }
}
