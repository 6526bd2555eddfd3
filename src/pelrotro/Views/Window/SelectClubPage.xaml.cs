/*
 * Shows a list of clubs with a row of filter buttons, built on first appearance, and a map web
 * view, and lets the user pick a club. Each filter click toggles the button's colour and replaces
 * the list source with Items filtered by club type, or with all Items for "Все". Picking a club
 * opens its card when nobody listens to SelectEvent. Otherwise it raises SelectEvent, asks the
 * user to accept a document, records the reading through the API and opens the document page.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Extensions.DependencyInjection;
using pelrotro.Helpers;
using pelrotro.Helpers.Api;
using pelrotro.Models;
using pelrotro.Services;
using pelrotro.Views.Cards;


namespace pelrotro.Views.Window;

public partial class SelectClubPage : ContentPage
{
    /// <summary>
    /// Resolved in the constructor from the app's service provider and used only to record that a
    /// document was read.
    /// </summary>
    readonly ApiService _api;
    public SelectClubPage()
    {
        InitializeComponent();

        _api = App.Me.Services.GetService<ApiService>();

        // UI setup waits for Appearing, where the guard keeps it from running a second time.
        Appearing += SelectClubPage_Appearing;
    }
    public ObservableCollection<Club> Items { get; set; }

    /// <summary>
    /// Filter entries are matched to their buttons by Name, and Value is compared with
    /// Club.TypeName, where "Все" means no filtering.
    /// </summary>
    List<FilterPage.FilterItem> _itemsFilter = new();
    /// <summary>
    /// The last clicked button, whose background is reset to dark gray on the next click.
    /// </summary>
    Button? _btSelect;
    public bool IsSelected { get; set; }
    public event CloseEventHandler? CloseEvent;
    public event SelectEventHandler? SelectEvent;

    public delegate void CloseEventHandler(object sender, EventArgs e);
    public delegate void SelectEventHandler(object sender, SelectEventArgs e);

    private void SelectClubPage_Appearing(object? sender, EventArgs e)
    {
        // фильтр строится один раз: страница появляется снова, когда закрыта карточка клуба
        if (_itemsFilter.Count > 0)
            return;

        // Binding to the page itself lets the XAML read Items and the other page properties.
        BindingContext = this;

        Button? activeButton = null;
        _itemsFilter.Add(new FilterPage.FilterItem
        {
            Name = "Все",
            Value = "Все",
            IsSelect = true
        });
        _itemsFilter.Add(new FilterPage.FilterItem
        {
            Name = "LORROMEX CLUB",
            Value = "CLUB",
            IsSelect = true
        });
        _itemsFilter.Add(new FilterPage.FilterItem
        {
            Name = "LORROMEX STUDIO",
            Value = "STUDIO",
            IsSelect = true
        });

        Color? colorV = null;
        if (Application.Current!.Resources.TryGetValue("DarkGray", out var dkgr))
        {
            colorV = (Color)dkgr;
        }

        ScrollView scroll = new()
        {
            VerticalOptions = LayoutOptions.Start,
            Orientation = ScrollOrientation.Horizontal
        };
        HorizontalStackLayout hl = new()
        {
            HorizontalOptions = LayoutOptions.Start,
            HeightRequest = 48,
            Spacing = 10,
            Margin = new Thickness(0, 10, 0, 0)
        };
        foreach (FilterPage.FilterItem filterItem in _itemsFilter)
        {
            Button b = new()
            {
                Text = filterItem.Name,
                CornerRadius = 16,
                HeightRequest = 44,
                TextColor = Colors.White,
                FontSize = 13,
                Background = colorV
            };
            b.Clicked += B_Clicked;
            hl.Children.Add(b);
            // Only the first button, "Все", is kept, so that it can be clicked in code once the
            // row is built.
            if (activeButton == null)
            {
                activeButton = b;
            }
        }
        scroll.Content = hl;
        vlMain.Children.Add(scroll);
        if (activeButton != null)
        {
            // The first button starts dark gray, so this click takes the highlight branch, marks
            // "Все" selected and shows all Items.
            B_Clicked(activeButton, new EventArgs());
        }

        wvMap.Source = Constants.MelraliaUrl + "api/mobile/map";

        lvClubs.ItemsSource = Items;
    }

    private void B_Clicked(object? sender, EventArgs e)
    {
        Color? selectedColor = null;
        Color? colorV = null;

        if (Application.Current!.Resources.TryGetValue("VioletGr2", out var gr))
        {
            selectedColor = (Color)gr;
        }
        if (Application.Current!.Resources.TryGetValue("DarkGray", out var dkgr))
        {
            colorV = (Color)dkgr;
        }

        Button? b = sender as Button;
        FilterPage.FilterItem? fltr = null;
        foreach (FilterPage.FilterItem filterItem in _itemsFilter)
        {
            // The filter is found by the clicked button's text, so each FilterItem Name must be
            // unique and equal to its button's text.
            fltr = _itemsFilter.Where(i => i.Name == b!.Text).FirstOrDefault();
            if (fltr != null)
            {
                break;
            }
        }

        // A button already in the violet highlight is switched off, and any other button is
        // highlighted.
        if (b!.Background is SolidColorBrush brush && brush.Color == selectedColor)
        {
            b.Background = colorV;
            if (fltr != null)
            {
                fltr.IsSelect = false;
            }
        }
        else
        {
            b.Background = selectedColor;
            if (fltr != null)
            {
                fltr.IsSelect = true;
            }
        }
        if (_btSelect != null)
        {
            _btSelect.Background = colorV;
        }

        _btSelect = b;

        if (fltr.Value == "Все")
        {
            lvClubs.ItemsSource = Items;
        }
        else
        {
            // For example, "LORROMEX STUDIO" keeps only clubs whose TypeName is "STUDIO"; this is
            // a new collection, so later changes to Items show only after another click.
            lvClubs.ItemsSource = Items
                .Where(i => i.TypeName == fltr.Value)
                .ToObservableCollection();
        }
    }

    private void ImageButton_Clicked(object sender, EventArgs e)
    {
        // The pop is not awaited, so CloseEvent fires while the page may still be closing.
        Navigation.PopModalAsync();
        CloseEvent?.Invoke(this, new EventArgs());
    }

    public class SelectEventArgs(Club item)
    {
        public Club Item { get; } = item;
    }
    private async void Button_Clicked(object sender, EventArgs e)
    {
        try
        {
            Club? item = (sender as Button)!.CommandParameter as Club;
            // With no SelectEvent subscriber the page acts as a browser and only opens the club's
            // card.
            if (SelectEvent == null)
            {
                await Navigation.PushModalAsync(new CardClubPage()
                {
                    ItemClub = item!
                });
                return;
            }

            SelectEvent?.Invoke(this, new SelectEventArgs(item!));
            if (IsSelected)
            {
                await Navigation.PopModalAsync();
            }

            string strDocName = "Договором оферты";
            // The offer document, type 2, is the default; a club whose IdTypeDoc is 1 switches to
            // its rules.
            int idTypeDoc = 2;

            List<Club> clubs = await Clubs.GetList();
            string currentClubType = "";
            if (clubs?.FirstOrDefault(x => x.Tid == item!.Tid) is Club club)
            {
                // For a club with TypeName "STUDIO" this gives "_studio", so the offer page name
                // becomes "oferta_studio".
                currentClubType = "_" + club.TypeName.ToLower();
                if (club.IdTypeDoc == 1)
                {
                    idTypeDoc = club.IdTypeDoc;
                    strDocName = "Правилами клуба";
                }
            }

            if (await DisplayAlert("Информация!", "Для продолжения вам небходимо ознакомиться с " + strDocName + ". Если вы согласны, то нажмите ДА", "Да", "Нет"))
            {
                // The reading is recorded before the page loads; a failure there only shows a
                // toast, so the page still opens.
                await DocUserAsync(idTypeDoc.ToString());
                if (idTypeDoc == 1)
                    App.Me.LoadWebPage(Constants.MelraliaUrl + "api/mobile/getContentFile?name=rules" + currentClubType, true);
                else
                    App.Me.LoadWebPage(Constants.MelraliaUrl + "api/mobile/getContentFile?name=oferta" + currentClubType, true);
            }
            // Raised whether the user agreed or declined.
            CloseEvent?.Invoke(this, new EventArgs());
        }
        catch (Exception ex)
        {
            BaseMethods.ShowToast("Ошибка при выборе клуба: ", ex.Message);
        }
    }
    private async Task DocUserAsync(string idTypeDoc)
    {

        try
        {
            // The string id is parsed back to the same number that Button_Clicked chose.
            SessionGuidIdModel model = new()
            {
                Id = int.Parse(idTypeDoc),
                SessionGuid = Constants.SessionGuid
            };
            await _api.UserDocRead(model);
        }
        catch (Exception e)
        {
            BaseMethods.ShowToast("Ошибка при сохранении прочтения документа: ", e.Message);
        }
    }
}
