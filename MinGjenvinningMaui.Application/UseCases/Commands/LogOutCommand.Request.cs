using MediatR;

namespace MinGjenvinningMaui.Application.UseCases.Commands;

/// <summary>
/// Expects no response; having no members, every instance compares equal.
/// </summary>
public partial record LogOutCommand : IRequest
{
}
