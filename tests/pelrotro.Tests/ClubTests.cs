/*
 * Tests for the club catalogue, the club card, choosing a club from the main tab and the documents
 * list, driven through the app's pages and checked against the test server's Data. OpenCatalogue
 * is the shared entry point: it taps the map button on the catalogue tab and waits until the list
 * has an item source. Shown reads the list's bound clubs rather than rendered rows, so the filter
 * checks see exactly what the page offers. One test skips the UI and calls ApiService directly to
 * check how the server records and refuses document reads.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using pelrotro.Controls;
using pelrotro.Helpers.Api;
using pelrotro.Models;
using pelrotro.Views.Cards;
using pelrotro.Views.Docs;
using pelrotro.Views.Window;

namespace pelrotro.Tests;

public class ClubTests : AppTest
{
    SelectClubPage OpenCatalogue()
    {
        Tap(Named<Button>(ShowTab("Каталог"), "Клубы на карте"));
        var page = Top<SelectClubPage>();
        // Rows and Shown both read ItemsSource, so the test waits until it is set instead of
        // reading it while still null.
        WaitFor(() => All<ListView>(page).Single().ItemsSource is not null);
        return page;
    }

    /// <summary>
    /// ToList snapshots the bound clubs, so a later filter tap cannot change a list an assertion
    /// already holds.
    /// </summary>
    static List<Club> Shown(SelectClubPage page) =>
        ((IEnumerable<Club>)All<ListView>(page).Single().ItemsSource).ToList();

    [Fact]
    public void CatalogueShowsTheMapAndClubsAndATapOpensTheClubCard()
    {
        var page = OpenCatalogue();
        Assert.Equal(Constants.MelraliaUrl + "api/mobile/map", ((UrlWebViewSource)All<WebView>(page).Single().Source).Url);
        var rows = Rows(All<ListView>(page).Single());
        // Each club in Data.Clubs gets one row.
        Assert.Equal(Data.Clubs.Count, rows.Count);

        // Tapping the second row's button on the catalogue opens that club's card. Its labels are
        // name, type, address, hours and phone, in that order.
        Tap(All<Button>(rows[1]).Single());
        var card = Top<CardClubPage>();
        Assert.Equal(["LORROMEX STUDIO Парковая", "STUDIO", "Парковая ул., 5", "Пн–Пт 08:00–22:00", "+7 000 000-00-02"],
            All<Label>(card).Select(l => l.Text));
        // The card's only image button leads back to the same catalogue page instance.
        Tap(All<ImageButton>(card).Single());
        Assert.Same(page, Top<SelectClubPage>());
        Assert.Equal(3, All<HorizontalStackLayout>(page).Single().Count);
        // Closing the catalogue must leave no modal open.
        Tap(All<ImageButton>(page).Single());
        WaitFor(() => Modals.Count == 0);
    }

    [Fact]
    public void FilterShowsAllClubsOrOnlyThoseOfItsType()
    {
        var page = OpenCatalogue();
        Tap(Named<Button>(page, "LORROMEX CLUB"));
        // With the clubs in Data, CLUB shows Tid 1 and 3, STUDIO shows Tid 2, and "Все" brings
        // back all three.
        Assert.Equal([1, 3], Shown(page).Select(c => c.Tid));
        Tap(Named<Button>(page, "LORROMEX STUDIO"));
        Assert.Equal([2], Shown(page).Select(c => c.Tid));
        Tap(Named<Button>(page, "Все"));
        Assert.Equal(3, Shown(page).Count);
    }

    [Fact]
    public async Task ACatalogueWithTheServerDownIsEmptyAndSaysWhy()
    {
        // The server is stopped before the catalogue loads. The list still gets a source, but it
        // is empty, and the failure is written to Output as toast text.
        await Server.StopAsync();
        Assert.Empty(Shown(OpenCatalogue()));
        Assert.Contains("[toast] Ошибка при загрузке клубов: ", Output.ToString());
    }

    [Fact]
    public void ChoosingAClubOnMainMakesItTheUsersAndClosesTheList()
    {
        var main = ShowTab("Главная");
        Tap(Named<Button>(main, "Выбрать клуб"));
        var page = Top<SelectClubPage>();
        // Opened from the main tab, the page reports IsSelected. Here a row tap chooses the club
        // and closes the list instead of opening its card.
        Assert.True(page.IsSelected);

        Tap(All<Button>(Rows(All<ListView>(page).Single())[1]).Single());
        WaitFor(() => Modals.Count == 0);
        // The second row is club 2, and its name then appears on the main tab.
        Assert.Equal(2, Constants.ClubId);
        Assert.Contains("LORROMEX STUDIO Парковая", All<Label>(main).Select(l => l.Text));
    }

    [Fact]
    public async Task ReadingADocumentIsRecordedForTheSessionAndARefusalGivesTheReason()
    {
        var api = App.Me.Services.GetRequiredService<ApiService>();
        await api.UserDocRead(new SessionGuidIdModel { Id = 1, SessionGuid = Constants.SessionGuid });
        Assert.Contains(Data.DocReads, r => r.Id == 1 && r.SessionGuid == Constants.SessionGuid);

        // Document 7 is refused. The exception carries BadRequest and the server's reason text.
        var refused = await Assert.ThrowsAsync<HttpRequestException>(() =>
            api.UserDocRead(new SessionGuidIdModel { Id = 7, SessionGuid = Constants.SessionGuid }));
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
        Assert.Contains("Неизвестный документ", refused.Message);
    }

    [Fact]
    public async Task DocumentsOpenTheUsersClubTypeOnWebPage()
    {
        // Setting club 1 before opening the list makes the page settle on club type "_club". The
        // row buttons are taken before that, so the wait is needed before any tap.
        Constants.ClubId = 1;
        Tap(Named<Button>(ShowTab("Настройки"), "Документы"));
        var docs = Top<DocListPage>();
        var rows = All<Button>(docs).ToList();
        WaitFor(() => Field<string>(docs, "_currentClubType") == "_club");

        // Each call opens one document, reads its URL and goes back. It checks that the same
        // DocListPage is on top again, so the buttons in rows stay usable for the next row.
        string Open(int row)
        {
            Tap(rows[row]);
            var web = Top<WebPage>();
            var url = ((UrlWebViewSource)All<WebView>(web).Single().Source).Url;
            Tap(All<ImageButton>(web).Single());
            Assert.Same(docs, Top<DocListPage>());
            return url;
        }
        // Rows 0 and 1 take the club-type suffix (oferta_club, rules_club), while rows 2 and 3 use
        // fixed names.
        foreach (var (row, name) in new[] { (0, "oferta_club"), (1, "rules_club"), (2, "safety-regulations"), (3, "soglasie") })
        {
            var url = Open(row);
            Assert.Equal($"{Constants.MelraliaUrl}api/mobile/getContentFile?name={name}", url);
            // Fetching each URL checks that the server really serves an HTML document there.
            Assert.Contains("<h1>", await new HttpClient().GetStringAsync(url));
        }

        var privacy = All<HyperlinkLabel>(docs).Single();
        Assert.Equal("https://club-site.example/privacy", privacy.Url);
        // off a phone Launcher is not implemented: the tap reaches it
        Assert.ThrowsAny<NotImplementedException>(() =>
            ((TapGestureRecognizer)privacy.GestureRecognizers.Single()).Command.Execute(null));
    }
}
