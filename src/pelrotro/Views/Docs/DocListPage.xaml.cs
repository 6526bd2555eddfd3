/*
 * Lists legal and policy documents, each button opening a modal WebPage on a content-file
 * endpoint. Each time the page appears it reloads the club list and, for the club matching
 * Constants.ClubId, stores a type suffix. Only the offer and rules documents use that suffix; the
 * others use fixed names.
 */
using pelrotro.Models;
using pelrotro.Services;

namespace pelrotro.Views.Docs
{
    public partial class DocListPage : ContentPage
    {
        /// <summary>
        /// Stays empty until a lookup succeeds, so offer and rules fall back to the unsuffixed
        /// names "oferta" and "rules".
        /// </summary>
        string _currentClubType = "";
        public DocListPage()
        {
            InitializeComponent();
            Appearing += DocListPage_Appearing;
        }
        private async void DocListPage_Appearing(object sender, EventArgs e)
        {
            // Any failure is swallowed and the suffix from the last successful lookup is kept.
            try
            {
                var clubs = await Clubs.GetList();
                if (clubs?.FirstOrDefault(x => x.Tid == Constants.ClubId) is Club currClub)
                {
                    // For example, a type name "Gym" gives "_gym", so rules requests "rules_gym".
                    _currentClubType = "_" + currClub.TypeName.ToLower();
                }
            }
            catch (Exception)
            {
                
            }
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new WebPage() { Url = $"{Constants.MelraliaUrl}api/mobile/getContentFile?name=policy" });
        }
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new WebPage() { Url = $"{Constants.MelraliaUrl}api/mobile/getContentFile?name=oferta{_currentClubType}" });
        }
        private void Button_Clicked_2(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new WebPage() { Url = $"{Constants.MelraliaUrl}api/mobile/getContentFile?name=soglasie" });
        }
        private void Button_Clicked_3(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new WebPage() { Url = $"{Constants.MelraliaUrl}api/mobile/getContentFile?name=rules{_currentClubType}" });
        }

        private void Button_Clicked_4(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new WebPage() { Url = $"{Constants.MelraliaUrl}api/mobile/getContentFile?name=safety-regulations" });
        }

        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            // Closes the topmost modal page.
            await Navigation.PopModalAsync();
        }
    }
}
