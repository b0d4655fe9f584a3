/*
 * Calls the cloud service's Opprett with the stored access token and saves the returned
 * Kortdisponent and Kortliste. It then navigates according to how many entries the list holds.
 * Without a stored token it returns silently. An UnauthorizedAccessException deletes all stored
 * tokens before showing a toast; any other exception is only logged and shown as a toast.
 */
using MediatR;
using MinGjenvinningMaui.Domain;
using MinGjenvinningMaui.Domain.Interfaces;
using System;

namespace MinGjenvinningMaui.Application.UseCases.Commands
{
    public partial record OpprettCommand : IRequest;

    internal class OpprettCommandHandler(IToastService _toastService,
            IBranchFactory<ICloudService> _cloudBranchFactory, IDatabaseService _databaseService,
            INavigationService _navigationService, ILogService _logService) : IRequestHandler<OpprettCommand>
    {
        public async Task Handle(OpprettCommand request, CancellationToken cancellationToken)
        {
            try
            {
                var token = await _databaseService.GetTokenAsync();
                if (token == null)
                {
                    return;
                }

                var cloudService = await _cloudBranchFactory.Create();
                var kortdisponentKortliste = await cloudService.Opprett(token.AccessToken);
                await _databaseService.SaveKortdisponentAsync(kortdisponentKortliste.Kortdisponent);
                await _databaseService.SaveKortlisteAsync(kortdisponentKortliste.Kortliste);
                // Count 3 opens the list view, Count 1 opens that single card by its Kortnummer,
                // and Count 0 leads to the no-agreement page. A null Kortliste throws here and
                // lands in the general catch below.
                if (kortdisponentKortliste.Kortliste!.Count > 1)
                {
                    await _navigationService.NavigateToAuthorizationCardList();
                }
                else if (kortdisponentKortliste.Kortliste.Count == 1)
                {
                    await _navigationService.NavigateToAuthorizationCard(kortdisponentKortliste.Kortliste.First().Kortnummer);
                }
                else
                {
                    await _navigationService.NavigateToNoAgreement();
                }
            }
            catch (UnauthorizedAccessException unauthex)
            {
                _logService.Error(unauthex);
                // With the tokens gone, a later OpprettCommand returns early at the null check
                // until LogInCommand saves a new token.
                await _databaseService.DeleteAllTokensAsync();
                await _toastService.ShowToast("Det skjedde en feil med innloggingen. Prøv igjen senere.");
                return;
            }
            catch (Exception ex)
            {
                _logService.Error(ex);
                await _toastService.ShowToast("Teknisk feil eller manglende internettilgang.");
                return;
            }
        }
    }
}
