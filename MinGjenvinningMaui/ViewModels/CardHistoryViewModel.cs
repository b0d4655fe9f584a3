/*
 * When the page appears, this reads the card from the phone's database. It turns the card's first
 * quota into bindable counts, a progress fraction and a message, and turns its visits into
 * WasteDeliveredEntry rows. Kortnummer must be set from the Shell query before OnAppearingCommand
 * runs; without it nothing loads. Every other setter goes through SetProperty, so the page only
 * redraws values that actually changed.
 */
using System.Collections.ObjectModel;
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Domain.Models;
using MinGjenvinningMaui.Models;

namespace MinGjenvinningMaui.ViewModels;

/// <summary>
/// Shows the quota and every visit of the card named by the "kortnummer" query value.
/// </summary>
[QueryProperty(nameof(Kortnummer), "kortnummer")]
public class CardHistoryViewModel : ViewModelBase
{
    private readonly IDatabaseService _databaseService;
    private readonly ILogService _logService;

    private string? _kortnummer;
    private bool _isQuotaVisible;
    private int _quotaUsed;
    private int _quotaAvailable;
    private double _quotaProgress;
    private string? _quotaMessage;
    private bool _hasHistory;
    /// <summary>
    /// Starts empty, so the view has a list to bind to before anything loads.
    /// </summary>
    private ObservableCollection<WasteDeliveredEntry> _cardHistoryList = new();
    private Command? _onAppearingCommand;

    public CardHistoryViewModel(IDatabaseService databaseService, ILogService logService)
    {
        _databaseService = databaseService;
        _logService = logService;
        Title = "Historikk";
    }

    public string? Kortnummer
    {
        get => _kortnummer;
        // The value is unescaped once as it arrives. This setter raises no change notice, because
        // only OnAppearing reads the value.
        set => _kortnummer = value == null ? null : Uri.UnescapeDataString(value);
    }

    public bool IsQuotaVisible
    {
        get => _isQuotaVisible;
        set => SetProperty(ref _isQuotaVisible, value);
    }

    public int QuotaUsed
    {
        get => _quotaUsed;
        set => SetProperty(ref _quotaUsed, value);
    }

    public int QuotaAvailable
    {
        get => _quotaAvailable;
        set => SetProperty(ref _quotaAvailable, value);
    }

    public double QuotaProgress
    {
        get => _quotaProgress;
        set => SetProperty(ref _quotaProgress, value);
    }

    public string? QuotaMessage
    {
        get => _quotaMessage;
        set => SetProperty(ref _quotaMessage, value);
    }

    public bool HasHistory
    {
        get => _hasHistory;
        set => SetProperty(ref _hasHistory, value);
    }

    public ObservableCollection<WasteDeliveredEntry> CardHistoryList
    {
        get => _cardHistoryList;
        set => SetProperty(ref _cardHistoryList, value);
    }

    /// <summary>
    /// Created on first read and reused after that. OnAppearing catches its own exceptions, so the
    /// async lambda never throws into the command.
    /// </summary>
    public Command OnAppearingCommand => _onAppearingCommand ??= new Command(async () => await OnAppearing());

    private async Task OnAppearing()
    {
        try
        {
            // With no card number from the query there is nothing to look up, and the screen keeps
            // its defaults.
            if (string.IsNullOrEmpty(_kortnummer))
            {
                return;
            }

            var kort = await _databaseService.GetKortAsync(_kortnummer);
            // A number not in the stored list gives null, and then the screen stays as it is.
            if (kort != null)
            {
                LoadQuotaAndHistory(kort);
            }
        }
        catch (Exception e)
        {
            // A failure in the database read or in loading is logged and swallowed. Whatever was
            // already set stays on screen.
            _logService.Error(e);
        }
    }

    /// <summary>
    /// Only the first quota counts, a quota of zero is not shown, a used-up quota gets its message,
    /// and every visit of that quota is listed newest first.
    /// </summary>
    private void LoadQuotaAndHistory(Kort kort)
    {
        Kvote? kvote = kort.Kvoter?.FirstOrDefault();

        // A LeveringerIKvote of zero hides the quota, and it also keeps the division below from
        // dividing by zero.
        IsQuotaVisible = kvote != null && kvote.LeveringerIKvote != 0;
        if (kvote != null && IsQuotaVisible)
        {
            QuotaUsed = kvote.AntallLeveringer;
            QuotaAvailable = kvote.LeveringerIKvote;
            // Both counts are ints, so the cast keeps the fraction. The history test's 3 of 12
            // gives 0.25, where integer division would give 0.
            QuotaProgress = (double)kvote.AntallLeveringer / kvote.LeveringerIKvote;
            if (kvote.ResterendeLeveringer == 0)
            {
                // With 0 left, a quota of 2 with 2 visits gives "…besøkskvote på 2, totalt 2 besøk
                // i år.". With 0 left and 0 visits, it gives "Ingen kvote tilgjengelig".
                QuotaMessage = kvote.AntallLeveringer == 0
                    ? "Ingen kvote tilgjengelig"
                    : $"Du har brukt opp din besøkskvote på {kvote.LeveringerIKvote}, totalt {kvote.AntallLeveringer} besøk i år.\n\nOrdinære priser vil gjelde.";
            }
        }

        // A new collection replaces the old one, so SetProperty sees a new reference and notifies
        // the view once. With no quota or no visits the list is empty.
        CardHistoryList = new ObservableCollection<WasteDeliveredEntry>((kvote?.Leveringer ?? [])
            .OrderByDescending(x => x.Tidspunkt)
            .Select(y => new WasteDeliveredEntry
            {
                VisitDate = y.Tidspunkt,
                Amount = y.Mengde,
                WasteGroup = y.Avfallsgruppe ?? string.Empty,
                WasteType = y.Avfallstype ?? string.Empty,
                Discounted = y.Rabattert
            }));
        // False when the list is empty. The test for a card without visits then expects the "Ingen
        // besøk funnet" text.
        HasHistory = CardHistoryList.Count > 0;
    }
}
