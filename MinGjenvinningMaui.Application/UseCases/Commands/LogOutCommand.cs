/*
 * Logs out only after the user confirms in a dialog. It deletes the stored Kort data, the tokens
 * and the Kortdisponent records, then navigates to the front page; cancelling does nothing.
 */
using MediatR;
using MinGjenvinningMaui.Domain.Interfaces;

namespace MinGjenvinningMaui.Application.UseCases.Commands
{
    public partial record LogOutCommand : IRequest;

    internal class LogOutCommandHandler(IDialogService _dialogService, IDatabaseService _databaseService,
            INavigationService _navigationService, ILogService _logService) : IRequestHandler<LogOutCommand>
    {
        public async Task Handle(LogOutCommand request, CancellationToken cancellationToken)
        {
            if (!await _dialogService.DisplayConfirm("Logg ut", "Ønsker du å logge ut?", "Ok", "Avbryt"))
            {
                return;
            }

            try
            {
                await _databaseService.DeleteKortReposytoryAsync();
                await _databaseService.DeleteAllTokensAsync();
                await _databaseService.DeleteAllKortdisponentAsync();

                await _navigationService.NavigateToFrontPage("Logget ut");
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed. If one delete throws, the later deletes and the
                // navigation do not run.
                _logService.Error(ex);
            }
        }
    }
}
