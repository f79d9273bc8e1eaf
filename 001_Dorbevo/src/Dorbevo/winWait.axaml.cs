/*
 * A modal wait box that starts the given work only after the window has opened. It closes itself
 * when that task ends, whether the task finishes or throws. Cancel does not close it: it sets the
 * shared AppCore.CancelFlag and waits for the work to notice.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Dorbevo;

// Runs a piece of work while showing a modal "please wait" box; Cancel asks the conversion to stop.
partial class winWait : Window
{
    private readonly Func<Task> _work;

    public winWait()
    {
        InitializeComponent();
    }

    public winWait( string title, string message, bool cancelable, Func<Task> work ) : this()
    {
        Title = title;
        lblTitle.Text = title;
        lblMessage.Text = message;
        // An empty message hides the label, so only the title shows until Cancel is pressed.
        lblMessage.IsVisible = message.Length > 0;
        cmdCancel.IsVisible = cancelable;
        _work = work;
    }

    protected override async void OnOpened( EventArgs e )
    {
        base.OnOpened( e );
        try
        {
            await _work();
        }
        finally
        {
            Close();
        }
    }

    void cmdCancel_Click( object sender, RoutedEventArgs e )
    {
        AppCore.CancelFlag = true;
        cmdCancel.IsEnabled = false;
        lblMessage.Text = "Cancelling...";
        lblMessage.IsVisible = true;
    }
}
