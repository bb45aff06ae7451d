namespace MoNo.Wpf
{
    /// <summary>
    /// A dialog's view model that tells, when the dialog closes, whether it was accepted.
    /// </summary>
    public interface IDialogModel
    {
        bool DialogResult { get; }
    }
}
