/*
 * Modal club card: ItemClub becomes the binding context each time the page appears, so set it
 * before pushing; the back button pops it.
 */
using pelrotro.Models;

namespace pelrotro.Views.Cards;

// Карточка клуба
public partial class CardClubPage : ContentPage
{
    public CardClubPage()
    {
        InitializeComponent();
        Appearing += CardClubPage_Appearing;
    }

    public Club ItemClub { get; set; }

    private void CardClubPage_Appearing(object sender, EventArgs e)
    {
        BindingContext = ItemClub;
    }

    private async void ImageButton_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopModalAsync();
    }
}
