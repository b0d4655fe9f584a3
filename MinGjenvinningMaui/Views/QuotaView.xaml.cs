using Microsoft.Maui.Controls;

namespace MinGjenvinningMaui.Views;

public partial class QuotaView : global::Microsoft.Maui.Controls.ContentView
{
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

    /// <summary>
    /// Not derived from QuotaUsed and QuotaAvailable; callers must set it to the fraction the
    /// ProgressBar shows, e.g. 3 used of 10 gives 0.3.
    /// </summary>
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
    /// With OneWay, values flow only from the binding source into this view; changes here are never
    /// written back.
    /// </summary>
    public static readonly global::Microsoft.Maui.Controls.BindableProperty QuotaUsedProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("QuotaUsed", typeof(int), typeof(global::MinGjenvinningMaui.Views.QuotaView), null, global::Microsoft.Maui.Controls.BindingMode.OneWay);

    public static readonly global::Microsoft.Maui.Controls.BindableProperty QuotaAvailableProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("QuotaAvailable", typeof(int), typeof(global::MinGjenvinningMaui.Views.QuotaView), null, global::Microsoft.Maui.Controls.BindingMode.OneWay);

    public static readonly global::Microsoft.Maui.Controls.BindableProperty QuotaProgressProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("QuotaProgress", typeof(double), typeof(global::MinGjenvinningMaui.Views.QuotaView), null, global::Microsoft.Maui.Controls.BindingMode.OneWay);

    /// <summary>
    /// The empty default keeps the notice box hidden, because the converter treats empty or
    /// whitespace text as false.
    /// </summary>
    public static readonly global::Microsoft.Maui.Controls.BindableProperty QuotaMessageProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("QuotaMessage", typeof(string), typeof(global::MinGjenvinningMaui.Views.QuotaView), "", global::Microsoft.Maui.Controls.BindingMode.OneWay);
}
