/*
 * Logs the user in after making sure the user agreement is accepted. If the request hasn't
 * accepted it, the user guide dialog is shown first. Accepting leads to a token from the IdPorten
 * branch service, which is exchanged through the cloud branch service; any returned token is
 * saved. Failures in that chain are logged and shown as a toast, so the caller only learns whether
 * the agreement was accepted.
 */
using MediatR;
using MinGjenvinningMaui.Domain;
using MinGjenvinningMaui.Domain.Interfaces;

namespace MinGjenvinningMaui.Application.UseCases.Commands
{
    public partial record LogInCommand(bool UserAgreement) : IRequest<LogInCommandResult>;

    internal class LogInCommandHandler(IDialogService _dialogService, IToastService _toastService,
            IBranchFactory<ICloudService> _cloudBranchFactory,
            IBranchFactory<IIdPortenService> _idPortenBranchFactory,
            IDatabaseService _databaseService, ILogService _logService) : IRequestHandler<LogInCommand, LogInCommandResult>
    {
        public async Task<LogInCommandResult> Handle(LogInCommand request, CancellationToken cancellationToken)
        {
            var result = new LogInCommandResult();
            if (!request.UserAgreement)
            {
                var userAgreement = await _dialogService.DisplayUserGuide();
                result.UserAgreement = userAgreement;
                if (!result.UserAgreement)
                {
                    // Declining stops here, before any login attempt.
                    return result;
                }
            }
            // Both paths that reach this point mean the agreement is accepted, so the result
            // always reports true from here on.
            result.UserAgreement = true;

            try
            {
                var idPortenService = await _idPortenBranchFactory.Create();
                var idPortenToken = await idPortenService.LogInAsync();

                var cloudService = await _cloudBranchFactory.Create();
                var token = await cloudService.Auth(idPortenToken);
                // A null token from Auth is not treated as an error: nothing is saved, and the
                // result still reports UserAgreement true.
                if (token != null)
                {
                    await _databaseService.SaveTokenAsync(token);
                }

            }
            catch (Exception ex)
            {
                _logService.Error(ex);
                await _toastService.ShowToast("Feil oppstod ved innlogging. Prøv på nytt.");
            }

            return result;
        }
    }
}
