/*
 * Club catalog tab: its button opens the club picker with the server's clubs, without IsSelected
 * or a selection handler, unlike the home tab.
 */
using CommunityToolkit.Maui.Core.Extensions;
using pelrotro.Services;
using pelrotro.Views.Window;

namespace pelrotro.Views.Main;

// Каталог клубов
public partial class MainPage4 : ContentPage
{
    public MainPage4()
    {
        InitializeComponent();
    }

    private async void btnClubs_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushModalAsync(new SelectClubPage
        {
            Items = (await Clubs.GetList()).ToObservableCollection()
        });
    }
}
