/*
 * Defines a MediatR request carrying the user-agreement flag, answered with a LogInCommandResult.
 */
using MediatR;

namespace MinGjenvinningMaui.Application.UseCases.Commands;

public partial record LogInCommand : IRequest<LogInCommandResult>
{
    public bool UserAgreement { get; set; } = UserAgreement;

}
