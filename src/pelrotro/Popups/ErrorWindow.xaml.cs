/*
 * Popup showing the given message; its button takes only this popup off through MopupService.
 */
using Mopups.Pages;
using Mopups.Services;

namespace pelrotro.Popups;

// Окно с сообщением об ошибке
public partial class ErrorWindow : PopupPage
{
    public ErrorWindow(string message)
    {
        InitializeComponent();
        lblMessage.Text = message;
    }

    private async void Button_Clicked(object sender, EventArgs e)
    {
        await MopupService.Instance.RemovePageAsync(this);
    }
}
