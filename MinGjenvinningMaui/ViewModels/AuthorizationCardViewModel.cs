/*
 * Builds the page state for a recycling-station account card whose identifier arrives in the
 * navigation query. On appearing it raises brightness, checks for a stored token, loads the stored
 * card and card holder, and draws a QR code from the card number. It then starts background
 * verification against a cloud service. On a valid result that verification fills in the quota,
 * progress and delivery history and saves the card. UI-bound properties changed off the main
 * thread are posted through MainThread, and the page's disappearing command undoes the display
 * changes. A menu offers a privacy page and logout.
 */
using MediatR;
using MinGjenvinningMaui.Application.UseCases.Commands;
using MinGjenvinningMaui.Domain;
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Domain.Models;
using MinGjenvinningMaui.Infrastructure.Configuration;
using MinGjenvinningMaui.Models;
using MinGjenvinningMaui.Services;
using QRCoder;
using System.Collections.ObjectModel;

namespace MinGjenvinningMaui.ViewModels
{
    /// <summary>
    /// Shell navigation puts the "uuid" query parameter into UriMessage, which OnAppearing then
    /// uses as the key to the stored card.
    /// </summary>
    [QueryProperty(nameof(UriMessage), "uuid")]
    public class AuthorizationCardViewModel : ViewModelBase
    {
        /// <summary>
        /// All collaborators come from the constructor and are only read afterwards.
        /// </summary>
        private readonly IMediator _mediator;
        private readonly IBranchFactory<ICloudService> _cloudBranchFactory;
        private readonly IDatabaseService _databaseService;
        private readonly IBrightnessService _brightnessService;
        private readonly INavigationService _navigationService;
        private readonly ILogService _logService;
        private readonly IDialogService _dialogService;
        private readonly IAppSettings _appSettings;

        public AuthorizationCardViewModel(
            IMediator _mediator,
            IBranchFactory<ICloudService> _cloudBranchFactory,
            IDatabaseService _databaseService,
            IBrightnessService _brightnessService,
            INavigationService _navigationService,
            ILogService _logService,
            IDialogService _dialogService,
            IAppSettings _appSettings)
        {
            this._mediator = _mediator;
            this._cloudBranchFactory = _cloudBranchFactory;
            this._databaseService = _databaseService;
            this._brightnessService = _brightnessService;
            this._navigationService = _navigationService;
            this._logService = _logService;
            this._dialogService = _dialogService;
            this._appSettings = _appSettings;

            // Starts with an empty collection so the history binding has a list before
            // verification replaces it.
            _cardHistoryList = new ObservableCollection<WasteDeliveredEntry>();
        }

        #region Properties and Fields

        public bool ErrorMessageIsVisible
        {
            get => _errorMessageIsVisible;
            set => SetProperty(ref _errorMessageIsVisible, value);
        }
        private bool _errorMessageIsVisible = false;

        public bool IsStatusVisible
        {
            get => _isStatusVisible;
            set => SetProperty(ref _isStatusVisible, value);
        }
        private bool _isStatusVisible = false;

        public bool HasHistory
        {
            get => _hasHistory;

            set => SetProperty(ref _hasHistory, value);
        }
        private bool _hasHistory = false;

        public bool ShowUrl
        {
            get => _showUrl;
            set => SetProperty(ref _showUrl, value);
        }
        private bool _showUrl = false;

        public bool IsProgressBarVisible
        {
            get => _isProgressBarVisible;
            set => SetProperty(ref _isProgressBarVisible, value);
        }
        private bool _isProgressBarVisible = false;

        public int AntallLeveringer
        {
            get => _antallLeveringer;
            set => SetProperty(ref _antallLeveringer, value);
        }
        private int _antallLeveringer = 0;

        public int TotalKvoteLeveringer
        {
            get => _totalKvoteLeveringer;
            set => SetProperty(ref _totalKvoteLeveringer, value);
        }
        private int _totalKvoteLeveringer = 0;

        private int _selskapsId = 0;

        /// <summary>
        /// Set to AntallLeveringer divided by TotalKvoteLeveringer, a fraction where 3 of 10
        /// deliveries gives 0.3; it only exceeds 1 if more deliveries than the quota are reported.
        /// </summary>
        public double ProgressWidth
        {
            get => _progressWidth;
            set => SetProperty(ref _progressWidth, value);
        }
        private double _progressWidth;

        public string ErrorMessageText
        {
            get => _errorMessageText;
            set => SetProperty(ref _errorMessageText, value);
        }
        private string _errorMessageText;

        public string VerificationColor
        {
            get => _verificationColor;
            set => SetProperty(ref _verificationColor, value);
        }
        private string _verificationColor;

        public string VerificationBorderColor
        {
            get => _verificationBorderColor;
            set => SetProperty(ref _verificationBorderColor, value);
        }
        private string _verificationBorderColor;

        public string Kortholder
        {
            get => _kortholder;
            set => SetProperty(ref _kortholder, value);
        }
        private string _kortholder;

        public string Kortprofilnavn
        {
            get => _kortprofilnavn;
            set => SetProperty(ref _kortprofilnavn, value);
        }
        private string _kortprofilnavn;

        public string Kortnummer
        {
            get => _kortnummer;
            set => SetProperty(ref _kortnummer, value);
        }
        private string _kortnummer;

        public string AppVersion
        {
            get => _appVersion;
            set => SetProperty(ref _appVersion, value);
        }
        private string _appVersion;

        /// <summary>
        /// The setter only unescapes the value and raises no change notification, because it is
        /// read by OnAppearing rather than bound.
        /// </summary>
        public string UriMessage
        {
            get => _uriMessage;
            set
            {
                _uriMessage = Uri.UnescapeDataString(value);
            }
        }
        private string _uriMessage;

        public string StatusMessage
        {
            get => _statusMessage;
            set => SetProperty(ref _statusMessage, value);
        }
        private string _statusMessage;

        public string StatusExplanation
        {
            get => _statusExplanation;
            set => SetProperty(ref _statusExplanation, value);
        }
        private string _statusExplanation;

        public string QuotaMessage
        {
            get => _quotaMessage;
            set => SetProperty(ref _quotaMessage, value);
        }
        private string _quotaMessage;

        public string UrlToWebForm
        {
            get => _urlToWebForm;
            set => SetProperty(ref _urlToWebForm, value);

        }
        private string _urlToWebForm;

        public ImageSource QrCodeImage
        {
            get => _qrCodeImage;
            set => SetProperty(ref _qrCodeImage, value);
        }
        private ImageSource _qrCodeImage;

        public ImageSource SelskapsLogo
        {
            get => _selskapsLogo;

            set => SetProperty(ref _selskapsLogo, value);
        }
        private ImageSource _selskapsLogo;

        public WasteDeliveredEntry LastWasteDeliveredEntry
        {
            get => _lastWasteDeliveredEntry;
            set => SetProperty(ref _lastWasteDeliveredEntry, value);
        }
        private WasteDeliveredEntry _lastWasteDeliveredEntry;

        public ObservableCollection<WasteDeliveredEntry> CardHistoryList
        {
            get => _cardHistoryList;
            set => SetProperty(ref _cardHistoryList, value);
        }
        private ObservableCollection<WasteDeliveredEntry> _cardHistoryList;

        /// <summary>
        /// Card loaded in OnAppearing; history navigation and the privacy link read it, and both
        /// tolerate null through the null-conditional access.
        /// </summary>
        private Kort _kort;

        #endregion

        #region Commands

        /// <summary>
        /// Each command is built on first access and cached, so the view always binds to the same
        /// instance.
        /// </summary>
        public Command OnAppearingCommand => _onAppearingCommand ?? (_onAppearingCommand = new Command(async () => await OnAppearing()));
        private Command _onAppearingCommand;

        public Command OnDisappearingCommand => _onDisappearingCommand ?? (_onDisappearingCommand = new Command(OnDisappearing));
        private Command _onDisappearingCommand;

        public Command LogoutCommand => _logoutCommand ?? (_logoutCommand = new Command(async () => await ExecuteLogoutCommand()));
        private Command _logoutCommand;

        /// <summary>
        /// If no card has been loaded, the history page receives a null card number.
        /// </summary>
        public Command GoToHistoryCommand => _goToHistoryCommand ?? (_goToHistoryCommand = new Command(async () => await _navigationService.NavigateToHistory(_kort?.Kortnummer)));
        private Command _goToHistoryCommand;

        /// <summary>
        /// The URL comes from the command parameter supplied by the binding.
        /// </summary>
        public Command GoToWebFormCommand => _goToWebFormCommand ?? (_goToWebFormCommand = new Command<string>(async (url) => await Launcher.OpenAsync(url)));
        private Command _goToWebFormCommand;

        public Command MenuCommand => _menuCommand ?? (_menuCommand = new Command(async () => await ShowMenu()));
        private Command _menuCommand;

        #endregion

        #region Methods

        /// <summary>
        /// Loads the card for display and starts verification; errors are only logged, and IsBusy
        /// is cleared on every path, including the early return.
        /// </summary>
        private async Task OnAppearing()
        {
            try
            {
                IsBusy = true;
                StatusMessage = "Laster inn kontoen din. Vennligst vent...";

                // Full brightness and a screen that stays on help scanners read the QR code.
                // OnDisappearing restores both.
                _brightnessService.SetBrightness(1.0f);
                DeviceDisplay.KeepScreenOn = true;

                // The error flag is reset before CheckValidityAndShowMessage, which may set it
                // again for an invalid stored card.
                ErrorMessageIsVisible = false;
                ErrorMessageText = "Denne kontoen er ikke gyldig";

                // Without a card identifier from navigation, only the brightness and screen
                // changes happen.
                if (_uriMessage != null)
                {
                    var token = await _databaseService.GetTokenAsync();

                    // No stored token sends the user to the front page with a login message, and
                    // nothing else is loaded.
                    if (token == null)
                    {
                        string errorMessage = "Logg inn med ID-porten.";
                        await _navigationService.NavigateToFrontPage(errorMessage);
                        return;
                    }

                    _kort = await _databaseService.GetKortAsync(_uriMessage);
                    // Status text comes from the stored validity; the background verification
                    // later hides it in its finally block.
                    CheckValidityAndShowMessage(_kort);

                    // Verification runs on a pool thread, so the rest of this method does not wait
                    // for the network retries; Verifiser catches its own exceptions.
                    ThreadPool.QueueUserWorkItem(async o => await Verifiser(token, _kort));

                    var kortdisponent = await _databaseService.GetKortdisponentAsync();
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Title = _kort.Kortprofilnavn;
                        Kortholder = kortdisponent == null ? "Ukjent" : $"{kortdisponent.Fornavn} {kortdisponent.Etternavn}";
                        // Numbers longer than 10 characters show only their first 6 characters, so
                        // "123456789012" becomes "ID: 123456 ****"; a 10-character number is shown
                        // in full.
                        Kortnummer = _kort.Kortnummer.Length > 10 ? $"ID: {_kort.Kortnummer.Substring(0, 6)} ****" : $"ID: {_kort.Kortnummer}";
                        Kortprofilnavn = _kort.Kortprofilnavn;
                    });
                    // The valid pair of colours is used only for Gyldig; Pending and Ugyldig both
                    // get the other pair, matching what Verifiser sets during retries.
                    VerificationColor = _kort.Gyldighet == Gyldighet.Gyldig ? "#FAF2F7" : "#F2F2F2";
                    VerificationBorderColor = _kort.Gyldighet == Gyldighet.Gyldig ? "#992572" : "#5C5C55";

                    // The QR code is built from the stored card number, so it is available before
                    // verification finishes.
                    LoadImages(_kort);

                    AppVersion = "Versjon: " + VersionTracking.CurrentVersion;
                }
            }
            catch (Exception e)
            {
                _logService.Error(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Reverses the brightness and keep-screen-on changes made in OnAppearing.
        /// </summary>
        private void OnDisappearing()
        {
            _brightnessService.SetDefaultBrightness();
            DeviceDisplay.KeepScreenOn = false;
        }

        /// <summary>
        /// Ugyldig shows the status area and the error, Pending shows the status area only, and any
        /// other validity hides the status area.
        /// </summary>
        private void CheckValidityAndShowMessage(Kort kort)
        {
            if (kort.Gyldighet == Gyldighet.Ugyldig)
            {
                IsStatusVisible = true;
                ErrorMessageIsVisible = true;
                StatusExplanation = "Denne kontoen er ikke gyldig. Ta kontakt med din gjenvinningsstasjon ved spørsmål.";
                return;
            }
            if (kort.Gyldighet == Gyldighet.Pending)
            {
                IsStatusVisible = true;
                StatusExplanation = "Henter kontoen din";
                return;
            }
            IsStatusVisible = false;
        }

        /// <summary>
        /// Chooses a bundled logo by company id and renders the card number as a PNG QR code for
        /// display.
        /// </summary>
        private void LoadImages(Kort kort)
        {
            // The logo is reset first, so a company id other than 7 or 1 leaves an empty image
            // source rather than a previous logo.
            SelskapsLogo = string.Empty;
            if (kort.SelskapsId == 7)
            {
                SelskapsLogo = "baerumkommune.png";
            }
            else if (kort.SelskapsId == 1)
            {
                SelskapsLogo = "bribefen.png";
            }

            QRCodeGenerator qrGenerator = new();
            // Level H is the highest QR error-correction level, which keeps the code readable when
            // part of it is damaged or obscured.
            QRCodeData qrCodeData = qrGenerator.CreateQrCode(kort.Kortnummer, QRCodeGenerator.ECCLevel.H);
            PngByteQRCode qrCode = new(qrCodeData);
            // 10 is the number of pixels per QR module in the generated PNG.
            byte[] qrCodeBytes = qrCode.GetGraphic(10);

            if (qrCodeBytes != null)
            {
                // The factory opens a new stream over the same bytes each time the image needs to
                // be read.
                QrCodeImage = ImageSource.FromStream(() => new MemoryStream(qrCodeBytes));                
            }
        }

        /// <summary>
        /// Fills quota and history from the first quota on the card; it is called from the
        /// verification thread, so most UI updates are queued to the main thread in order.
        /// </summary>
        private void LoadQuotaAndHistory(Kort kort)
        {
            Kvote kvote = kort.Kvoter?.FirstOrDefault();
            UrlToWebForm = "https://www.municipality.example/tjenester/avfall-og-gjenvinning/gjenvinningsstasjon/";
            ShowUrl = false;

            // A missing quota or a quota of zero deliveries hides the progress bar and loads no
            // history; this early return also keeps the later division from dividing by zero.
            if (kvote == null || kvote.LeveringerIKvote == 0)
            {
                MainThread.BeginInvokeOnMainThread(() => { IsProgressBarVisible = false; });

                return;
            }

            MainThread.BeginInvokeOnMainThread(() => { IsProgressBarVisible = true; });
            MainThread.BeginInvokeOnMainThread(() =>
            {
                AntallLeveringer = kvote.AntallLeveringer;
                TotalKvoteLeveringer = kvote.LeveringerIKvote;
            });

            // With no remaining deliveries, the used-up message is shown; company 7 also shows the
            // web-form link instead of the progress bar.
            if (kvote.ResterendeLeveringer == 0)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    QuotaMessage = $"Du har brukt opp din besøkskvote på {kvote.LeveringerIKvote}, totalt {kvote.AntallLeveringer} besøk i år.\n\nOrdinære priser vil gjelde.";
                });

                if (kort.SelskapsId == 7)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        ShowUrl = true;
                        IsProgressBarVisible = false;
                    });
                }

                // Queued after the used-up message, so when no deliveries were made at all this
                // text replaces it.
                if (kvote.AntallLeveringer == 0)
                {
                    MainThread.BeginInvokeOnMainThread(() => { QuotaMessage = "Ingen kvote tilgjengelig"; });
                }
            }

            var leveringer = kvote.Leveringer;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Runs after the earlier queued action that set both counts, so it divides the new
                // values; for example, 4 of 8 gives 0.5.
                ProgressWidth = (double)AntallLeveringer / TotalKvoteLeveringer;
                HasHistory = true;

                if (leveringer == null)
                {
                    HasHistory = false;
                    return;
                }

                // The history is ordered newest first, and a null group or type becomes an empty
                // string so the bindings never show null.
                CardHistoryList = new ObservableCollection<WasteDeliveredEntry>(leveringer.OrderByDescending(x => x.Tidspunkt).Select(y => new WasteDeliveredEntry
                {
                    VisitDate = y.Tidspunkt,
                    Amount = y.Mengde,
                    WasteGroup = y.Avfallsgruppe ?? string.Empty,
                    WasteType = y.Avfallstype ?? string.Empty,
                    Discounted = y.Rabattert
                }));
                // Because of the descending order, this is the most recent delivery.
                LastWasteDeliveredEntry = CardHistoryList?.FirstOrDefault();
            });                        
        }

        /// <summary>
        /// Asks the cloud service to verify the card, retrying while the answer is Pending or
        /// Ugyldig, then applies and stores the outcome. It always hides the status area when it
        /// finishes.
        /// </summary>
        private async Task Verifiser(Token token, Kort kort)
        {
            // Exponential backoff between verification attempts
            double sleep = 1000;
            int attempts = 1;

            try
            {
                var cloudService = await _cloudBranchFactory.Create();
                Kort nyttKort = await cloudService.Verifiser(token.AccessToken, kort);

                // At most three calls are made: the first one right away, the second after 5000
                // ms, and the third after 25000 ms, because the delay is multiplied by 5 before
                // each sleep.
                while ((nyttKort.Gyldighet == Gyldighet.Pending || nyttKort.Gyldighet == Gyldighet.Ugyldig) && attempts < 3)
                {
                    attempts = attempts + 1;
                    sleep = sleep * 5;
                    // This blocks the pool thread the method runs on, not the UI thread.
                    Thread.Sleep((int)sleep);
                    MainThread.BeginInvokeOnMainThread(() => { VerificationColor = "#F2F2F2"; });
                    MainThread.BeginInvokeOnMainThread(() => { VerificationBorderColor = "#5C5C55"; });
                    nyttKort = await cloudService.Verifiser(token.AccessToken, kort);
                }

                if (nyttKort.Gyldighet == Gyldighet.Gyldig)
                {
                    // A non-blank privacy link from the stored card replaces the one in the
                    // verified card, so it survives the update.
                    var gdpr = kort.SelskapsGdpr;
                    if (!string.IsNullOrWhiteSpace(gdpr))
                    {
                        nyttKort.SelskapsGdpr = gdpr;
                    }

                    kort = nyttKort;
                    MainThread.BeginInvokeOnMainThread(() => { Kortprofilnavn = kort.Kortprofilnavn; });

                    MainThread.BeginInvokeOnMainThread(() => { VerificationColor = "#FAF2F7"; });
                    MainThread.BeginInvokeOnMainThread(() => { VerificationBorderColor = "#992572"; });

                    // Quota and history are loaded only for a card verified as Gyldig.
                    LoadQuotaAndHistory(kort);

                    // The verified card is saved so the next appearance starts from it.
                    await _databaseService.UpdateKortAsync(kort);
                }
                else if (nyttKort.Gyldighet == Gyldighet.Ugyldig)
                {
                    // A card still Ugyldig after the retries shows the invalid message and is saved
                    // as such, so the next appearance starts from it.
                    kort.Gyldighet = nyttKort.Gyldighet;
                    MainThread.BeginInvokeOnMainThread(() => { ErrorMessageIsVisible = true; });
                    await _databaseService.UpdateKortAsync(kort);
                }
            }
            catch (UnauthorizedAccessException e)
            {
                // An expired session clears every stored token and returns to the front page with
                // a message to log in again.
                string message = "Innloggingsøkten er gått ut. Vennligst logg inn på nytt.";
                await _databaseService.DeleteAllTokensAsync();
                await _navigationService.NavigateToFrontPage(message);
                _logService.Error(e);
            }
            catch (HttpRequestException e)
            {
                _logService.Error(e);
            }
            catch (Exception e)
            {
                _logService.Error(e);
            }
            finally
            {
                // A card still Pending after the retries is not saved, and only the status area is
                // hidden.
                MainThread.BeginInvokeOnMainThread(() => { IsStatusVisible = false; });
            }
        }

        /// <summary>
        /// Sends the logout request through the mediator; the handler decides what logging out
        /// involves.
        /// </summary>
        public async Task ExecuteLogoutCommand()
        {
            await _mediator.Send(new LogOutCommand());
        }

        /// <summary>
        /// Opens the card's privacy link or, when it is blank or no card is loaded, the app's base
        /// URL followed by "/privacy"; launch failures are only logged.
        /// </summary>
        private async Task GoToPrivacy()
        {
            var gdpr = _kort?.SelskapsGdpr;

            if (string.IsNullOrWhiteSpace(gdpr))
            {
                gdpr = _appSettings.MinGjenvinningUrl + "/privacy";
            }

            try
            {
                await Launcher.OpenAsync(gdpr);
            }
            catch (Exception e)
            {
                _logService.Error(e);
            }
        }

        private async Task ShowMenu()
        {
            string personvern = "Personvern";
            string loggut = "Logg ut";
            // The sheet has a cancel button and no destructive button; the chosen label is
            // returned as text.
            string result = await _dialogService.DisplayActionSheet("Meny", "Avbryt", null, personvern, loggut);

            // The result is matched against the option labels, so cancelling or dismissing does
            // nothing.
            if (result == personvern)
            {
                await GoToPrivacy();
            }
            else if (result == loggut)
            {
                await ExecuteLogoutCommand();
            }
        }

        #endregion
    }
}
