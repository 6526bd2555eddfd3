// Stand-in for CommunityToolkit.Maui's CameraView (not served by NuGet). The camera is a device: this one's
// picture is the image file that the setting PELROTRO_CAMERA_IMAGE (an environment variable) names.
namespace CommunityToolkit.Maui.Views;

public class CameraView : View
{
    public bool IsFrontCamera { get; set; }

    public event EventHandler<Stream>? MediaCaptured;

    public Task CaptureImage()
    {
        string path = Environment.GetEnvironmentVariable("PELROTRO_CAMERA_IMAGE")
            ?? throw new InvalidOperationException("PELROTRO_CAMERA_IMAGE names no picture for the camera");
        using var stream = File.OpenRead(path);
        MediaCaptured?.Invoke(this, stream);
        return Task.CompletedTask;
    }
}
