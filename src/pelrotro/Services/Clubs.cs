/*
 * Club list from the shared ApiService for pages opening the club picker.
 */
using Microsoft.Extensions.DependencyInjection;
using pelrotro.Helpers;
using pelrotro.Helpers.Api;
using pelrotro.Models;

namespace pelrotro.Services;

public static class Clubs
{
    // Клубы сети с сервера; без связи — пустой список и сообщение
    public static async Task<List<Club>> GetList()
    {
        try
        {
            return await App.Me.Services.GetRequiredService<ApiService>().GetClubs();
        }
        catch (Exception ex)
        {
            // Catches every failure, server refusals from ApiService.Check included, so callers
            // always get a list.
            BaseMethods.ShowToast("Ошибка при загрузке клубов: ", ex.Message);
            return new List<Club>();
        }
    }
}
