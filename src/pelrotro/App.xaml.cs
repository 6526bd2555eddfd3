/*
 * Keeps the running App in the static Me so code anywhere reaches services through
 * App.Me.Services; its window shows AppShell, which MainShell reads back from Windows[0] for modal
 * pushes and tab switches.
 */
using pelrotro.Database.Models;
using pelrotro.Views.Docs;

namespace pelrotro;

public partial class App : Application
{
    public static App Me { get; private set; }

    // Пользователь, вошедший в приложение (сессия Constants.SessionGuid)
    public static User user;

    public IServiceProvider Services { get; }

    public App(IServiceProvider services)
    {
        Me = this;
        Services = services;
        InitializeComponent();
    }

    protected override Microsoft.Maui.Controls.Window CreateWindow(IActivationState? activationState) => new(new AppShell());

    AppShell MainShell => (AppShell)Windows[0].Page!;

    public void LoadWebPage(string url, bool animated)
    {
        // The push is not awaited, so the call returns before the page is shown.
        MainShell.Navigation.PushModalAsync(new WebPage { Url = url }, animated);
    }

    public void SelectMyLorromex()
    {
        MainShell.SelectTab(3);
    }
}
