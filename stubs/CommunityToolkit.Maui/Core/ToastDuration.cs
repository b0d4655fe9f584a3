// Stand-in for CommunityToolkit.Maui (not served here).
namespace CommunityToolkit.Maui.Core;

public enum ToastDuration
{
    Short,
    Long
}
