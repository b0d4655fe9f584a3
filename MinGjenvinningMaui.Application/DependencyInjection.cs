/*
 * Registers MediatR and every request handler found in the assembly that holds LogOutCommand,
 * making these command handlers resolvable.
 */
using Microsoft.Extensions.DependencyInjection;
using MinGjenvinningMaui.Application.UseCases.Commands;

namespace MinGjenvinningMaui.Application;

public static class DependencyInjection
{
    public static IServiceCollection AddApplicationServices(this IServiceCollection services)
    {
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssemblies(typeof(LogOutCommand).Assembly));

        return services;
    }
}
