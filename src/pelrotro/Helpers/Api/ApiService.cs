/*
 * Wraps the club server's mobile API: each call builds its address from Constants.MelraliaUrl at
 * call time, sends it through one static HttpClient and runs the response through Check, so a
 * non-success status surfaces as HttpRequestException carrying the body text and the status code.
 * Get deserializes the JSON body; Post returns the checked response for the caller to read.
 */
using System.Net.Http.Json;
using pelrotro.Database.Models;
using pelrotro.Models;

namespace pelrotro.Helpers.Api;

// Запросы к серверу клуба (Constants.MelraliaUrl)
public class ApiService
{
    static readonly HttpClient _http = new();

    /// <summary>
    /// A base ending in "/" plus "clubs" gives base + "api/mobile/clubs"; without the slash the two
    /// parts run together.
    /// </summary>
    static string Url(string path) => $"{Constants.MelraliaUrl}api/mobile/{path}";

    // Отказ сервера становится исключением с его причиной
    static async Task<HttpResponseMessage> Check(HttpResponseMessage response)
    {
        if (!response.IsSuccessStatusCode)
            throw new HttpRequestException(await response.Content.ReadAsStringAsync(), null, response.StatusCode);
        return response;
    }

    public async Task<T> Get<T>(string path)
    {
        var response = await Check(await _http.GetAsync(Url(path)));
        return (await response.Content.ReadFromJsonAsync<T>())!;
    }

    public async Task<HttpResponseMessage> Post(string path, HttpContent content) =>
        await Check(await _http.PostAsync(Url(path), content));

    public Task<User> GetUser() => Get<User>($"user?sessionGuid={Uri.EscapeDataString(Constants.SessionGuid)}");

    public Task<List<Club>> GetClubs() => Get<List<Club>>("clubs");

    public Task<List<Employ>> GetEmploys() => Get<List<Employ>>("employs");

    public Task<List<Slot>> GetSlots(int employId, int serviceId) => Get<List<Slot>>($"slots?employId={employId}&serviceId={serviceId}");

    public Task UserDocRead(SessionGuidIdModel model) => Post("userDocRead", JsonContent.Create(model));

    public Task BookSlot(SessionGuidIdModel model) => Post("bookSlot", JsonContent.Create(model));
}
