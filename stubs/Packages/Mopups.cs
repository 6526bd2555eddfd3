// Stand-in for Mopups (not served by NuGet): a popup is shown above the current page as a modal page of
// the app's window, and removed again.
namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Mopups.Services
{
    using Mopups.Pages;

    public class MopupService
    {
        public static MopupService Instance { get; } = new();

        readonly List<PopupPage> _popupStack = new();

        static INavigation Navigation => Application.Current!.Windows[0].Navigation;

        public async Task PushAsync(PopupPage page)
        {
            _popupStack.Add(page);
            await Navigation.PushModalAsync(page, false);
        }

        public async Task RemovePageAsync(PopupPage page)
        {
            if (_popupStack.Remove(page) && Navigation.ModalStack.LastOrDefault() == page)
                await Navigation.PopModalAsync(false);
        }

        public Task PopAsync() => _popupStack.Count == 0 ? Task.CompletedTask : RemovePageAsync(_popupStack[^1]);
    }
}
