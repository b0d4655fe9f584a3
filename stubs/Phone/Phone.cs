// Stand-in for the phone: builds the real app with MauiProgram, opens the real App's window, prints the screen as
// text and taps what the user names. Every screen, rule and message comes from the app's own code.
using System.Reflection;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;
using MinGjenvinningMaui;

namespace Phone;

public sealed class Phone
{
    readonly Action<string> _show;
    TaskCompletionSource<string>? _question;
    MauiContext _context = null!;
    (ActionSheetArguments Arguments, TaskCompletionSource<string> Choice)? _actionSheet;

    public UiThread Ui { get; } = new();
    public MauiApp App { get; private set; } = null!;
    public Window Window { get; private set; } = null!;
    public List<string> Shown { get; } = [];
    public bool IsAsking => _question != null;

    Phone(Action<string> show)
    {
        _show = text => { Shown.Add(text); show(text); };
    }

    public static Phone Start(Action<string> show)
    {
        var phone = new Phone(show);
        Devices.Install(phone.Ui, phone._show, phone.Ask);
        CommunityToolkit.Maui.Alerts.Toast.Shown += toast => phone._show($"[toast] {toast.Text}");

        phone.App = MauiProgram.CreateMauiApp();
        var context = phone._context = new MauiContext(new HostServices(phone.App.Services, phone.ShowActionSheet));
        var application = phone.App.Services.GetRequiredService<IApplication>();
        phone.Window = (Window)application.CreateWindow(new ActivationState(context));
        var handler = new WindowHost();
        handler.SetMauiContext(context);
        phone.Window.Handler = handler;
        // A platform's shell view creates the first page when it is drawn.
        ((IShellContentController)Shell.Current.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
        ((IWindow)phone.Window).Created();
        ((IWindow)phone.Window).Activated();
        var alertManager = typeof(Window).GetProperty("AlertManager", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(phone.Window)!;
        alertManager.GetType().GetMethod("Subscribe")!.Invoke(alertManager, null);
        phone.Ui.RunUntilIdle();
        return phone;
    }

    /// <summary>
    /// The page of the shell's navigation stack that is shown; popups are modal pages over it.
    /// </summary>
    public Page CurrentPage
    {
        get
        {
            var section = Shell.Current.CurrentItem.CurrentItem;
            return section.Stack.Count > 1 ? section.Stack[^1] : ((IShellContentController)section.CurrentItem).Page;
        }
    }
    Page? Popup => Window.Navigation.ModalStack.LastOrDefault();

    Task<string> Ask(string prompt)
    {
        _question = new TaskCompletionSource<string>();
        _show(prompt);
        return _question.Task;
    }

    /// <summary>
    /// Answers the question that the sign-in browser asks.
    /// </summary>
    public void Answer(string line)
    {
        Ui.RunUntil(() => IsAsking);
        var question = _question ?? throw new InvalidOperationException("ID-porten asked nothing");
        _question = null;
        question.SetResult(line);
        Ui.RunUntilIdle();
    }

    Task<string> ShowActionSheet(Page page, ActionSheetArguments arguments)
    {
        var choice = new TaskCompletionSource<string>();
        _actionSheet = (arguments, choice);
        return choice.Task;
    }

    public void Back()
    {
        // A page that turns its back button off can't be left that way.
        if (Shell.Current.Navigation.NavigationStack.Count > 1 && Shell.GetBackButtonBehavior(CurrentPage)?.IsEnabled != false)
        {
            _ = Shell.Current.GoToAsync("..");
        }
        Ui.RunUntilIdle();
    }

    /// <summary>
    /// Taps the button, toolbar item, tappable text, list row or action sheet choice with this text.
    /// </summary>
    public void Tap(string text)
    {
        var target = Tappables().FirstOrDefault(t => string.Equals(t.Text, text, StringComparison.OrdinalIgnoreCase));
        if (target.Tap == null)
        {
            throw new ArgumentException($"Nothing to tap named \"{text}\"");
        }
        target.Tap();
        Ui.RunUntilIdle();
    }

    IEnumerable<(string Text, Action Tap)> Tappables()
    {
        if (_actionSheet is { } sheet)
        {
            var choices = sheet.Arguments.Buttons.Append(sheet.Arguments.Cancel).Append(sheet.Arguments.Destruction);
            foreach (var choice in choices.Where(c => c != null))
            {
                yield return (choice!, () => { _actionSheet = null; sheet.Choice.SetResult(choice!); });
            }
            yield break;
        }

        var page = Popup ?? CurrentPage;
        if (page.Handler == null)
        {
            // A page sends its dialogs through its platform view.
            var pageHost = new PageHost();
            pageHost.SetMauiContext(_context);
            page.Handler = pageHost;
        }
        if (Popup == null)
        {
            foreach (var item in page.ToolbarItems)
            {
                yield return (ItemText(item), () => ((IMenuItemController)item).Activate());
            }
        }
        foreach (var element in Visible(page))
        {
            switch (element)
            {
                case Button button:
                    yield return (button.Text, button.SendClicked);
                    break;
                case ListView list:
                    for (var i = 0; i < list.TemplatedItems.Count; i++)
                    {
                        var (index, cell) = (i, list.TemplatedItems[i]);
                        yield return (RowText(cell), () => list.NotifyRowTapped(index, cell));
                    }
                    break;
                case Label label:
                    foreach (var tap in label.GestureRecognizers.OfType<TapGestureRecognizer>())
                        yield return (LabelText(label), () => SendTapped(tap, label));
                    foreach (var span in label.FormattedText?.Spans ?? [])
                        foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                            yield return (Glyphs(span.Text), () => SendTapped(tap, label));
                    break;
            }
        }
    }

    static void SendTapped(TapGestureRecognizer tap, View sender)
        => typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(tap, [sender, null]);

    /// <summary>
    /// The screen as text: the page's title and toolbar, then every visible text, button, list row and image,
    /// and any popup or action sheet over the page.
    /// </summary>
    public string Screen()
    {
        var page = CurrentPage;
        var screen = new StringBuilder();
        var toolbar = string.Join(" ", page.ToolbarItems.Select(i => $"[{ItemText(i)}]"));
        var title = page.Title ?? string.Join(" ", Visible(Shell.GetTitleView(page)).Select(Line).Where(l => l != null));
        screen.AppendLine($"=== {title} {toolbar}".TrimEnd());
        Describe(page, screen);
        if (Popup is { } popup)
        {
            screen.AppendLine("--- popup ---");
            Describe(popup, screen);
        }
        if (_actionSheet is { } sheet)
        {
            screen.AppendLine($"--- {sheet.Arguments.Title} ---");
            foreach (var choice in sheet.Arguments.Buttons.Append(sheet.Arguments.Cancel).Where(c => c != null))
                screen.AppendLine($"[{choice}]");
        }
        return screen.ToString();
    }

    void Describe(Element root, StringBuilder screen)
    {
        foreach (var element in Visible(root, inline: true))
        {
            if (element is ListView list)
            {
                foreach (Cell cell in list.TemplatedItems)
                    screen.AppendLine($"- {RowText(cell)}");
            }
            else if (element is StackLayout { Orientation: StackOrientation.Horizontal })
            {
                screen.AppendLine(string.Join(" ", Visible(element).Select(Line).Where(l => l != null)));
            }
            else if (Line(element) is { } line)
            {
                screen.AppendLine(line);
            }
        }
    }

    static string? Line(Element element) => element switch
    {
        Label label when LabelText(label).Length > 0 => LabelText(label),
        Button button => $"[{button.Text}]",
        Image { Source: FileImageSource { File.Length: > 0 } file } => $"(bilde: {file.File})",
        Image { Source: StreamImageSource } => "(bilde: QR-kode)",
        ActivityIndicator { IsRunning: true } => "(laster …)",
        _ => null
    };

    /// <summary>
    /// Visible elements in screen order, without the page's title bar; a list's rows are read through the list,
    /// and inline, a row of elements side by side is read as one.
    /// </summary>
    static IEnumerable<Element> Visible(Element? element, bool inline = false)
    {
        if (element == null || element is VisualElement { IsVisible: false })
            yield break;
        yield return element;
        if (element is ListView || (inline && element is StackLayout { Orientation: StackOrientation.Horizontal }))
            yield break;
        var titleView = element is Page page ? Shell.GetTitleView(page) : null;
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().Where(c => c != titleView))
            foreach (var descendant in Visible(child, inline))
                yield return descendant;
    }

    static string RowText(Cell cell)
        => string.Join(" ", Visible((cell as ViewCell)?.View).Select(Line).Where(l => l != null));

    static string LabelText(Label label)
        => Glyphs(label.FormattedText is { } formatted ? string.Concat(formatted.Spans.Select(s => s.Text)) : label.Text ?? "");

    static string ItemText(ToolbarItem item)
        => !string.IsNullOrEmpty(item.Text) ? item.Text : Glyphs((item.IconImageSource as FontImageSource)?.Glyph ?? "?");

    /// <summary>
    /// Icon font characters have no text of their own; they are shown by their code.
    /// </summary>
    static string Glyphs(string text)
        => string.Concat(text.Select(c => c is >= '\uE000' and <= '\uF8FF' ? $"icon:{(int)c:X4}" : c.ToString()));

    /// <summary>
    /// The window's platform part: it carries the app's services to the pages.
    /// </summary>
    class WindowHost() : ElementHandler<IWindow, object>(ElementHandler.ElementMapper)
    {
        protected override object CreatePlatformElement() => new();
    }

    class PageHost() : ViewHandler<IView, object>(ViewHandler.ViewMapper)
    {
        protected override object CreatePlatformView() => new();
    }

    /// <summary>
    /// The app's services, plus the action sheet that a platform window would offer.
    /// </summary>
    class HostServices(IServiceProvider services, Func<Page, ActionSheetArguments, Task<string>> actionSheet) : IKeyedServiceProvider
    {
        const string ActionSheetKey = "Microsoft.Maui.Controls.DisplayActionSheet";

        public object? GetService(Type serviceType) => services.GetService(serviceType);

        public object? GetKeyedService(Type serviceType, object? serviceKey)
            => serviceKey is ActionSheetKey && serviceType.IsInstanceOfType(actionSheet)
                ? actionSheet
                : (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey)
            => GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No {serviceType} for {serviceKey}");
    }
}
