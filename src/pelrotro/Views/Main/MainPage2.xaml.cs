/*
 * Schedule tab: each appearance reloads trainers into lvEmploys; a row's button carries its Employ
 * as CommandParameter, and the tap opens DescriptionPage for that trainer with its Service as
 * PayService.
 */
using Microsoft.Extensions.DependencyInjection;
using pelrotro.Helpers;
using pelrotro.Helpers.Api;
using pelrotro.Models;
using pelrotro.Views.Employs;

namespace pelrotro.Views.Main;

// Расписание: тренеры клуба
public partial class MainPage2 : ContentPage
{
    public MainPage2()
    {
        InitializeComponent();
        Appearing += MainPage2_Appearing;
    }

    private async void MainPage2_Appearing(object sender, EventArgs e)
    {
        try
        {
            lvEmploys.ItemsSource = await App.Me.Services.GetRequiredService<ApiService>().GetEmploys();
        }
        catch (Exception ex)
        {
            BaseMethods.ShowToast("Ошибка при загрузке тренеров: ", ex.Message);
        }
    }

    private async void Button_Clicked(object sender, EventArgs e)
    {
        // The cast needs the row button's CommandParameter to be an Employ.
        var item = (Employ)((Button)sender).CommandParameter;
        await Navigation.PushModalAsync(new DescriptionPage
        {
            Item = item,
            PayService = item.Service
        });
    }
}
