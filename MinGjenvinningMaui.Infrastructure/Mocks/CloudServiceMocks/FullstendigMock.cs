/*
 * Stands in for the cloud service by returning fixed, in-memory card data instead of calling
 * anything outside the process. Each method ignores its token and card arguments and wraps a
 * freshly built object in an already completed task, so awaiting it never waits and no state
 * carries from one call to the next. Opprett supplies one cardholder with seven cards covering
 * several quota shapes, while Verifiser, Valider and Auth each return a single constant answer.
 * Delivery times are computed from DateTime.Today at call time, so they stay the same distance in
 * the past whenever the mock runs.
 */
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Domain.Models;

namespace MinGjenvinningMaui.Infrastructure.Mocks.CloudServiceMocks;

/// <summary>
/// The class holds no fields, so one instance can be reused for any number of calls, from any
/// thread.
/// </summary>
internal sealed class FullstendigMock : ICloudService {
   #region Constructors

   /// <summary>
   /// Parameterless and empty, so the mock needs no configuration or dependencies to be
   /// constructed.
   /// </summary>
   public FullstendigMock() { }

   #endregion Constructors

   #region Methods

   /// <summary>
   /// Both the access token and the passed card are ignored: whatever card is sent, the result is
   /// the same card, with Gyldighet.Gyldig and one quota.
   /// </summary>
   public Task<Kort> Verifiser(string accessToken, Kort kort) {
      // A new Kort is built on every call, so a caller that edits the returned card does not
      // change what the next call returns.
      return Task.FromResult(new Kort {
         Kortnummer       = "1234-123-2345-12345",
         Kortprofilnavn   = "Eksempelvegen 25",
         Avfallstype      = ["Papp", "Plast", "Restavfall"],
         SelskapsId       = 7,
         Selskapsnavn     = "Isi",
         Selskapsmelding  = string.Empty,
         InstallasjonsId  = "123",
         Verifiseringsdato = "01/01/2024",
         Gyldighet        = Gyldighet.Gyldig,
         Kvoter = [new Kvote {
            // These counters are fixed values and are not derived from the delivery list below.
            // Here 7 used plus 3 remaining equals the 10 in the quota, while the list itself holds
            // three entries.
            AntallLeveringer    = 7,
            ResterendeLeveringer = 3,
            LeveringerIKvote    = 10,
            Leveringer          = [
               new Levering {
                  // Each timestamp is today's local midnight minus an offset. For example, 44
                  // days, 4 hours and 24 minutes back lands at 19:36 on the day 45 days before
                  // today. Of the three deliveries, only the last has Rabattert set to false.
                  Avfallsgruppe  = "Kvoteavfall",
                  Avfallstype    = "Egensortering",
                  Tidspunkt      = DateTime.Today.AddDays(-44).AddHours(-4).AddMinutes(-24),
                  Mengde         = 10,
                  Rabattert      = true,
               },
               new Levering {
                  Avfallsgruppe  = "Kvoteavfall",
                  Avfallstype    = "Egensortering",
                  Tidspunkt      = DateTime.Today.AddDays(-21).AddHours(-7).AddMinutes(-42),
                  Mengde         = 40,
                  Rabattert      = true,
               },
               new Levering {
                  Avfallsgruppe  = "Kvoteavfall",
                  Avfallstype    = "Egensortering",
                  Tidspunkt      = DateTime.Today.AddDays(-8).AddHours(-3).AddMinutes(-33),
                  Mengde         = 20,
                  Rabattert      = false,
               },
            ],
         },
         ]
      });
   }

   /// <summary>
   /// Returns the same holder and card list for any access token. The seven cards differ in company
   /// id, quota state, message and profile name.
   /// </summary>
   public Task<KortdisponentKortliste> Opprett(string accessToken) {
      // One holder owns every card in the list below.
      Kortdisponent kortDisponent = new Kortdisponent {
         Fornavn     = "Kari",
         Mellomnavn  = "Ola",
         Etternavn   = "Nordmann",
         Gateadresse = "Eksempelvegen 25",
         Postnummer  = 6010,
         Kommune     = "Ålesund"
      };

      // Callers receive the cards in this order. The first has 3 of 10 deliveries used, the second
      // an unused quota with an empty list, and the third an all-zero quota. The fourth has an
      // exhausted quota, the fifth and sixth have no Kvoter set, and the seventh has only
      // deliveries older than a year. The fifth and sixth share the card number
      // 2234-111-2222-12232.
      IList<Kort> kortliste = [
         new Kort {
            // Uses the same delivery offsets as the card from Verifiser but with different
            // amounts, and all three of its deliveries have Rabattert true.
            Kortnummer       = "1234-123-2345-12345",
            Kortprofilnavn   = "Eksempelvegen 1",
            Avfallstype      = ["Papp", "Plast", "Restavfall"],
            SelskapsId       = 7,
            Selskapsnavn     = "Isi",
            Selskapsmelding  = string.Empty,
            InstallasjonsId  = "123",
            Verifiseringsdato = "01/01/2024",
            Gyldighet        = Gyldighet.GyldigAvfalliKvote,
            Kvoter = [
               new Kvote {
                  // 3 used plus 7 remaining equals the LeveringerIKvote of 10, and three
                  // deliveries are listed.
                  AntallLeveringer    = 3,
                  ResterendeLeveringer = 7,
                  LeveringerIKvote    = 10,
                  Leveringer          = [
                     new Levering {
                        // For example, 8 days, 3 hours and 33 minutes back from midnight gives
                        // 20:27 on the day 9 days before today.
                        Avfallsgruppe  = "Kvoteavfall",
                        Avfallstype    = "Egensortering",
                        Tidspunkt      = DateTime.Today.AddDays(-44).AddHours(-4).AddMinutes(-24),
                        Mengde         = 50,
                        Rabattert      = true,
                     },
                     new Levering {
                        Avfallsgruppe  = "Kvoteavfall",
                        Avfallstype    = "Egensortering",
                        Tidspunkt      = DateTime.Today.AddDays(-21).AddHours(-7).AddMinutes(-42),
                        Mengde         = 44,
                        Rabattert      = true,
                     },
                     new Levering {
                        Avfallsgruppe  = "Kvoteavfall",
                        Avfallstype    = "Egensortering",
                        Tidspunkt      = DateTime.Today.AddDays(-8).AddHours(-3).AddMinutes(-33),
                        Mengde         = 73,
                        Rabattert      = true,
                     },
                  ],
               },
            ],
         },
         new Kort {
            Kortnummer       = "3333-123-2345-12345",
            Kortprofilnavn   = "Eksempelvegen 2",
            Avfallstype      = ["Papp", "Plast", "Restavfall"],
            SelskapsId       = 7,
            Selskapsnavn     = "Isi",
            Selskapsmelding  = string.Empty,
            InstallasjonsId  = "123",
            Verifiseringsdato = "01/01/2024",
            Gyldighet        = Gyldighet.GyldigAvfalliKvote,
            Kvoter           = [new Kvote { AntallLeveringer = 0, ResterendeLeveringer = 10, LeveringerIKvote = 10, Leveringer = [] }]
         },
         new Kort {
            Kortnummer       = "3233-123-2345-12345",
            Kortprofilnavn   = "Eksempelvegen 3",
            Avfallstype      = ["Papp", "Plast", "Restavfall"],
            SelskapsId       = 1,
            Selskapsnavn     = "Reknes",
            Selskapsmelding  = string.Empty,
            InstallasjonsId  = "123",
            Verifiseringsdato = "01/01/2024",
            Gyldighet        = Gyldighet.GyldigAvfalliKvote,
            Kvoter           = [new Kvote { AntallLeveringer = 0, ResterendeLeveringer = 0, LeveringerIKvote = 0 }]
         },
         new Kort {
            Kortnummer       = "1111-123-2345-12345",
            Kortprofilnavn   = "Eksempelvegen 4",
            Avfallstype      = ["Papp", "Plast", "Restavfall"],
            SelskapsId       = 1,
            Selskapsnavn     = "Reknes",
            Selskapsmelding  = string.Empty,
            InstallasjonsId  = "123",
            Verifiseringsdato = "01/01/2024",
            Gyldighet        = Gyldighet.GyldigAvfalliKvote,
            Kvoter = [new Kvote {
               // The used count equals the quota of 10 and none remain, so this card shows an
               // exhausted quota, while the list below holds thirteen deliveries. Only the last of
               // them, from about a day and a half earlier, has Rabattert false.
               AntallLeveringer    = 10,
               ResterendeLeveringer = 0,
               LeveringerIKvote    = 10,
               Leveringer          = [
                  new Levering {
                     // Applying AddYears(-1) before AddDays puts the first two deliveries more
                     // than a year back, and the rest fall within the last 200 days. The list runs
                     // oldest first except for the three entries from 21 days back, which land at
                     // 22:28, 16:16 and 16:18 on that day. Code that needs chronological order
                     // must sort them itself.
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddYears(-1).AddDays(-200).AddHours(-3).AddMinutes(-4),
                     Mengde         = 12,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddYears(-1).AddDays(-140).AddHours(-4).AddMinutes(-5),
                     Mengde         = 29,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddDays(-200).AddHours(-3).AddMinutes(-4),
                     Mengde         = 33,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddDays(-140).AddHours(-4).AddMinutes(-5),
                     Mengde         = 11,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddDays(-110).AddHours(0).AddMinutes(-31),
                     Mengde         = 122,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddDays(-60).AddHours(-2).AddMinutes(-2),
                     Mengde         = 34,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddDays(-45).AddHours(-9).AddMinutes(-16),
                     Mengde         = 55,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddDays(-38).AddHours(-2).AddMinutes(-12),
                     Mengde         = 56,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddDays(-30).AddHours(-4).AddMinutes(-22),
                     Mengde         = 57,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddDays(-21).AddHours(-1).AddMinutes(-32),
                     Mengde         = 77,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddDays(-21).AddHours(-7).AddMinutes(-44),
                     Mengde         = 87,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddDays(-21).AddHours(-7).AddMinutes(-42),
                     Mengde         = 123,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddDays(-1).AddHours(-5).AddMinutes(-23),
                     Mengde         = 107,
                     Rabattert      = false,
                  },
               ],
            },],
         },
         new Kort {
            Kortnummer       = "2234-111-2222-12232",
            Kortprofilnavn   = "Eksempelvegen 5",
            Avfallstype      = ["Papp", "Trevirke", "Maling"],
            SelskapsId       = 2,
            Selskapsnavn     = "Amfi moa",
            Selskapsmelding  = string.Empty,
            InstallasjonsId  = "123",
            Verifiseringsdato = "01/01/2024",
            Gyldighet        = Gyldighet.Gyldig,
         },
         new Kort {
            Kortnummer       = "2234-111-2222-12232",
            Kortprofilnavn   = string.Empty,
            Avfallstype      = ["Papp", "Trevirke", "Maling"],
            SelskapsId       = 1,
            Selskapsnavn     = "Isi",
            Selskapsmelding  = "Test test test",
            InstallasjonsId  = "123",
            Verifiseringsdato = "01/01/2024",
            Gyldighet        = Gyldighet.Gyldig,
         },
         new Kort {
            Kortnummer = "1134-222-2345-12345",
            Kortprofilnavn   = "Eksempelvegen 6",
            Avfallstype      = ["Papp", "Plast", "Restavfall"],
            SelskapsId       = 7,
            Selskapsnavn     = "Isi",
            Selskapsmelding  = "Test test test",
            InstallasjonsId  = "123",
            Verifiseringsdato = "01/01/2024",
            Gyldighet        = Gyldighet.Gyldig,
            Kvoter = [new Kvote {
               // Four used plus six remaining equals the quota of ten. All four deliveries lie
               // more than a year back, and the first two have exactly the same timestamp, so
               // anything that orders or groups by time sees a tie.
               AntallLeveringer    = 4,
               ResterendeLeveringer = 6,
               LeveringerIKvote    = 10,
               Leveringer          = [
                  new Levering {
                     // The year is subtracted first, then days, hours and minutes. This offset
                     // therefore gives 19:36 on the day 45 days before today's date last year, and
                     // on 29 February AddYears moves the start to 28 February.
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddYears(-1).AddDays(-44).AddHours(-4).AddMinutes(-24),
                     Mengde         = 88,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddYears(-1).AddDays(-44).AddHours(-4).AddMinutes(-24),
                     Mengde         = 99,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddYears(-1).AddDays(-21).AddHours(-7).AddMinutes(-42),
                     Mengde         = 33,
                     Rabattert      = true,
                  },
                  new Levering {
                     Avfallsgruppe  = "Kvoteavfall",
                     Avfallstype    = "Egensortering",
                     Tidspunkt      = DateTime.Today.AddYears(-1).AddDays(-8).AddHours(-3).AddMinutes(-33),
                     Mengde         = 74,
                     Rabattert      = false,
                  },
               ],
            },
            ],
         },
      ];

      // Pairs the single holder with the card list in one completed task. Nothing is cached, so
      // each call builds new objects and recomputes every timestamp from the current date.
      return Task.FromResult(new KortdisponentKortliste { Kortdisponent = kortDisponent, Kortliste = kortliste });
   }

   /// <summary>
   /// Reports GyldigAvfalliKvote without reading the card, the token or the cancellation token. An
   /// already canceled token therefore still yields a completed result, not a canceled task.
   /// </summary>
   public Task<Gyldighet> Valider(Kort kort, string accessToken, CancellationToken cancellationToken) {
      // The card that Verifiser returns carries Gyldighet.Gyldig, so for that card the two methods
      // give different statuses.
      return Task.FromResult(Gyldighet.GyldigAvfalliKvote);
   }

   /// <summary>
   /// Any idPortenToken value, including null or empty, is exchanged for the same fixed access
   /// token. The other methods ignore their access token, so the value returned here never changes
   /// their results.
   /// </summary>
   public Task<Token> Auth(string idPortenToken) {
      // Only AccessToken is set, so any other Token members keep their defaults.
      return Task.FromResult(new Token { AccessToken = "abc123" });
   }

   #endregion Methods
}
