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
        // Снимок читается сразу: файл свободен для нового снимка, пока сервер не ответил
        var photo = new MemoryStream();
        using (stream)
            stream.CopyTo(photo);
        var form = new MultipartFormDataContent
        {
            { new StringContent(Constants.SessionGuid), "sessionGuid" },
            { new ByteArrayContent(photo.ToArray()), "photo", fileName }
        };
        var response = await App.Me.Services.GetRequiredService<ApiService>().Post("uploadFace", form);
        return (await response.Content.ReadFromJsonAsync<FaceResponse>())!;
    }
}
