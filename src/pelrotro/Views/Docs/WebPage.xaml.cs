/*
 * Loads Url into the web view each time the page appears, so Url must be set before the push; the
 * back button pops the page.
 */
namespace pelrotro.Views.Docs;

// Документ с сервера по адресу Url
public partial class WebPage : ContentPage
{
    public WebPage()
    {
        InitializeComponent();
        Appearing += WebPage_Appearing;
    }

    public string Url { get; set; }

    private void WebPage_Appearing(object sender, EventArgs e)
    {
        wvPage.Source = Url;
    }

    private async void ImageButton_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopModalAsync();
    }
}
