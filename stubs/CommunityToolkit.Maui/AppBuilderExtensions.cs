// Stand-in for CommunityToolkit.Maui (not served here): the builder and registration members that the app calls.
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<IPopupService, PopupService>();
        return builder;
    }

    /// <summary>
    /// Registers a popup with its view model; the popup service creates both on each show.
    /// </summary>
    public static IServiceCollection AddTransientPopup<TPopup, TViewModel>(this IServiceCollection services)
        where TPopup : Popup where TViewModel : class
    {
        PopupService.PopupTypes[typeof(TViewModel)] = typeof(TPopup);
        services.AddTransient<TPopup>();
        services.AddTransient<TViewModel>();
        return services;
    }
}
