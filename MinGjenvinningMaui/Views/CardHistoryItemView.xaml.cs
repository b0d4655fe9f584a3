/*
 * Defines a reusable view for one card history entry, exposing its date, time, waste type, amount
 * and two yes/no flags as bindable properties. Each plain property only forwards to GetValue or
 * SetValue on its registered BindableProperty, so values set from XAML, bindings or code all pass
 * through the MAUI property system and raise change notification.
 */
namespace MinGjenvinningMaui.Views;

public partial class CardHistoryItemView : ContentView
{
    public static readonly BindableProperty DateProperty =
        BindableProperty.Create(nameof(Date), typeof(string), typeof(CardHistoryItemView), string.Empty);

    public static readonly BindableProperty TimeProperty =
        BindableProperty.Create(nameof(Time), typeof(string), typeof(CardHistoryItemView), string.Empty);

    public static readonly BindableProperty WasteTypeProperty =
        BindableProperty.Create(nameof(WasteType), typeof(string), typeof(CardHistoryItemView), string.Empty);

    /// <summary>
    /// No default is passed here, so Amount starts at the int default of 0.
    /// </summary>
    public static readonly BindableProperty AmountProperty =
        BindableProperty.Create(nameof(Amount), typeof(int), typeof(CardHistoryItemView));

    public static readonly BindableProperty VisitProperty =
        BindableProperty.Create(nameof(Visit), typeof(bool), typeof(CardHistoryItemView), false);

    public static readonly BindableProperty DiscountedProperty =
        BindableProperty.Create(nameof(Discounted), typeof(bool), typeof(CardHistoryItemView), false);

    /// <summary>
    /// The three text properties default to an empty string rather than null when never set.
    /// </summary>
    public string Date
    {
        get => (string)GetValue(DateProperty);
        set => SetValue(DateProperty, value);
    }

    public string Time
    {
        get => (string)GetValue(TimeProperty);
        set => SetValue(TimeProperty, value);
    }

    public string WasteType
    {
        get => (string)GetValue(WasteTypeProperty);
        set => SetValue(WasteTypeProperty, value);
    }

    public int Amount
    {
        get => (int)GetValue(AmountProperty);
        set => SetValue(AmountProperty, value);
    }

    public bool Visit
    {
        get => (bool)GetValue(VisitProperty);
        set => SetValue(VisitProperty, value);
    }

    public bool Discounted
    {
        get => (bool)GetValue(DiscountedProperty);
        set => SetValue(DiscountedProperty, value);
    }

    public CardHistoryItemView()
    {
        // Builds the visual tree from the paired XAML markup.
        InitializeComponent();
    }
}
