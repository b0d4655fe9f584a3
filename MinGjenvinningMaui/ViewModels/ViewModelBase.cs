/*
 * Base for the app's view models. It raises PropertyChanged for the view's bindings, and
 * SetProperty lets a setter compare, store and notify in one call. The property name comes from
 * the calling setter through CallerMemberName.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MinGjenvinningMaui.ViewModels;

public class ViewModelBase : INotifyPropertyChanged
{
    private string? _title;
    private bool _isBusy;

    public event PropertyChangedEventHandler? PropertyChanged;

    public string? Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => SetProperty(ref _isBusy, value);
    }

    /// <summary>
    /// Sets the field and notifies the view, but only when the value changes.
    /// </summary>
    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        // Uses default equality. For a reference type without its own Equals, only the same
        // instance counts as equal, so assigning a new collection always notifies.
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }

        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        // True tells the caller that the value changed and that the notice went out.
        return true;
    }
}
