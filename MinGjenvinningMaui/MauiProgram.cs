using Microsoft.Extensions.Logging;
using Microsoft.Maui.LifecycleEvents;
using CommunityToolkit.Maui;
using MinGjenvinningMaui.Application;
using MinGjenvinningMaui.Handlers;
using MinGjenvinningMaui.Infrastructure;
using MinGjenvinningMaui.ViewModels;
using MinGjenvinningMaui.ViewModels.Popups;
using MinGjenvinningMaui.Views;
using MinGjenvinningMaui.Views.Popups;

namespace MinGjenvinningMaui;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .ConfigureLifecycleEvents(events =>
            {
#if ANDROID
                // Initialize Firebase on Android
                events.AddAndroid(android => android.OnCreate(
                    (activity, bundle) => Firebase.FirebaseApp.InitializeApp(activity)));
#endif
            })
            .RegisterServices()
            .RegisterViews()
            .RegisterViewModels()
            .RegisterPopups()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                fonts.AddFont("MaterialIcons-Regular.ttf", "MaterialDesignIcons");
            })
            .ConfigureMauiHandlers(handlers => handlers.AddHandler<CustomViewCell, CustomViewCellHandler>());

        // Applies globally to entry handlers, so it runs once at startup before any page is built.
        FormHandler.RemoveBorders(); // Removes borders for all MauiEntry controls in the app

        return builder.Build();
    }

    public static MauiAppBuilder RegisterServices(this MauiAppBuilder mauiAppBuilder)
    {
        mauiAppBuilder.Services.AddPresentationServices()
            .AddApplicationServices()
            .AddInfrastructureServices(VersionTracking.CurrentVersion);

        return mauiAppBuilder;
    }

    public static MauiAppBuilder RegisterViews(this MauiAppBuilder mauiAppBuilder)
    {
        // Pages are created through factories so each new instance gets a fresh view model as its
        // binding context; resolving the page directly would leave it unbound.
        mauiAppBuilder.Services.AddTransient<FrontPage>(serviceProvider =>
            new FrontPage { BindingContext = serviceProvider.GetRequiredService<FrontPageViewModel>() });
        mauiAppBuilder.Services.AddTransient<AuthorizationCardListPage>(serviceProvider =>
            new AuthorizationCardListPage
                { BindingContext = serviceProvider.GetRequiredService<AuthorizationCardListViewModel>() });
        mauiAppBuilder.Services.AddTransient<AuthorizationCardPage>(serviceProvider =>
            new AuthorizationCardPage { BindingContext = serviceProvider.GetRequiredService<AuthorizationCardViewModel>() });

        mauiAppBuilder.Services.AddTransient<MunicipalityLacksAgreementPage>(serviceProvider =>
            new MunicipalityLacksAgreementPage
                { BindingContext = serviceProvider.GetRequiredService<MunicipalityLacksAgreementViewModel>() });
        mauiAppBuilder.Services.AddTransient<CardInvalidatedPage>(serviceProvider => new CardInvalidatedPage
            { BindingContext = serviceProvider.GetRequiredService<CardInvalidatedViewModel>() });

        // Card history
        mauiAppBuilder.Services.AddTransient<CardHistoryPage>(serviceProvider => new CardHistoryPage
            { BindingContext = serviceProvider.GetRequiredService<CardHistoryViewModel>() });
        // These views are resolved without a preset binding context and take it from their
        // container.
        mauiAppBuilder.Services.AddTransient<CardHistoryItemView>();
        mauiAppBuilder.Services.AddTransient<QuotaView>();
        return mauiAppBuilder;
    }

    public static MauiAppBuilder RegisterViewModels(this MauiAppBuilder mauiAppBuilder)
    {
        mauiAppBuilder.Services.AddTransient<FrontPageViewModel>();
        // Registered so it can be resolved directly; each resolve yields a new instance.
        mauiAppBuilder.Services.AddTransient<ViewModelBase>();
        mauiAppBuilder.Services.AddTransient<AuthorizationCardListViewModel>();
        mauiAppBuilder.Services.AddTransient<AuthorizationCardViewModel>();

        mauiAppBuilder.Services.AddTransient<MunicipalityLacksAgreementViewModel>();
        mauiAppBuilder.Services.AddTransient<CardInvalidatedViewModel>();

        // Card history
        mauiAppBuilder.Services.AddTransient<CardHistoryViewModel>();

        return mauiAppBuilder;
    }

    public static MauiAppBuilder RegisterPopups(this MauiAppBuilder mauiAppBuilder)
    {
        // Pairs each popup with its view model so the toolkit can create both together on each
        // show.
        mauiAppBuilder.Services.AddTransientPopup<ButtonPopup, ButtonPopupViewModel>();
        mauiAppBuilder.Services.AddTransientPopup<UserGuideDialog, UserGuideDialogViewModel>();
        return mauiAppBuilder;
    }
}
