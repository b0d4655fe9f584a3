/*
 * Runs the app on a fresh fixture per test, as a user would. It taps labelled buttons, answers the
 * phone's sign-in with a person number, and reads the rendered screen as text. Page headings start
 * with "===", popups appear under "--- popup ---", and buttons are shown in brackets. Toasts and
 * opened links collect in Phone.Shown. Some tests skip signing in: they store a token or card
 * directly and jump to a page through the navigation service.
 */
using Microsoft.Extensions.DependencyInjection;
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Domain.Models;
using MinGjenvinningMaui.ViewModels;

namespace MinGjenvinningMaui.Tests;

/// <summary>
/// The screens' jobs, run as a user runs them on the phone stand-in.
/// </summary>
public class ScreenTests
{
    /// <summary>
    /// Resolves the app's navigation service, so a test can open a screen directly.
    /// </summary>
    static INavigationService Navigation(AppFixture app) => app.Services.GetRequiredService<INavigationService>();

    [Theory]
    [InlineData(AppFixture.Several, "=== Dine kort")]
    [InlineData(AppFixture.One, "=== icon:E88A Storgata 1")]
    [InlineData(AppFixture.None, "=== Ingen avtale")]
    public void FrontPage_LogIn_LandsOnThePageForTheCards(string personnummer, string page)
    {
        var app = AppFixture.Fresh();

        // After "Godta", the test waits for the phone to ask which person signs in. Several cards
        // land on the card list, one card on that card's own page, and no cards on the
        // no-agreement page.
        app.Phone.Tap("Logg inn med ID-porten");
        app.Phone.Tap("Godta");
        app.Phone.Ui.RunUntil(() => app.Phone.IsAsking);
        // Closing the guide shows the page again; it stays busy while ID-porten asks.
        Assert.Contains("(laster …)", app.Screen);
        Assert.DoesNotContain("[Logg inn med ID-porten]", app.Screen);
        // The answer is the person number from the test's data row.
        app.Phone.Answer(personnummer);

        Assert.StartsWith(page, app.Screen);
    }

    [Fact]
    public void FrontPage_DecliningTheGuide_StaysSignedOut()
    {
        var app = AppFixture.Fresh();

        app.Phone.Tap("Logg inn med ID-porten");
        Assert.Contains("--- popup ---\nBrukerveiledning", app.Screen.ReplaceLineEndings("\n"));
        // Closing the guide with its icon:E5CD button is not "Godta", so no sign-in is asked for
        // and no token is stored.
        app.Phone.Tap("icon:E5CD");

        Assert.False(app.Phone.IsAsking);
        Assert.Contains("[Logg inn med ID-porten]", app.Screen);
        Assert.DoesNotContain("popup", app.Screen);
        Assert.Null(app.Run(() => app.Database.GetTokenAsync()));
    }

    [Fact]
    public void FrontPage_PersonUnknownToTheService_ShowsTheSignInError()
    {
        var app = AppFixture.Fresh();

        // This person is not in the service's data, so Auth answers Unauthorized and the app shows
        // the sign-in error toast.
        app.LogIn("09090912345");

        Assert.Contains("[toast] Feil oppstod ved innlogging. Prøv på nytt.", app.Phone.Shown);
        Assert.Null(app.Run(() => app.Database.GetTokenAsync()));
    }

    [Fact]
    public void FrontPage_WithAStoredToken_GoesOnToTheCards()
    {
        var app = AppFixture.Fresh();
        app.SignedIn(AppFixture.One);

        // A stored token makes the front page move on at once to the single card.
        app.Run(() => Shell.Current.GoToAsync("//FrontPage"));

        Assert.StartsWith("=== icon:E88A Storgata 1", app.Screen);
    }

    [Fact]
    public void CardList_TappingACard_OpensIt()
    {
        var app = AppFixture.Fresh();
        app.LogIn(AppFixture.Several);

        app.Phone.Tap("Hytteveien 3");

        Assert.StartsWith("=== icon:E88A Hytteveien 3", app.Screen);
    }

    [Fact]
    public void CardList_ValidatesAGyldigCardAgainAfter24Hours()
    {
        var app = AppFixture.Fresh();
        app.SignedIn(AppFixture.Several);
        // Twenty-five hours back puts every card past the 24-hour limit. Opening the list then
        // validates each card again and stamps ForrigeValidering with a time inside the last
        // minute.
        var stale = DateTime.UtcNow.AddHours(-25);
        app.Run(async () =>
        {
            var cards = await app.Database.GetKortlisteAsync();
            foreach (var card in cards) card.ForrigeValidering = stale;
            await app.Database.SaveKortlisteAsync(cards);
        });

        app.Run(() => Navigation(app).NavigateToAuthorizationCardList());

        // All four cards stay listed, one "- " line each.
        Assert.Equal(4, app.Screen.Split('\n').Count(l => l.StartsWith("- ")));
        Assert.All(app.Run(() => app.Database.GetKortlisteAsync()), k => Assert.True(k.ForrigeValidering > DateTime.UtcNow.AddMinutes(-1)));
    }

    [Fact]
    public void CardList_ACardThatFailsValidation_EndsTheSession()
    {
        var app = AppFixture.Fresh();

        // The service reports this person's card as Ugyldig, so the app deletes the token and the
        // holder and shows "Kort utløpt".
        app.LogIn(AppFixture.Blocked);

        Assert.StartsWith("=== Kort utløpt", app.Screen);
        Assert.Null(app.Run(() => app.Database.GetTokenAsync()));
        Assert.Null(app.Run(() => app.Database.GetKortdisponentAsync()));
        app.Phone.Tap("Gå til forsiden");
        Assert.Contains("[Logg inn med ID-porten]", app.Screen);
    }

    [Fact]
    public void CardList_WithoutAToken_SendsTheUserToSignIn()
    {
        var app = AppFixture.Fresh();

        // With no stored token, the card list sends the user back to the front page's sign-in.
        app.Run(() => Navigation(app).NavigateToAuthorizationCardList());

        Assert.Contains("Logg inn med ID-porten.\n[Logg inn med ID-porten]", app.Screen.ReplaceLineEndings("\n"));
    }

    [Fact]
    public void Card_ShowsQrCodeHolderMaskedNumberQuotaAndLastVisit()
    {
        var app = AppFixture.Fresh();

        app.LogIn(AppFixture.One);

        var screen = app.Screen;
        Assert.Contains("(bilde: QR-kode)", screen);
        // The number 5800-1000-3333-12121 is shown only as "5800-1 ****". The next test shows a
        // five-character number whole.
        Assert.Contains("ID: 5800-1 ****", screen);
        Assert.Contains("Ola Hansen Storgata 1 (bilde: bribefen.png)", screen);
        Assert.Contains("Du har brukt 1 av dine 10 kvotebesøk", screen);
        Assert.Contains("Ditt siste besøk:\nicon:EBCC 05.10.26 icon:E8B5 08:15 Kvotebesøk", screen.ReplaceLineEndings("\n"));
    }

    [Fact]
    public void Card_WithAShortNumberAndNoHolder_ShowsItAllAndUkjent()
    {
        var app = AppFixture.Fresh();
        // Stores One's card renamed to "12345" and then deletes the holder, so the name shows as
        // "Ukjent".
        app.StoredCard(AppFixture.One, "5800-1000-3333-12121", k => k.Kortnummer = "12345");
        app.Run(() => app.Database.DeleteAllKortdisponentAsync());

        app.Run(() => Navigation(app).NavigateToAuthorizationCard("12345"));

        Assert.Contains("ID: 12345\n", app.Screen.ReplaceLineEndings("\n"));
        Assert.Contains("Ukjent", app.Screen);
    }

    [Theory]
    [InlineData("4711-0002-2222-44444", "Du har brukt opp din besøkskvote på 2, totalt 2 besøk i år.", true)]
    [InlineData("4711-0004-2222-66666", "Du har brukt opp din besøkskvote på 3, totalt 3 besøk i år.", false)]
    [InlineData("4711-0003-2222-55555", null, false)]
    public void Card_ShowsTheQuotaByItsRules(string kortnummer, string? message, bool webForm)
    {
        var app = AppFixture.Fresh();
        app.StoredCard(AppFixture.Several, kortnummer);

        app.Run(() => Navigation(app).NavigateToAuthorizationCard(kortnummer));

        var screen = app.Screen;
        // A null message means the screen must not say "Du har brukt opp" at all.
        Assert.Equal(message != null, screen.Contains(message ?? "Du har brukt opp"));
        Assert.Equal(webForm, screen.Contains("Søk om økt kvote her"));
        // A used-up quota at company 7 shows the web form in place of the bar; no quota shows neither.
        Assert.Equal(message != null && !webForm, screen.Contains("kvotebesøk\n".ReplaceLineEndings()));
        if (webForm)
        {
            app.Phone.Tap("Søk om økt kvote her");
            // Tapping the form's text opens the municipality's web form in the browser.
            Assert.Contains(app.Phone.Shown, s => s.StartsWith("[lenke åpnet] https://www.municipality.example/"));
        }
    }

    [Theory]
    [InlineData(Gyldighet.Ugyldig, "Denne kontoen er ikke gyldig. Ta kontakt med din gjenvinningsstasjon ved spørsmål.")]
    [InlineData(Gyldighet.Pending, "Henter kontoen din")]
    public void Card_StoredAsNotYetValid_ExplainsItsStatus(Gyldighet gyldighet, string explanation)
    {
        var app = AppFixture.Fresh();
        // Stores the card as Ugyldig or Pending. The view model explains the status, and only
        // Ugyldig adds the "Denne kontoen er ikke gyldig" heading line.
        app.StoredCard(AppFixture.One, "5800-1000-3333-12121", k => k.Gyldighet = gyldighet);

        app.Run(() => Navigation(app).NavigateToAuthorizationCard("5800-1000-3333-12121"));

        Assert.Equal(explanation, app.PageModel<AuthorizationCardViewModel>().StatusExplanation);
        Assert.Equal(gyldighet == Gyldighet.Ugyldig, app.Screen.Contains("Denne kontoen er ikke gyldig\n".ReplaceLineEndings()));
    }

    [Fact]
    public void Card_WhenTheSessionHasExpired_SendsTheUserToSignIn()
    {
        var app = AppFixture.Fresh();
        app.StoredCard(AppFixture.One, "5800-1000-3333-12121");
        // The service does not accept "expired", so validating the card fails as Unauthorized. The
        // app then drops the token and asks for a new sign-in.
        app.Run(() => app.Database.SaveTokenAsync(new Token { AccessToken = "expired" }));

        app.Run(() => Navigation(app).NavigateToAuthorizationCard("5800-1000-3333-12121"));

        Assert.Contains("Innloggingsøkten er gått ut. Vennligst logg inn på nytt.\n[Logg inn med ID-porten]", app.Screen.ReplaceLineEndings("\n"));
        Assert.Null(app.Run(() => app.Database.GetTokenAsync()));
    }

    [Fact]
    public void Card_MenuPersonvern_OpensThePrivacyPage()
    {
        var app = AppFixture.Fresh();
        app.LogIn(AppFixture.One);

        // icon:E5D4 opens the card's menu, and "Personvern" there opens the privacy page under the
        // service's URL.
        app.Phone.Tap("icon:E5D4");
        app.Phone.Tap("Personvern");

        Assert.Contains($"[lenke åpnet] {app.Url}/privacy", app.Phone.Shown);
    }

    [Fact]
    public void History_ShowsTheQuotaAndEveryVisitNewestFirst()
    {
        var app = AppFixture.Fresh();
        app.StoredCard(AppFixture.Several, "4711-0001-2222-33333");
        app.Run(() => Navigation(app).NavigateToAuthorizationCard("4711-0001-2222-33333"));
        // The card page shows only the newest visit.
        Assert.Contains("Ditt siste besøk:\nicon:EBCC 02.09.26", app.Screen.ReplaceLineEndings("\n"));

        app.Phone.Tap("Se historikk");

        var screen = app.Screen.ReplaceLineEndings("\n");
        Assert.StartsWith("=== Historikk", screen);
        // CardHistoryViewModel turns these counts into a progress of 0.25.
        Assert.Contains("Du har brukt 3 av dine 12 kvotebesøk", screen);
        // Each visit line starts with icon:EBCC and has the date as its second word, so the dates
        // come out in screen order.
        var visits = screen.Split('\n').Where(l => l.StartsWith("icon:EBCC")).Select(l => l.Split(' ')[1]);
        Assert.Equal(["02.09.26", "21.06.26", "14.03.26"], visits);
        Assert.DoesNotContain("Ingen besøk funnet", screen);
    }

    [Fact]
    public void History_OfACardWithoutVisits_SaysSo()
    {
        var app = AppFixture.Fresh();
        app.StoredCard(AppFixture.Several, "4711-0004-2222-66666");

        // This card counts 3 visits in its quota but lists none, so the list is empty and the
        // no-visits text shows.
        app.Run(() => Navigation(app).NavigateToHistory("4711-0004-2222-66666"));

        Assert.Contains("Ingen besøk funnet. Bruk dette kortet på din gjenvinningsstasjon for å registrere et besøk.", app.Screen);
        Assert.DoesNotContain("icon:EBCC", app.Screen);
    }

    [Theory]
    [InlineData("Avbryt", true)]
    [InlineData("Ok", false)]
    public void LogOut_AsksFirstAndClearsEverythingOnlyWhenConfirmed(string choice, bool signedIn)
    {
        var app = AppFixture.Fresh();
        app.LogIn(AppFixture.Several);

        app.Phone.Tap("Logg ut");
        Assert.Contains("--- popup ---\nLogg ut\nØnsker du å logge ut?", app.Screen.ReplaceLineEndings("\n"));
        // "Avbryt" keeps everything and stays on the card list. "Ok" clears the token and the
        // holder and returns to the untitled front page with a "Logget ut" notice.
        app.Phone.Tap(choice);

        Assert.Equal(signedIn, app.Run(() => app.Database.GetTokenAsync()) != null);
        Assert.Equal(signedIn, app.Run(() => app.Database.GetKortdisponentAsync()) != null);
        Assert.StartsWith(signedIn ? "=== Dine kort" : "===\n", app.Screen.ReplaceLineEndings("\n"));
        Assert.Equal(!signedIn, app.Screen.Contains("Logget ut"));
    }
}
