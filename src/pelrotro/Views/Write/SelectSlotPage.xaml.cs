using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using pelrotro.Models;

namespace pelrotro.Views.Write;

public partial class SelectSlotPage : ContentPage
{
    void adm()
    {
        for (int d = 1; d <= 42; d++ )
        {
            string namebtn = $"b{d}";
            var b = FindByName(namebtn) as Button;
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
                    Task.Run(() => { SelDate(date, b); });
                }
            }
        }
    }
}
