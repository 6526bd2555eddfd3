// Stand-in for CommunityToolkit.Maui's Toast and ToastDuration (not served by NuGet): with no screen,
// a shown toast writes its text out.
namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration { Short, Long }
}

namespace CommunityToolkit.Maui.Alerts
{
    using CommunityToolkit.Maui.Core;

    public class Toast
    {
        readonly string _text;

        Toast(string text) => _text = text;

        public static Toast Make(string text, ToastDuration duration = ToastDuration.Short, double textSize = 14) => new(text);

        public Task Show(CancellationToken token = default)
        {
            Console.WriteLine($"[toast] {_text}");
            return Task.CompletedTask;
        }
    }
}
