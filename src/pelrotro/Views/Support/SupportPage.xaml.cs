using System;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace pelrotro.Views.Support;

using System;
using Microsoft.Maui.ApplicationModel.Communication;

/// <summary>
/// Страница тех поддержки
/// </summary>
public partial class SupportPage : ContentPage
{
    private const string SupportPhone = "+70000000000";

    /// <summary>
    /// Создать страницу тех поддержки
    /// </summary>
    public SupportPage()
    {
        InitializeComponent();
    }

    private async void Button_Clicked(object sender, EventArgs e)
    {
        await Launcher.OpenAsync($"https://wa.me/{SupportPhone}");
    }

    private void Button_Clicked_1(object sender, EventArgs e)
    {
        PlacePhoneCall(SupportPhone);
    }

    public void PlacePhoneCall(string number)
    {
        // Every dialer failure is swallowed, so a failed call never crashes the page.
        try
        {
            PhoneDialer.Open(number);
        }
        catch (ArgumentNullException anEx)
        {
            // Number was null or white space
        }
        catch (FeatureNotSupportedException ex)
        {
            // Phone Dialer is not supported on this device.
        }
        catch (Exception ex)
        {
            // Other error has occurred.
        }
    }

    private async void btnBack_Clicked(object sender, EventArgs e)
    {
        // Pops the top modal page, so this page must be shown modally.
        await Navigation.PopModalAsync();
    }
}
