/*
 * Supplies the user guide popup's fixed title and text, plus a command that opens the privacy page
 * in the browser. DialogService shows this popup by its type and reads the way it closed as the
 * result.
 */
using MinGjenvinningMaui.Infrastructure.Configuration;

namespace MinGjenvinningMaui.ViewModels.Popups;

public class UserGuideDialogViewModel : ViewModelBase
{
    private readonly IAppSettings _appSettings;
    private Command? _englishPrivacyPolicyCommand;

    public UserGuideDialogViewModel(IAppSettings appSettings)
    {
        _appSettings = appSettings;
    }

    public string TitleText => "Brukerveiledning";

    public string BodyText =>
        "Min Gjenvinning er ditt adgangskort til gjenvinningsstasjonen. Logg inn med ID-porten, og vis QR-koden " +
        "på kortet ved innkjøring. I appen ser du også kvoten din og dine tidligere besøk.\n\n" +
        "Vi lagrer navn, adresse og kortene dine på telefonen så lenge du er logget inn.";

    /// <summary>
    /// The address is the configured MinGjenvinningUrl with /privacy appended, so a setting that
    /// ends in a slash would give //privacy.
    /// </summary>
    public Command EnglishPrivacyPolicyCommand => _englishPrivacyPolicyCommand ??= new Command(async () =>
        await Launcher.OpenAsync(_appSettings.MinGjenvinningUrl + "/privacy"));
}
