using CommunityToolkit.Maui.Views;
using Mopups.Services;
using pelrotro.Views.Users;

namespace pelrotro;

public partial class AppShell : Shell
{
    /// <summary>
    /// Shared by every shell instance and created once in the static constructor.
    /// </summary>
    public static LorromexDatabase Database { get; set; }

    static AppShell()
    {
        Database = new LorromexDatabase();
    }

    public AppShell()
    {
        InitializeComponent();
    }

    public async void SelectTab(int i)
    {
        CurrentItem = myTab;
    }

    // Последний снимок камеры
    public string filePath = Path.Combine(Path.GetTempPath(), "face.jpg");

    ContentPage? _cameraPage;
    /// <summary>
    /// Completed by CloseCamera, so a caller awaiting TakePhoto resumes whether or not a photo was
    /// taken.
    /// </summary>
    TaskCompletionSource? _shot;

    // Фронтальная камера поверх текущей страницы; снимок делает кнопка затвора
    public void CameraFace()
    {
        var camera = new CameraView { IsFrontCamera = true };
        camera.MediaCaptured += Camera_MediaCaptured;
        var shutter = new Button
        {
            Text = "Сделать снимок",
            Style = (Style)Application.Current!.Resources["ButtonNextStyle"],
            VerticalOptions = LayoutOptions.End,
            Margin = new Thickness(16, 0, 16, 30)
        };
        // CaptureImage raises MediaCaptured, and the photo is saved in that handler.
        shutter.Clicked += async (s, e) => await camera.CaptureImage();
        _cameraPage = new ContentPage { BackgroundColor = Colors.Black, Content = new Grid { camera, shutter } };
        Navigation.PushModalAsync(_cameraPage, false);
    }

    // Завершается, когда камера закрыта (снимком или без него)
    public Task TakePhoto()
    {
        // Each call replaces the previous source, so only the latest task is completed by
        // CloseCamera.
        _shot = new TaskCompletionSource();
        return _shot.Task;
    }

    private void Camera_MediaCaptured(object? sender, Stream media)
    {
        // The file is closed before its path is passed on, so FacePage reads complete data.
        using (var file = File.Create(filePath))
            media.CopyTo(file);
        CloseCamera();
        // Goes to the most recent FacePage on the modal stack; if there is none, the photo stays
        // only on disk.
        Navigation.ModalStack.OfType<FacePage>().LastOrDefault()?.SetPhoto(filePath);
    }

    public void CloseCamera()
    {
        // Pops only when the camera page is on top, so another modal page is not closed in its
        // place.
        if (_cameraPage != null && Navigation.ModalStack.LastOrDefault() == _cameraPage)
            Navigation.PopModalAsync(false);
        _cameraPage = null;
        // TrySetResult allows repeated closes without throwing.
        _shot?.TrySetResult();
    }

    // Убирает верхнее всплывающее окно
    public void ClosePopup()
    {
        MopupService.Instance.PopAsync();
    }

    // Закрывает Face ID и показывает Мой LORROMEX
    public async void GoToUserPage()
    {
        // Awaited, so the tab switch happens after the modal page is gone.
        await Navigation.PopModalAsync();
        SelectTab(3);
    }
}
