/*
 * Declares the web service calls. Auth turns an ID-porten token into a Token. The other three use
 * an access token to fetch, verify or validate cards.
 */
using MinGjenvinningMaui.Domain.Models;

namespace MinGjenvinningMaui.Domain.Interfaces;

public interface ICloudService
{
    Task<Token?> Auth(string idPortenToken);
    Task<KortdisponentKortliste> Opprett(string accessToken);
    Task<Kort?> Verifiser(string accessToken, Kort kort);
    Task<Gyldighet> Valider(Kort kort, string accessToken, CancellationToken cancellationToken);
}
