namespace MinGjenvinningMaui.Handlers;

/// <summary>
/// A list cell whose colour when selected is set by the page instead of the platform's default.
/// </summary>
public class CustomViewCell : ViewCell
{
    public static readonly BindableProperty SelectedBackgroundColorProperty =
        BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(CustomViewCell), Colors.Transparent);

    public Color SelectedBackgroundColor
    {
        get => (Color)GetValue(SelectedBackgroundColorProperty);
        set => SetValue(SelectedBackgroundColorProperty, value);
    }
}
