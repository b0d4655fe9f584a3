using MediatR;

namespace MinGjenvinningMaui.Application.UseCases.Commands;

/// <summary>
/// The handler must return a LogInCommandResult; an unset flag is false.
/// </summary>
public record LogInCommand : IRequest<LogInCommandResult>
{
    public bool UserAgreement { get; set; }

}
