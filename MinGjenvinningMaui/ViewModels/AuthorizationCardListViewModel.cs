using System.Collections.ObjectModel;
using MediatR;
using MinGjenvinningMaui.Application.UseCases.Commands;
using MinGjenvinningMaui.Domain;
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Domain.Models;
using MinGjenvinningMaui.Views;

namespace MinGjenvinningMaui.ViewModels;

using Microsoft.Maui.Controls;

public class AuthorizationCardListViewModel : ViewModelBase
{
    private readonly IMediator mediator;
    private readonly IDatabaseService databaseService;
    private readonly IBranchFactory<ICloudService> cloudBranchFactory;
    private readonly INavigationService navigationService;
    private readonly ILogService logService;

    private Command? _goBackCommand;
    private bool _errorMessageIsVisible;
    private string? _errorMessageText;
    private string? _statusMessage;
    private ObservableCollection<Kort>? _cardList;
    private Command<Kort>? _itemTappedCommand;
    private Command? _logoutCommand;
    private Command? _onAppearingCommand;

    /// <summary>
    /// Konstruerer en instans av <see cref="AuthorizationCardListViewModel"/>.
    /// </summary>
    /// <param name="_mediator">Mediator som brukes til å sende spørringer og kommandoer.</param>
    /// <param name="_databaseService">Tjeneste for databasetilgang og tokenhåndtering.</param>
    /// <param name="_cloudBranchFactory">Tjeneste for sjekk av kortstatus.</param>
    /// <param name="_navigationService">Tjeneste for navigasjon mellom sider i appen.</param>
    /// <param name="_logService">Tjeneste for logging.</param>
    public AuthorizationCardListViewModel(
        IMediator _mediator,
        IDatabaseService _databaseService,
        IBranchFactory<ICloudService> _cloudBranchFactory,
        INavigationService _navigationService,
        ILogService _logService)
    {
        mediator = _mediator;
        databaseService = _databaseService;
        cloudBranchFactory = _cloudBranchFactory;
        navigationService = _navigationService;
        logService = _logService;
    }

    // Properties
    public bool ErrorMessageIsVisible
    {
        get => _errorMessageIsVisible;
        set => SetProperty(ref _errorMessageIsVisible, value);
    }

    public string? ErrorMessageText
    {
        get => _errorMessageText;
        set => SetProperty(ref _errorMessageText, value);
    }

    public string? StatusMessage
    {
        get => _statusMessage;
        set => SetProperty(ref _statusMessage, value);
    }

    public ObservableCollection<Kort>? CardList
    {
        get => _cardList;
        set => SetProperty(ref _cardList, value);
    }

    public Command<Kort> ItemTappedCommand => _itemTappedCommand ??= new Command<Kort>(
        async kort => await ExecuteItemTappedCommand(kort));

    public Command LogoutCommand => _logoutCommand ??= new Command(
        async () => await ExecuteLogoutCommand());

    public Command OnAppearingCommand => _onAppearingCommand ??= new Command(
        async () => await OnAppearing());

    /// <summary>
    /// Utfører logg ut kommando.
    /// </summary>
    /// <param name="message">En melding om hvorfor brukeren blir logget ut</param>
    /// <returns>En <see cref="Task"/> som representerer den asynkrone logg ut kommandoen.</returns>
    public async Task ExecuteLogoutCommand(string message = null)
    {
        await mediator.Send(new LogOutCommand());
    }

    // Metoden som håndterer hva som skal skje når knappen som tilsvarer et kort trykkes på.
    public async Task ExecuteItemTappedCommand(Kort kort)
    {
        await navigationService.NavigateToAuthorizationCard(kort.Kortnummer);
    }

    /// <summary>
    /// Metode som validerer alle kortene til brukeren
    /// </summary>
    /// <param name="kortliste"></param>
    /// <returns>Om alle kortene til brukeren er gyldige eller ikke</returns>
    private async Task<bool> ValidateAllCards(IList<Kort> kortliste)
    {
        try
        {
            var cancellationTokenSource = new CancellationTokenSource();
            var validateTask = Task.Run(async () =>
            {
                foreach (var kort in kortliste)
                {
                    if (!await ValidateCard(kort, cancellationTokenSource.Token))
                    {
                        return false;
                    }
                }
                return true;
            });
                
            if (await Task.WhenAny(validateTask, Task.Delay(10000, cancellationTokenSource.Token)) == validateTask)
            {
                // Validation completed within 10 seconds
                return validateTask.Result;
            }
            else
            {
                // Validation took longer than 10 seconds
                cancellationTokenSource.Cancel();
                return true;
            }
        }
        catch (TaskCanceledException e)
        {
            logService.Error(e);
            return true;
        }
    }
    
    /// <summary>
    /// Metoden som validerer om kortet er gyldig eller ikke
    /// </summary>
    /// <param name="kort"></param>
    /// <param name="cancellationToken">Et "kanseller token" som frivillig kan legges til</param>
    /// <returns></returns>
    private async Task<bool> ValidateCard(Kort kort, CancellationToken? cancellationToken = null)
    {
        try
        {
            // Vent på alle asynkrone operasjoner
            var token = await databaseService.GetTokenAsync();
            
            var timeSinceLastValidated = DateTime.UtcNow - kort.ForrigeValidering;
            var hoursSinceLastValidated = timeSinceLastValidated?.TotalHours;
            
            //Sjekker om det er nødvendig å validere kortet , hvis gyldighet == 2 og det er mer enn 24 timer siden forrige gang
            if (kort.Gyldighet == Gyldighet.Gyldig &&
                (kort.ForrigeValidering == null || hoursSinceLastValidated > 24))
            {
                //Det har gått mer en 24 timer og vi må derfor validere igjen. 
                var cloudService = await cloudBranchFactory.Create();
                var sjekkResult = await cloudService.Valider(kort, token.AccessToken, cancellationToken ?? CancellationToken.None);
                if (sjekkResult == Gyldighet.Gyldig)
                {
                    kort.ForrigeValidering = DateTime.UtcNow;
                    await databaseService.UpdateKortAsync(kort);
                    return true;
                }
                else
                {
                    await databaseService.DeleteKortReposytoryAsync();
                    await databaseService.DeleteAllTokensAsync();
                    await databaseService.DeleteAllKortdisponentAsync();
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
        catch (Exception e)
        {
            logService.Error(e);
            return true;
        }
    }

    /// <summary>
    /// Metode som kalles hver gang siden blir vist.
    /// </summary>
    /// <returns>En <see cref="Task"/> som representerer den asynkrone operasjonen.</returns>
    public async Task OnAppearing()
    {
        Title = "Dine kort";

        try
        {
            IsBusy = true;

            if (await databaseService.GetTokenAsync() == null)
            {
                var message = "Logg inn med ID-porten.";
                await navigationService.NavigateToFrontPage(message);
                return;
            }
            
            // Henter alle kortene med tilhørende kategoriklasser til listen.
            IList<Kort> authorizationCards = null;

            try
            {
                authorizationCards = await databaseService.GetKortlisteAsync();
            }
            catch (Exception e)
            {
                logService.Error(e);
                await mediator.Send(new LogOutCommand());
                return;
            }
            
            var hasCards = authorizationCards?.Any();
            if (hasCards != null && hasCards.Value)
            {
                //Sjekker om kortene er gyldige og validerer gyldigheten på nytt etter 24 timer
                if (await ValidateAllCards(authorizationCards!) == false)
                {
                    await Shell.Current.GoToAsync($"/{nameof(CardInvalidatedPage)}");
                    return;
                }
            }
                
            if (authorizationCards is null || authorizationCards.Count == 0)
            {
                await Shell.Current.GoToAsync($"/{nameof(MunicipalityLacksAgreementPage)}");
                return;
            }
            if (authorizationCards.Count == 1)
            {
                var authorizationCard = authorizationCards.First();
                await navigationService.NavigateToAuthorizationCard(authorizationCard.Kortnummer);
                return;
            }

            //Hvis brukeren har mer en ett kort skal korteene vises på en liste, og derfor må alle korteccategoriene samles i en liste.
            CardList = new(authorizationCards);
        }
        catch (Exception e)
        {
            logService.Error(e);
        }
        finally
        {
            IsBusy = false;
        }
    }
}
