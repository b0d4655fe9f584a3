/*
 * Backs a screen with fixed Norwegian title, message and button text set in the constructor; its
 * single command sends the user back to the front page through the injected navigation service.
 */
using MinGjenvinningMaui.Domain.Interfaces;

namespace MinGjenvinningMaui.ViewModels;

public class CardInvalidatedViewModel : ViewModelBase
{
    private readonly INavigationService _navigationService;

    private string _explanationText;
    public string ExplanationText
    {
        get => _explanationText;
        set => SetProperty(ref _explanationText, value);
    }

    private string _buttonText;
    public string ButtonText
    {
        get => _buttonText;
        set => SetProperty(ref _buttonText, value);
    }

    private Command _tryAgainCommand;
    /// <summary>
    /// Built on first access and then cached, so every binding that reads this property gets the
    /// same Command instance.
    /// </summary>
    public Command TryAgainCommand => _tryAgainCommand ??= new Command(async () =>
    {
        await _navigationService.NavigateToFrontPage();
    });


    public CardInvalidatedViewModel(INavigationService navigationService)
    {
        Title = "Kort utløpt";
        ExplanationText = "Ditt kort er utløpt, vennligst logg inn på nytt";
        ButtonText = "Gå til forsiden";
        _navigationService = navigationService;
    }
}
