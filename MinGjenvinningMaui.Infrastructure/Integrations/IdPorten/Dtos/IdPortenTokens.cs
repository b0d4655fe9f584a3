/*
 * Plain holder for the three tokens that an ID-porten login returns; every token may be null.
 */
namespace MinGjenvinningMaui.Infrastructure.Integrations.IdPorten.Dtos
{
    public class IdPortenTokens
    {
        public string? IdToken { get; set; }

        public string? AccessToken { get; set; }

        public string? RefreshToken { get; set; }
    }
}
