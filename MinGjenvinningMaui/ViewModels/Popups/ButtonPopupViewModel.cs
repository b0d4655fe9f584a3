namespace MinGjenvinningMaui.ViewModels.Popups;

/// <summary>
/// Texts of a confirmation popup; the dialog service fills them before the popup is shown.
/// </summary>
public class ButtonPopupViewModel : ViewModelBase
{
    private string? _titleText;
    private string? _bodyText;
    private string? _cancelButtonText;
    private string? _confirmButtonText;

    public string? TitleText
    {
        get => _titleText;
        set => SetProperty(ref _titleText, value);
    }

    public string? BodyText
    {
        get => _bodyText;
        set => SetProperty(ref _bodyText, value);
    }

    public string? CancelButtonText
    {
        get => _cancelButtonText;
        set => SetProperty(ref _cancelButtonText, value);
    }

    public string? ConfirmButtonText
    {
        get => _confirmButtonText;
        set => SetProperty(ref _confirmButtonText, value);
    }
}
