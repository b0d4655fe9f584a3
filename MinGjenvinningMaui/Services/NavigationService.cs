/*
 * Wraps Shell routing for the card screens. Most methods push a page route onto the current
 * navigation stack, some with a card number in the query, while returning to the front page pops
 * back instead.
 */
using MinGjenvinningMaui.Domain.Interfaces;

namespace MinGjenvinningMaui.Services
{
    internal class NavigationService : INavigationService
    {
        public async Task NavigateToAuthorizationCard(string kortnummer)
        {
            await Shell.Current.GoToAsync($"/{nameof(Views.AuthorizationCardPage)}?uuid={kortnummer}");
        }


        public async Task NavigateToAuthorizationCardList()
        {
            await Shell.Current.GoToAsync($"/{nameof(Views.AuthorizationCardListPage)}");
        }

        public async Task NavigateToFrontPage(string? messageValue = null)
        {
            // Goes back two pages; a null message is sent as an empty Message value.
            await Shell.Current.GoToAsync($"../..?{nameof(ViewModels.FrontPageViewModel.Message)}={messageValue}");
        }

        public async Task NavigateToNoAgreement()
        {
            await Shell.Current.GoToAsync($"/{nameof(Views.MunicipalityLacksAgreementPage)}");
        }

        public async Task NavigateToCardInvalidated()
        {
            await Shell.Current.GoToAsync($"/{nameof(Views.CardInvalidatedPage)}");
        }

        public async Task NavigateToHistory(string kortnummer)
        {
            // A null card number is sent as an empty query value.
            await Shell.Current.GoToAsync($"{nameof(Views.CardHistoryPage)}?kortnummer={(kortnummer ?? string.Empty)}");
        }
    }
}
