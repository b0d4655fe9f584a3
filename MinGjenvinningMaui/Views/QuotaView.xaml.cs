/*
 * A reusable MAUI view that keeps quota figures in four bindable properties, so a page can bind
 * used and available counts, a progress value and a message into it.
 */
using Microsoft.Maui.Controls;

namespace MinGjenvinningMaui.Views;

public partial class QuotaView : ContentView
{
    /// <summary>
    /// Each wrapper reads and writes the BindableObject value store instead of a field, so bindings
    /// and change notifications see every update.
    /// </summary>
    public int QuotaUsed
    {
        get { return (int)GetValue(QuotaUsedProperty); }
        set { SetValue(QuotaUsedProperty, value); }
    }

    public int QuotaAvailable
    {
        get { return (int)GetValue(QuotaAvailableProperty); }
        set { SetValue(QuotaAvailableProperty, value); }
    }

    public double QuotaProgress
    {
        get { return (double)GetValue(QuotaProgressProperty); }
        set { SetValue(QuotaProgressProperty, value); }
    }

    public string QuotaMessage
    {
        get { return (string)GetValue(QuotaMessageProperty); }
        set { SetValue(QuotaMessageProperty, value); }
    }

    public QuotaView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Static initializers run before any instance exists, so these fields are ready despite
    /// following the constructor; OneWay sends values from the source into the view, never back.
    /// </summary>
    public static readonly BindableProperty QuotaUsedProperty = BindableProperty.Create("QuotaUsed", typeof(int), typeof(QuotaView), null, BindingMode.OneWay);

    public static readonly BindableProperty QuotaAvailableProperty = BindableProperty.Create("QuotaAvailable", typeof(int), typeof(QuotaView), null, BindingMode.OneWay);

    public static readonly BindableProperty QuotaProgressProperty = BindableProperty.Create("QuotaProgress", typeof(double), typeof(QuotaView), null, BindingMode.OneWay);

    public static readonly BindableProperty QuotaMessageProperty = BindableProperty.Create("QuotaMessage", typeof(string), typeof(QuotaView), "", BindingMode.OneWay);
}
