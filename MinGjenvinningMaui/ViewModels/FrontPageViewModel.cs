using MediatR;
using MinGjenvinningMaui.Application.UseCases.Commands;

namespace MinGjenvinningMaui.ViewModels;

/// <summary>
/// The "Message" navigation query value is shown as the explanation under the login button.
/// </summary>
[QueryProperty(nameof(Message), "Message")]
public class FrontPageViewModel : ViewModelBase
{
    private readonly IMediator _mediator;

    private string? _userExplanationText;
    private string? _appVersion;
    private Command? _loginCommand;
    private Command? _onAppearingCommand;

    public FrontPageViewModel(IMediator mediator)
    {
        _mediator = mediator;
    }

    public string? Message
    {
        get => UserExplanationText;
        set => UserExplanationText = value == null ? null : Uri.UnescapeDataString(value);
    }

    public string? UserExplanationText
    {
        get => _userExplanationText;
        set => SetProperty(ref _userExplanationText, value);
    }

    public string? AppVersion
    {
        get => _appVersion;
        set => SetProperty(ref _appVersion, value);
    }

    public Command LoginCommand => _loginCommand ??= new Command(async () => await Login());

    public Command OnAppearingCommand => _onAppearingCommand ??= new Command(async () => await OnAppearing());

    private async Task Login()
    {
        IsBusy = true;
        try
        {
            var result = await _mediator.Send(new LogInCommand(false));
            if (result.UserAgreement)
            {
                await _mediator.Send(new OpprettCommand());
            }
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// With a stored token the cards are fetched at once; without one OpprettCommand does nothing
    /// and the page waits for the login.
    /// </summary>
    private async Task OnAppearing()
    {
        if (IsBusy)
        {
            return;
        }

        AppVersion = "Versjon: " + VersionTracking.CurrentVersion;
        IsBusy = true;
        try
        {
            await _mediator.Send(new OpprettCommand());
        }
        finally
        {
            IsBusy = false;
        }
    }
}
