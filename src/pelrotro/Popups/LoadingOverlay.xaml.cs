/*
 * Popup over the page whose cancel button, set anchorTopPx down and 16 from the left, calls
 * onCancel; Dispose drops the callback so later taps do nothing.
 */
using Mopups.Pages;

namespace pelrotro.Popups;

// Окно загрузки поверх страницы; отмена вызывает onCancel
public partial class LoadingOverlay : PopupPage, IDisposable
{
    Action? _onCancel;

    public LoadingOverlay(string message, Action onCancel, double anchorTopPx)
    {
        InitializeComponent();
        lblMessage.Text = message;
        btnCancel.Margin = new Thickness(16, anchorTopPx, 0, 0);
        _onCancel = onCancel;
    }

    private void btnCancel_Clicked(object sender, EventArgs e)
    {
        _onCancel?.Invoke();
    }

    public void Dispose()
    {
        _onCancel = null;
    }
}
