using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using pelrotro.Helpers.Api;

namespace pelrotro.Auth.Services;

// Загрузка селфи для Face ID
public static class FaceService
{
    public class FaceResponse
    {
        // Данные Face ID, сохранённые сервером
        public string Content { get; set; }
    }

    public static async Task<FaceResponse> UpdateOrCreateFace(Stream stream, string path, string fileName)
    {
        using (stream)
        {
            var form = new MultipartFormDataContent
            {
                { new StringContent(Constants.SessionGuid), "sessionGuid" },
                { new StreamContent(stream), "photo", fileName }
            };
            var response = await App.Me.Services.GetRequiredService<ApiService>().Post("uploadFace", form);
            return (await response.Content.ReadFromJsonAsync<FaceResponse>())!;
        }
    }
}
