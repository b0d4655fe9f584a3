using MediatR;

namespace MinGjenvinningMaui.Application.UseCases.Commands;

/// <summary>
/// Carries no data, so any two instances are equal; no response expected.
/// </summary>
public partial record OpprettCommand : IRequest{
}
