/*
 * Shows one Employ item in a page and routes its booking button. Without an active pass it shows a
 * toast, loads clubs and opens a club picker. Otherwise it opens slot selection with Item and
 * PayService.
 */
using System;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core.Extensions;
using pelrotro.Models;
using pelrotro.Services;
using pelrotro.Views.Main;
using pelrotro.Views.Window;
using pelrotro.Views.Write;

namespace pelrotro.Views.Employs;

public partial class DescriptionPage
{
    public DescriptionPage()
    {
        InitializeComponent();
        // Binding waits for Appearing because callers set Item after the constructor runs, for
        // example in an object initializer.
        Appearing += DescriptionPage_Appearing;
    }

    public Employ Item { get; set; }

    public Service PayService { get; set; }

    private void DescriptionPage_Appearing(object sender, EventArgs e)
    {
        BindingContext = Item;
    }

    private async void Button_Clicked(object sender, EventArgs e)
    {
        // The MainPage1.FirstPage flag decides between buying a pass and picking a slot.
        if (!MainPage1.FirstPage.IsAllowPay)
        {
            await Toast.Make("У Вас нет действующего абонемента. Выберите клуб для приобретения.", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
            var orgs = await Clubs.GetList();
            SelectClubPage page = new SelectClubPage
            {
                Items = orgs.ToObservableCollection(),
            };
            _ = Navigation.PushModalAsync(page);
        }
        else
        {
            // The push is not awaited, so the handler returns while navigation is still running.
            _ = Navigation.PushModalAsync(new SelectSlotPage
            {
                Item = this.Item,
                PayService = this.PayService,
            });
        }
    }

    private void ImageButton_Clicked(object sender, EventArgs e)
    {
        // This closes the top modal page, which assumes this page was pushed modally.
        Navigation.PopModalAsync();
    }
}
