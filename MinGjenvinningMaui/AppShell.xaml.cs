/*
 * Registers each detail page as a named route when the shell is built, so string-based shell
 * navigation can resolve those names to page types; navigating to a name not registered here
 * cannot be resolved.
 */
using MinGjenvinningMaui.Views;

namespace MinGjenvinningMaui;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
        Routing.RegisterRoute("AuthorizationCardListPage", typeof(AuthorizationCardListPage));
        Routing.RegisterRoute("AuthorizationCardPage", typeof(AuthorizationCardPage));
        Routing.RegisterRoute("CardHistoryPage", typeof(CardHistoryPage));
        Routing.RegisterRoute("MunicipalityLacksAgreementPage", typeof(MunicipalityLacksAgreementPage));
        Routing.RegisterRoute("CardInvalidatedPage", typeof(CardInvalidatedPage));
    }
}
