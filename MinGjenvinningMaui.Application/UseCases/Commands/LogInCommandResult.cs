/*
 * Carries the user-agreement flag back as the LogInCommand's response.
 */
namespace MinGjenvinningMaui.Application.UseCases.Commands;

public record LogInCommandResult
{
    public bool UserAgreement { get; set; }

}
