namespace Dorbevo
{
    // How a dialog was closed: the options windows expose it in one of two forms.
    internal enum DialogOutcome
    {
        OK,
        Cancel
    }

    internal interface IDialogOutcome
    {
        DialogOutcome DialogOutcome { get; }
    }

    internal enum DialogResult
    {
        OK,
        Cancel
    }

    internal interface IResultWindow
    {
        DialogResult DialogResult { get; }
    }

    internal interface IDialogResultWindow : IResultWindow
    {
    }
}
