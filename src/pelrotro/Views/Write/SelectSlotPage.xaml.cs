/*
 * Shows one month as a six-week calendar of a trainer's free slots and lists the chosen day's
 * slots. Each time the page appears it reloads the slots, then FillDays lays out the month of
 * SelectDate and MarkDays colours those buttons and reselects SelectDate. Choosing a slot books it
 * and opens a confirmation page, whose success closes every modal page of the window.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using pelrotro.Helpers;
using pelrotro.Helpers.Api;
using pelrotro.Models;

namespace pelrotro.Views.Write;

public partial class SelectSlotPage : ContentPage
{
    readonly ApiService _api;
    /// <summary>
    /// The highlighted day button, kept so the next selection can clear its background.
    /// </summary>
    Button? _btSelect;

    public SelectSlotPage()
    {
        InitializeComponent();
        _api = App.Me.Services.GetService<ApiService>();
        Appearing += SelectSlotPage_Appearing;
    }

    // Тренер и его услуга
    public Employ Item { get; set; }
    public Service PayService { get; set; }

    // Свободное время тренера
    public List<Slot> Items { get; set; } = new();

    // Выбранный день; календарь показывает его месяц
    public DateTime SelectDate { get; set; } = DateTime.Today;

    private async void SelectSlotPage_Appearing(object sender, EventArgs e)
    {
        try
        {
            // Item and PayService must be set before the page appears; on failure Items keeps its
            // previous list and the calendar is still drawn.
            Items = await _api.GetSlots(Item.Id, PayService.Id);
        }
        catch (Exception ex)
        {
            BaseMethods.ShowToast("Ошибка при загрузке расписания: ", ex.Message);
        }
        FillDays();
        MarkDays();
    }

    // Дни месяца по неделям с понедельника; клетки вне месяца пусты
    void FillDays()
    {
        var first = new DateTime(SelectDate.Year, SelectDate.Month, 1);
        // Turns DayOfWeek, where Sunday is 0, into a Monday-based offset: a month starting on
        // Wednesday gives shift 2, so b1 and b2 fall in the previous month and b3 is day 1.
        int shift = ((int)first.DayOfWeek + 6) % 7;
        lblMonth.Text = first.ToString("MMMM yyyy", CultureInfo.GetCultureInfo("ru-RU"));
        // 42 buttons are six weeks, enough for any month; cells outside the month get empty text
        // and no date, which MarkDays and Day_Clicked use to skip them.
        for (int d = 1; d <= 42; d++)
        {
            var b = (Button)FindByName($"b{d}");
            var date = first.AddDays(d - 1 - shift);
            bool inMonth = date.Month == first.Month;
            b.Text = inMonth ? date.Day.ToString() : "";
            b.CommandParameter = inMonth ? date : null;
        }
    }

    // Отмечает день и показывает его свободное время
    public void SelDate(DateTime date, Button b)
    {
        // Dispatched to the UI thread because MarkDays calls this from a background task.
        Dispatcher.Dispatch(() =>
        {
            if (_btSelect != null)
                _btSelect.BackgroundColor = Colors.Transparent;
            _btSelect = b;
            b.BackgroundColor = (Color)Application.Current!.Resources["VioletGr2"];
            SelectDate = date;
            // DocDate is read as non-null; only slots on the chosen day are listed.
            lvSlots.ItemsSource = Items.Where(i => i.DocDate.Value.Date == date.Date).ToList();
        });
    }

    private void Day_Clicked(object sender, EventArgs e)
    {
        var b = (Button)sender;
        if (b.CommandParameter is DateTime date)
            SelDate(date, b);
    }

    private async void Slot_Clicked(object sender, EventArgs e)
    {
        var slot = (Slot)((Button)sender).CommandParameter;
        try
        {
            await _api.BookSlot(new SessionGuidIdModel { Id = slot.Id, SessionGuid = Constants.SessionGuid });
        }
        catch (Exception ex)
        {
            BaseMethods.ShowToast("Не удалось записаться: ", ex.Message);
            // A failed booking stops here, so the confirmation page opens only after the server
            // accepted the slot.
            return;
        }
        var page = new WriteCommitPage();
        page.SuccessEvent += WriteCommitPage_SuccessEvent;
        await Navigation.PushModalAsync(page);
    }

    // Запись завершена: страницы записи закрываются
    private async void WriteCommitPage_SuccessEvent(object sender, EventArgs e)
    {
        var navigation = Window.Navigation;
        // Pops modal pages one at a time until the window's modal stack is empty.
        while (navigation.ModalStack.Count > 0)
            await navigation.PopModalAsync();
    }

    private async void ImageButton_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopModalAsync();
    }

    void MarkDays()
    {
        for (int d = 1; d <= 42; d++ )
        {
            string namebtn = $"b{d}";
            var b = FindByName(namebtn) as Button;
            // Empty text marks a cell outside the month, whose CommandParameter is null and must
            // not be cast.
            if (!string.IsNullOrEmpty(b.Text))
            {
                var date = (DateTime)b.CommandParameter;

                //отмечаем доступные слоты на выбранное время
                if (Items.Any(i => i.DocDate.Value.Year == date.Year &&
                i.DocDate.Value.Month == date.Month && i.DocDate.Value.Day == date.Day))
                {
                    b.TextColor = Colors.White;
                }
                //все остальные дни отбиваем серым
                else
                {
                    b.TextColor = Colors.Gray;
                }

                if (date.Year == SelectDate.Year && date.Month == SelectDate.Month && date.Day == SelectDate.Day)
                {
                    // Reselects the remembered day so its slots are listed again after a reload.
                    Task.Run(() => { SelDate(date, b); });
                }
            }
        }
    }
}
