/*
 * Drives the booking flow through the app's own pages against the in-memory ClubServer seeded from
 * data.json, started fresh for each test. OpenTrainer waits for the home tab to load the user,
 * overrides the membership flag, then opens the first trainer on the schedule; OpenSlots continues
 * into the slot calendar and waits until a day is highlighted. Checks read the colors and texts of
 * the pages and the server's Bookings.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Graphics;
using pelrotro.Helpers.Api;
using pelrotro.Models;
using pelrotro.Views.Employs;
using pelrotro.Views.Main;
using pelrotro.Views.Window;
using pelrotro.Views.Write;

namespace pelrotro.Tests;

public class BookingTests : AppTest
{
    static readonly Color Selected = (Color)Application.Current!.Resources["VioletGr2"];

    DescriptionPage OpenTrainer(bool membership)
    {
        ShowTab("Главная");
        // Wait first: MainPage1_Appearing sets IsAllowPay from the server after its await, which
        // would overwrite an earlier override.
        WaitFor(() => App.user is not null);
        // only test code gives the user a membership
        MainPage1.FirstPage.IsAllowPay = membership;
        var list = All<ListView>(ShowTab("Расписание")).Single();
        WaitFor(() => list.ItemsSource is not null);
        Tap(All<Button>(Rows(list)[0]).Single());
        var page = Top<DescriptionPage>();
        WaitFor(() => page.BindingContext is not null);
        return page;
    }

    /// <summary>
    /// The calendar is 42 buttons b1..b42, six weeks of seven days.
    /// </summary>
    static List<Button> Days(SelectSlotPage page) =>
        Enumerable.Range(1, 42).Select(d => (Button)page.FindByName($"b{d}")).ToList();

    // the calendar is filled and MarkDays() has selected SelectDate
    static SelectSlotPage Filled(SelectSlotPage page)
    {
        WaitFor(() => Days(page).Any(b => b.BackgroundColor == Selected));
        return page;
    }

    SelectSlotPage OpenSlots()
    {
        Tap(Named<Button>(OpenTrainer(true), "Записаться"));
        return Filled(Top<SelectSlotPage>());
    }

    static ListView Slots(SelectSlotPage page) => (ListView)page.FindByName("lvSlots");

    [Fact]
    public void ATrainerFromTheScheduleShowsAndSignUpWithoutMembershipOffersClubsToBuyFrom()
    {
        var page = OpenTrainer(false);
        Assert.Equal(["Анна Соколова", "Персональный тренер", "Образование", "Университет физической культуры", "Опыт работы", "8 лет"],
            All<Label>(page).Select(l => l.Text));
        Assert.Equal("https://club-site.example/trainers/1.jpg", ((UriImageSource)All<Image>(page).Single().Source).Uri.ToString());
        Assert.Equal(10, page.PayService.Id);

        var signUp = Named<Button>(page, "Записаться");
        // Hidden without membership, yet Tap still raises Clicked, which runs the no-membership
        // branch.
        Assert.False(signUp.IsVisible);
        Tap(signUp);
        var clubs = Top<SelectClubPage>();
        Assert.Contains("[toast] У Вас нет действующего абонемента. Выберите клуб для приобретения.", Output.ToString());
        Assert.Equal(Data.Clubs.Count, clubs.Items.Count);

        // The club picker's back button returns to the same trainer page.
        Tap(All<ImageButton>(clubs).Single());
        Assert.Same(page, Top<DescriptionPage>());
        Tap(All<ImageButton>(page).Single());
        WaitFor(() => Modals.Count == 0);
    }

    [Fact]
    public void WithMembershipTheCalendarMarksSlotDaysAndABookingEndsOnMyLorromex()
    {
        var page = OpenSlots();
        var slotDays = Data.Slots.Where(s => s.EmployId == 1).Select(s => s.DocDate.Day.ToString()).Distinct();
        var days = Days(page).Where(b => b.Text != "").ToList();
        // Only day buttons carry text, one per day of the month, 30 in November.
        Assert.Equal(DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month), days.Count);
        Assert.Equal(slotDays, days.Where(b => b.TextColor == Colors.White).Select(b => b.Text));
        Assert.All(days.Where(b => !slotDays.Contains(b.Text)), b => Assert.Equal(Colors.Gray, b.TextColor));

        Tap(days.Single(b => b.Text == "3"));
        // Day 3 is index 2 because the filtered list starts at day 1.
        Assert.Equal(Selected, days[2].BackgroundColor);
        Assert.Equal([1, 2], ((IEnumerable<Slot>)Slots(page).ItemsSource).Select(s => s.Id));
        var slot = All<Button>(Rows(Slots(page))[1]).Single();
        Assert.Equal("18:00", slot.Text);
        Tap(slot);

        var done = Top<WriteCommitPage>();
        // Bookings maps slot id to the session that booked it: the second row of day 3 is slot 2.
        Assert.Equal(Constants.SessionGuid, Data.Bookings[2]);
        Tap(Named<Button>(done, "Перейти в Мой LORROMEX"));
        WaitFor(() => Modals.Count == 0);
        Assert.Equal("Мой LORROMEX", Shell.CurrentItem.CurrentItem.Title);
    }

    [Fact]
    public async Task ASlotBookedMeanwhileIsRefusedWithTheServersReasonAndNothingIsBooked()
    {
        var page = OpenSlots();
        Tap(Days(page).Single(b => b.Text == "12"));
        var slot = All<Button>(Rows(Slots(page)).Single()).Single();
        // Another session books slot 3 first, so the server refuses the later tap with 409 and its
        // reason text, which Check makes the exception message that ends up in the toast.
        await App.Me.Services.GetRequiredService<ApiService>().BookSlot(new SessionGuidIdModel { Id = 3, SessionGuid = "another" });

        Tap(slot);
        WaitFor(() => Output.ToString().Contains("[toast] Не удалось записаться: Это время уже занято"));
        Assert.Same(page, Modals.Last());
        // The first booking stands, since the refused request added nothing.
        Assert.Equal("another", Data.Bookings[3]);
    }

    [Fact]
    public async Task AMonthStartingOnSundayFillsTheFirstWeekFromItsLastDay()
    {
        var trainer = OpenTrainer(true);
        await Shell.Navigation.PushModalAsync(new SelectSlotPage
        {
            Item = trainer.Item,
            PayService = trainer.PayService,
            SelectDate = new DateTime(2026, 11, 1)
        });
        var days = Days(Filled(Top<SelectSlotPage>()));

        // With weeks starting on Monday, Sunday the 1st sits at index 6; 30 days fill indexes 6 to
        // 35, leaving 0 to 5 and 36 to 41 empty.
        Assert.All(days.Take(6).Concat(days.Skip(36)), b => Assert.Equal("", b.Text));
        Assert.Equal(new DateTime(2026, 11, 1), days[6].CommandParameter);
        Assert.Equal(Selected, days[6].BackgroundColor);
        Assert.Equal("30", days[35].Text);
        Assert.Equal("2", days[7].Text);
    }
}
