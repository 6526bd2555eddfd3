// Stand-in for the phone that hosts the app (there is no phone or MAUI workload here): it gives the app a
// dispatcher and the platform's context, starts it with MauiProgram.CreateMauiApp() as a phone does, creates
// its window through IApplication.CreateWindow, prints the tabs and what the first screen shows, and exits.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using pelrotro;

public static class Phone
{
    // The phone's main thread: no screen and no loop, so an action runs where it is dispatched.
    class InlineDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => false;

        public bool Dispatch(Action action)
        {
            action();
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => action());
            return true;
        }

        public IDispatcherTimer CreateTimer() => throw new NotSupportedException("no timers on this phone");

        public IDispatcher? GetForCurrentThread() => this;
    }

    // The platform's side of the window: it holds the app's services, so Shell can create its pages.
    class WindowHandler : ElementHandler<IWindow, object>
    {
        public WindowHandler(IMauiContext context) : base(new PropertyMapper<IWindow, WindowHandler>()) => SetMauiContext(context);

        protected override object CreatePlatformElement() => new();
    }

    public static Window Start()
    {
        DispatcherProvider.SetCurrent(new InlineDispatcher());
        var mauiApp = MauiProgram.CreateMauiApp();
        var window = mauiApp.Services.GetRequiredService<IApplication>().CreateWindow(null);
        window.Handler = new WindowHandler(new MauiContext(mauiApp.Services));
        return (Window)window;
    }

    // The page of the tab on screen, made as the phone makes it when it shows the tab.
    public static Page ShowCurrentTab(Shell shell) =>
        ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();

    public static int Main()
    {
        var shell = (Shell)Start().Page!;
        Console.WriteLine(string.Join(" | ", shell.Items[0].Items.Select(tab => tab.Title)));
        var page = ShowCurrentTab(shell);
        // the page loads the user from the server as it appears: show the screen once that is done
        for (int i = 0; i < 100 && App.user is null; i++)
            Thread.Sleep(100);
        foreach (var text in page.GetVisualTreeDescendants().OfType<IText>())
            Console.WriteLine(text.Text);
        return 0;
    }
}
