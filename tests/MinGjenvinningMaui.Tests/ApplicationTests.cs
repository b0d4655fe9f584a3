/*
 * Each test starts from a fresh fixture and sends a MediatR command itself instead of tapping
 * through a screen. It then checks the stored token, the toasts and the screen text. Tests that
 * point MINGJENVINNING_URL at an address nothing listens on restore it in finally, because the
 * variable is shared by the whole test process.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using MinGjenvinningMaui.Application.UseCases.Commands;
using MinGjenvinningMaui.Domain.Models;

namespace MinGjenvinningMaui.Tests;

/// <summary>
/// The commands' branches that no screen reaches by itself, sent through the app's own mediator.
/// </summary>
public class ApplicationTests
{
    [Fact]
    public void LogInWithTheGuideAlreadyAccepted_SignsInWithoutShowingIt()
    {
        var app = AppFixture.Fresh();
        var mediator = app.Services.GetRequiredService<IMediator>();

        // Send is not awaited. This lets the UI loop run until the phone asks for a person, and
        // the test answers before it reads the result.
        var sent = mediator.Send(new LogInCommand(true));
        app.Phone.Ui.RunUntil(() => app.Phone.IsAsking);
        // No modal page is open, so the guide was never shown.
        Assert.Empty(app.Phone.Window.Navigation.ModalStack);
        app.Phone.Answer(AppFixture.One);

        Assert.True(sent.Result.UserAgreement);
        Assert.NotNull(app.Run(() => app.Database.GetTokenAsync()));
    }

    [Fact]
    public void Opprett_WithoutAStoredToken_DoesNothing()
    {
        var app = AppFixture.Fresh();

        app.Run(() => app.Services.GetRequiredService<IMediator>().Send(new OpprettCommand()));

        // The screen still starts with the untitled "===" heading that the front page shows after
        // logging out, so no navigation happened.
        Assert.StartsWith("===\n", app.Screen.ReplaceLineEndings("\n"));
        Assert.Null(app.Run(() => app.Database.GetKortdisponentAsync()));
        Assert.Empty(app.Phone.Shown);
    }

    [Theory]
    [InlineData(false, "Det skjedde en feil med innloggingen. Prøv igjen senere.", false)]
    [InlineData(true, "Teknisk feil eller manglende internettilgang.", true)]
    public void Opprett_WhenTheServiceFails_TellsTheUser(bool unreachable, string toast, bool tokenKept)
    {
        var app = AppFixture.Fresh();
        // The service only accepts tokens of the form it issues, so "ukjent" gets Unauthorized.
        // With the URL on port 1, the call cannot connect at all.
        app.Run(() => app.Database.SaveTokenAsync(new Token { AccessToken = "ukjent" }));

        try
        {
            if (unreachable) Environment.SetEnvironmentVariable("MINGJENVINNING_URL", "http://127.0.0.1:1");
            app.Run(() => app.Services.GetRequiredService<IMediator>().Send(new OpprettCommand()));
        }
        finally
        {
            // Restored whether or not the command throws, so later tests reach the fixture's
            // service again.
            Environment.SetEnvironmentVariable("MINGJENVINNING_URL", app.Url);
        }

        Assert.Contains($"[toast] {toast}", app.Phone.Shown);
        // By the data rows, an Unauthorized answer deletes the stored token, while a failed
        // connection keeps it.
        Assert.Equal(tokenKept, app.Run(() => app.Database.GetTokenAsync()) != null);
    }
}
