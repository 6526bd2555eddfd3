/*
 * Settings tab: one button opens the documents list, the other the support page, each pushed as a
 * modal.
 */
using pelrotro.Views.Docs;
using pelrotro.Views.Support;

namespace pelrotro.Views.Main;

// Настройки
public partial class MainPage5 : ContentPage
{
    public MainPage5()
    {
        InitializeComponent();
    }

    private async void btnDocs_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushModalAsync(new DocListPage());
    }

    private async void btnSupport_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushModalAsync(new SupportPage());
    }
}
