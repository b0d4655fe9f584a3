using MediatR;
using MinGjenvinningMaui.Application.UseCases.Commands;

namespace MinGjenvinningMaui.ViewModels;

public class MunicipalityLacksAgreementViewModel : ViewModelBase
{
    private readonly IMediator _mediator;

    public string ExplanationText => "Kommunen din har ikke avtale om Min Gjenvinning ennå. Du kan ikke bruke appen på din gjenvinningsstasjon.";

    public string ButtonText => "Logg ut";

    private Command? _logoutCommand;
    /// <summary>
    /// The stored sign-in is what sends the front page on to this page, so the way back to the
    /// front page is to log out.
    /// </summary>
    public Command LogoutCommand => _logoutCommand ??= new Command(async () =>
    {
        await _mediator.Send(new LogOutCommand());
    });

    public MunicipalityLacksAgreementViewModel(IMediator mediator)
    {
        Title = "Ingen avtale";
        _mediator = mediator;
    }
}
