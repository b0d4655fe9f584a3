/*
 * Moves between the app's screens. The card and history pages take a card number, and the front
 * page takes an optional message.
 */
namespace MinGjenvinningMaui.Domain.Interfaces;

public interface INavigationService
{
    Task NavigateToAuthorizationCard(string kortnummer);
    Task NavigateToAuthorizationCardList();
    Task NavigateToFrontPage(string? messageValue = null);
    Task NavigateToNoAgreement();
    Task NavigateToCardInvalidated();
    Task NavigateToHistory(string kortnummer);
}
