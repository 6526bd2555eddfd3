/*
 * Personal account tab; its Face button opens FacePage as a modal over the shell.
 */
using pelrotro.Views.Users;

namespace pelrotro.Views.Main;

// Мой LORROMEX: личный кабинет
public partial class MainPage3 : ContentPage
{
    public MainPage3()
    {
        InitializeComponent();
    }

    private async void btnFace_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushModalAsync(new FacePage());
    }
}
