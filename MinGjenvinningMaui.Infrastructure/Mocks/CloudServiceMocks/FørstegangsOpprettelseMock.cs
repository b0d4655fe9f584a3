/*
 * Stands in for the cloud service with fixed data for a first-time card setup. Auth always returns
 * the same token, Opprett returns one cardholder with one valid card, Valider always reports
 * Gyldig, and Verifiser returns a new valid card. No argument is read, and no request is sent.
 */
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Domain.Models;

namespace MinGjenvinningMaui.Infrastructure.Mocks.CloudServiceMocks;

internal class FørstegangsOpprettelseMock : ICloudService
{
    public Task<Token?> Auth(string idPortenToken)
    {
        return Task.FromResult<Token?>(new Token
        {
            AccessToken = "abc123"
        });
    }

    public Task<KortdisponentKortliste> Opprett(string accessToken)
    {
        var kortdisponentKortliste = new KortdisponentKortliste
        {
            Kortdisponent = new Kortdisponent
            {
                Fornavn = "Ola",
                Etternavn = "Testesen"
            },

            Kortliste =
            [
                new Kort
                {
                    // A new Guid on each call, so the card number differs every time Opprett runs.
                    Kortnummer = Guid.NewGuid().ToString(),
                    Kortprofilnavn = "Eksempelveien 1 A",
                    SelskapsId = 7,
                    Selskapsnavn = "Demoselskap",
                    Selskapslogo = string.Empty,
                    Gyldighet = Gyldighet.Gyldig,
                    Kvoter = []
                }
            ]
        };

        return Task.FromResult(kortdisponentKortliste);
    }

    public Task<Gyldighet> Valider(Kort kort, string accessToken, CancellationToken cancellationToken)
    {
        return Task.FromResult(Gyldighet.Gyldig);
    }

    public Task<Kort?> Verifiser(string accessToken, Kort kort)
    {
        // The returned card has a fresh number of its own, not the number of the card passed in.
        return Task.FromResult<Kort?>(new Kort
        {
            Kortnummer = Guid.NewGuid().ToString(),
            Kortprofilnavn = "Eksempelveien 1 A",
            SelskapsId = 7,
            Selskapsnavn = "Demoselskap",
            Selskapslogo = string.Empty,
            Gyldighet = Gyldighet.Gyldig,
            Kvoter = []
        });
    }
}
