/*
 * Builds the app with App and a single ApiService that pages get through App.Me.Services.
 */
using pelrotro.Helpers.Api;

namespace pelrotro;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();
        builder.Services.AddSingleton<ApiService>();
        return builder.Build();
    }
}
