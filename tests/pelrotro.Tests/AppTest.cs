using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using pelrotro;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace pelrotro.Tests;

// Each test starts the server stand-in on a free loopback port and the app as stubs/Phone starts it.
public abstract class AppTest : IAsyncLifetime
{
    protected WebApplication Server;
    protected ClubServer Data => Server.Services.GetRequiredService<ClubServer>();
    protected Shell Shell;
    protected readonly StringWriter Output = new();
    readonly TextWriter _console = Console.Out;

    public async Task InitializeAsync()
    {
        Server = ClubServer.Create(["--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning"]);
        await Server.StartAsync();
        Constants.MelraliaUrl = Server.Urls.First() + "/";
        Constants.SessionGuid = Guid.NewGuid().ToString();
        Constants.ClubId = 0;
        App.user = null;
        Console.SetOut(TextWriter.Synchronized(Output));
        Shell = (Shell)Phone.Start().Page!;
    }

    public async Task DisposeAsync()
    {
        Console.SetOut(_console);
        await Server.DisposeAsync();
    }

    protected static void WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 200 && !condition(); i++)
            Thread.Sleep(50);
        Assert.True(condition());
    }

    // the tab's page, shown as the phone shows it
    protected Page ShowTab(string title)
    {
        Shell.CurrentItem = Shell.Items[0].Items.Single(t => t.Title == title);
        return Phone.ShowCurrentTab(Shell);
    }

    protected IReadOnlyList<Page> Modals => Shell.Navigation.ModalStack;

    protected T Top<T>() where T : Page
    {
        WaitFor(() => Modals.LastOrDefault() is T);
        return (T)Modals.Last();
    }

    // shown on screen: it and all that holds it are visible
    protected static bool Shown(Element e) => e is not VisualElement v || (v.IsVisible && (e.Parent is null || Shown(e.Parent)));

    protected static IEnumerable<T> All<T>(Element root) => root.GetVisualTreeDescendants().OfType<T>();

    protected static T Named<T>(Element root, string text) where T : Element =>
        All<T>(root).Single(e => e is Button b ? b.Text == text : ((Label)(object)e).Text == text);

    // a tap as the phone makes it, which waits for none of the handlers that it starts
    protected static void Tap(Element button)
    {
        var context = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(null);
        try
        {
            ((IButtonController)button).SendClicked();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(context);
        }
    }

    protected static T Field<T>(object page, string name) =>
        (T)page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(page)!;

    // the rows of a ListView, made as the phone makes them, with their handlers joined to the page
    protected static List<View> Rows(ListView list) =>
        ((System.Collections.IEnumerable)list.ItemsSource).Cast<object>().Select(item =>
        {
            var cell = (ViewCell)list.ItemTemplate.CreateContent();
            cell.BindingContext = item;
            return cell.View;
        }).ToList();
}
