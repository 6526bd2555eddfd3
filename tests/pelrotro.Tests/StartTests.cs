/*
 * Checks that the shell starts with five tabs in this order, that the main tab shows no
 * subscription once the user loads, and that SelectMyLorromex switches from the catalogue to My
 * LORROMEX.
 */
using pelrotro.Database.Models;

namespace pelrotro.Tests;

public class StartTests : AppTest
{
    [Fact]
    public void StartsWithFiveTabsAndSelectMyLorromexShowsTheUserTab()
    {
        Assert.Equal(["Главная", "Расписание", "Мой LORROMEX", "Каталог", "Настройки"],
            Shell.Items[0].Items.Select(t => t.Title));
        var main = ShowTab("Главная");
        WaitFor(() => App.user is not null);
        Assert.Contains("Нет действующего абонемента", All<Label>(main).Select(l => l.Text));

        ShowTab("Каталог");
        App.Me.SelectMyLorromex();
        Assert.Equal("Мой LORROMEX", Shell.CurrentItem.CurrentItem.Title);
    }
}
