/*
 * Home tab: on every appearance it fetches the current session's user, shows whether a membership
 * is active and publishes the user in App.user; FirstPage points to the most recently built
 * instance. The club button opens the club picker and stores the chosen club's Tid in
 * Constants.ClubId and its name in lblClub.
 */
using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Extensions.DependencyInjection;
using pelrotro.Helpers;
using pelrotro.Helpers.Api;
using pelrotro.Services;
using pelrotro.Views.Window;

namespace pelrotro.Views.Main;

// Главная
public partial class MainPage1 : ContentPage
{
    public static MainPage1 FirstPage { get; private set; }

    // Действующий абонемент пользователя
    public bool IsAllowPay { get; set; }

    public MainPage1()
    {
        InitializeComponent();
        FirstPage = this;
        Appearing += MainPage1_Appearing;
    }

    private async void MainPage1_Appearing(object sender, EventArgs e)
    {
        try
        {
            var user = await App.Me.Services.GetRequiredService<ApiService>().GetUser();
            IsAllowPay = user.IsAllowPay;
            lblPay.Text = IsAllowPay ? "Абонемент действует" : "Нет действующего абонемента";
            // App.user is set last, so code that waits for it finds IsAllowPay and the label
            // already updated.
            App.user = user;
        }
        catch (Exception ex)
        {
            BaseMethods.ShowToast("Ошибка при загрузке пользователя: ", ex.Message);
        }
    }

    private async void btnClub_Clicked(object sender, EventArgs e)
    {
        var page = new SelectClubPage
        {
            Items = (await Clubs.GetList()).ToObservableCollection(),
            IsSelected = true
        };
        page.SelectEvent += (s, args) =>
        {
            Constants.ClubId = args.Item.Tid;
            lblClub.Text = args.Item.Name;
        };
        await Navigation.PushModalAsync(page);
    }
}
