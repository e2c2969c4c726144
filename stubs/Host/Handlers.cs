// Stands in for the phone's platform views: headless handlers for the application (so that code off
// the UI thread finds its dispatcher, as on Android), the Window, navigation pages and pages. Their
// platform view is a plain object; they carry the host's MauiContext, so that a page is
// "on the platform" (its alerts are sent at once) and the window's AlertManager subscribes to the
// host's alert, action sheet and prompt delegates (MAUI's keyed services, which the host's service
// provider adds to the app's). A navigation request finishes as a phone's would, on the UI queue.
// A web view that navigates gets one too: the scripts the app runs in its page are printed.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace Achievo.Host;

sealed class HostApplicationHandler : ApplicationHandler
{
    protected override object CreatePlatformElement() => new object();
}

sealed class HostWindowHandler : WindowHandler
{
    protected override object CreatePlatformElement() => new object();
}

sealed class HostPageHandler : PageHandler
{
    protected override object CreatePlatformView() => new object();
}

sealed class HostNavigationHandler : NavigationViewHandler
{
    static readonly CommandMapper<IStackNavigationView, NavigationViewHandler> Commands =
        new(CommandMapper)
        {
            [nameof(IStackNavigation.RequestNavigation)] = (handler, view, request) =>
                ((HostNavigationHandler)handler).Navigate((NavigationRequest)request),
        };

    readonly PhoneHost host;

    public HostNavigationHandler(PhoneHost host)
        : base(Mapper, Commands)
    {
        this.host = host;
    }

    protected override object CreatePlatformView() => new object();

    void Navigate(NavigationRequest request)
    {
        foreach (var page in request.NavigationStack.OfType<Page>())
        {
            host.Attach(page);
        }

        var view = VirtualView;
        host.Ui.Dispatch(() => view.NavigationFinished(request.NavigationStack));
    }
}

/// <summary>A web view: the scripts the app runs in its page are printed, and give no result.</summary>
sealed class HostWebViewHandler : WebViewHandler
{
    static readonly CommandMapper<IWebView, IWebViewHandler> Commands =
        new(CommandMapper)
        {
            [nameof(IWebView.Eval)] = (handler, view, script) => ((HostWebViewHandler)handler).host.Message("Script: " + script),
            [nameof(IWebView.EvaluateJavaScriptAsync)] = (handler, view, request) =>
            {
                var run = (EvaluateJavaScriptAsyncRequest)request;
                ((HostWebViewHandler)handler).host.Message("Script: " + run.Script);
                run.SetResult(null);
            },
        };

    readonly PhoneHost host;

    public HostWebViewHandler(PhoneHost host)
        : base(new PropertyMapper<IWebView, IWebViewHandler>(), Commands)
    {
        this.host = host;
    }

    protected override object CreatePlatformView() => new object();
}

/// <summary>The app's services with the host's alert delegates added under MAUI's keys.</summary>
sealed class HostServices : IServiceProvider, IKeyedServiceProvider
{
    // AlertManager's internal constants (Microsoft.Maui.Controls.Platform.AlertManager.Display*ServiceKey).
    static readonly Type AlertManager = typeof(Page).Assembly.GetType("Microsoft.Maui.Controls.Platform.AlertManager", true);
    static readonly object AlertKey = Key("DisplayAlertServiceKey");
    static readonly object ActionSheetKey = Key("DisplayActionSheetServiceKey");
    static readonly object PromptKey = Key("DisplayPromptServiceKey");

    readonly IServiceProvider app;
    readonly Func<Page, AlertArguments, Task<bool>> alert;
    readonly Func<Page, ActionSheetArguments, Task<string>> actionSheet;
    readonly Func<Page, PromptArguments, Task<string>> prompt;

    public HostServices(IServiceProvider app, PhoneHost host)
    {
        this.app = app;
        alert = host.Alert;
        actionSheet = host.ActionSheet;
        prompt = host.Prompt;
    }

    public object GetService(Type serviceType) => app.GetService(serviceType);

    public object GetKeyedService(Type serviceType, object serviceKey) =>
        Equals(serviceKey, AlertKey) && serviceType == alert.GetType() ? alert
        : Equals(serviceKey, ActionSheetKey) && serviceType == actionSheet.GetType() ? actionSheet
        : Equals(serviceKey, PromptKey) && serviceType == prompt.GetType() ? prompt
        : (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

    public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
        GetKeyedService(serviceType, serviceKey)
            ?? throw new InvalidOperationException($"No service for type '{serviceType}' has been registered under key '{serviceKey}'.");

    static object Key(string name) =>
        AlertManager.GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetRawConstantValue();
}
