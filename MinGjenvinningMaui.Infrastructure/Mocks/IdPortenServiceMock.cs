/*
 * Login that completes at once with a fixed id token, with no network call or user step; the
 * access and refresh tokens are set but not returned.
 */
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Infrastructure.Integrations.IdPorten.Dtos;

namespace MinGjenvinningMaui.Infrastructure.Mocks
{
    internal class IdPortenServiceMock : IIdPortenService
    {
        public Task<string> LogInAsync()
        {
            var tokens = new IdPortenTokens
            {
                IdToken = "12345534eaeaeaeaewijdwdwada",
                AccessToken = "12345534eaeaeaeaewijdwdwaaa",
                RefreshToken = "12345534eaeaeaeaewijdw12waaa"
            };

            return Task.FromResult(tokens.IdToken);
        }
    }
}
