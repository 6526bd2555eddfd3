// Stand-in for Microsoft.AppCenter.Crashes (not served by NuGet): a tracked error is logged to standard error.
namespace Microsoft.AppCenter.Crashes;

public static class Crashes
{
    public static void TrackError(Exception exception) =>
        Console.Error.WriteLine($"[crash] {exception.GetType().Name}: {exception.Message}");
}
