#if ANDROID
using Android.Graphics.Drawables;
using Microsoft.Maui.Controls.Handlers.Compatibility;
using Microsoft.Maui.Platform;
#else
using Microsoft.Maui.Handlers;
#endif

namespace MinGjenvinningMaui.Handlers;

#if ANDROID
/// <summary>
/// Gives the selected row the cell's SelectedBackgroundColor.
/// </summary>
public class CustomViewCellHandler : ViewCellRenderer
{
    protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, Android.Views.ViewGroup parent, Android.Content.Context context)
    {
        var view = base.GetCellCore(item, convertView, parent, context);
        var selected = new ColorDrawable(((CustomViewCell)item).SelectedBackgroundColor.ToPlatform());
        var states = new StateListDrawable();
        states.AddState([Android.Resource.Attribute.StatePressed], selected);
        states.AddState([Android.Resource.Attribute.StateSelected], selected);
        view.SetBackground(states);
        return view;
    }
}
#else
/// <summary>
/// Off Android there is no native row to colour; the cell keeps its plain look.
/// </summary>
public class CustomViewCellHandler : ElementHandler<CustomViewCell, object>
{
    public CustomViewCellHandler() : base(ElementHandler.ElementMapper)
    {
    }

    protected override object CreatePlatformElement() => new();
}
#endif
