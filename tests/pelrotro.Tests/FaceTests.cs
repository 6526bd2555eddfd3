/*
 * Tests for the Face ID flow opened from My LORROMEX: start screen, requirements with a camera
 * page above, shot, preview, consent, upload and done, plus an existing photo, a refused upload
 * and a send cancelled mid-request. OpenFace writes a small photo file to a temp path, points
 * PELROTRO_CAMERA_IMAGE at it, and waits for App.user before opening FacePage. Camera waits until
 * some modal sits above the face page, and Shoot walks start and shutter until the face page is
 * back on top. Checks read only visible labels, because the one page shows different states, and
 * compare against Data.Users and Data.Photos.
 */
using System.Net;
using System.Net.Sockets;
using pelrotro.Popups;
using pelrotro.Views.Support;
using pelrotro.Views.Users;

namespace pelrotro.Tests;

public class FaceTests : AppTest
{
    /// <summary>
    /// A Guid keeps each test's file name apart. The cancelled-send test rewrites this file to
    /// change what the next shot returns.
    /// </summary>
    readonly string _selfie = Path.Combine(Path.GetTempPath(), $"selfie-{Guid.NewGuid()}.jpg");

    FacePage OpenFace()
    {
        File.WriteAllBytes(_selfie, [0xFF, 0xD8, 0xFF, 0xE0, 7, 7, 7, 0xFF, 0xD9]);
        Environment.SetEnvironmentVariable("PELROTRO_CAMERA_IMAGE", _selfie);
        ShowTab("Главная");
        // Later steps read and set App.user, so it must be loaded first.
        WaitFor(() => App.user is not null);
        Tap(Named<Button>(ShowTab("Мой LORROMEX"), "Face ID"));
        return Top<FacePage>();
    }

    Page Camera(FacePage face)
    {
        // This returns whatever modal is newest once it is not the face page. It does not prove
        // the page is a new one, so the first test checks that with NotSame.
        WaitFor(() => Modals.Last() != face);
        return Modals.Last();
    }

    void Shoot(FacePage face)
    {
        Tap(Named<Button>(face, "Приступить"));
        Tap(All<Button>(Camera(face)).Single());
        WaitFor(() => Modals.Last() == face);
    }

    /// <summary>
    /// Hidden labels belonging to the page's other states are filtered out.
    /// </summary>
    static string[] ShownLabels(Page page) => All<Label>(page).Where(Shown).Select(l => l.Text).ToArray();

    [Fact]
    public void ASelfieGoesFromMyLorromexThroughTheCameraToTheServerAndEndsOnDone()
    {
        var face = OpenFace();
        Tap(Named<Button>(face, "Приступить"));
        Assert.Contains("Сделайте селфи с учетом", ShownLabels(face));
        var first = Camera(face);
        // Taking a photo from the requirements screen shows the processing text and opens a
        // second, different camera page.
        Tap(Named<Button>(face, "Сделать фото"));
        Assert.Contains("Обработка фото", ShownLabels(face));
        var camera = Camera(face);
        Assert.NotSame(first, camera);
        Tap(All<Button>(camera).Single());

        WaitFor(() => Modals.Last() == face);
        Assert.Contains("вот такое фото:", ShownLabels(face));
        Assert.DoesNotContain("Обработка фото", ShownLabels(face));
        var shell = (AppShell)Shell;
        // The preview shows the file the shell recorded as filePath.
        Assert.Equal(shell.filePath, ((FileImageSource)Field<Image>(face, "imUserFoto").Source).File);
        var send = Named<Button>(face, "Отправить");
        Assert.True(Shown(send));
        All<CheckBox>(face).Single().IsChecked = true;
        Tap(send);

        WaitFor(() => ShownLabels(face).Contains("Готово!"));
        // Once done, exactly these two labels are visible.
        Assert.Equal(["Готово!", "Мы сохранили ваше фото, теперь вы можете пройти в клуб, используя Face ID"], ShownLabels(face));
        Assert.Equal(Data.Users[Constants.SessionGuid].FaceInfo, App.user.FaceInfo);
        // The server stored the same bytes that OpenFace wrote, which shows the shot came from
        // that file.
        Assert.Equal(File.ReadAllBytes(_selfie), Data.Photos[App.user.Id]);
        Assert.Same(face, Modals.Last());

        // Several buttons share this text, so the visible one is picked.
        Tap(All<Button>(face).Single(b => b.Text == "Перейти в Мой LORROMEX" && Shown(b)));
        WaitFor(() => Modals.Count == 0);
        Assert.Equal("Мой LORROMEX", Shell.CurrentItem.CurrentItem.Title);
    }

    [Fact]
    public async Task AShotTakenWhileACancelledSendStillWaitsForTheServerIsShownAndSent()
    {
        var face = OpenFace();
        // Because FaceInfo is already set, cancelling the send leaves the page on its
        // photo-uploaded screen.
        App.user.FaceInfo = "1.jpg";
        Shoot(face);
        All<CheckBox>(face).Single().IsChecked = true;
        var server = Constants.MelraliaUrl;
        // Port 0 takes a free port. The listener accepts but never answers, so the send hangs and
        // its overlay stays open.
        using var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        Constants.MelraliaUrl = $"http://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}/";
        Tap(Named<Button>(face, "Отправить"));
        var overlay = Top<LoadingOverlay>();
        // Accepting the connection proves the request was sent before it is cancelled.
        using var send = await silent.AcceptTcpClientAsync();
        Tap(All<ImageButton>(overlay).Single());
        Assert.Contains("Ваше фото загружено", ShownLabels(face));

        // These bytes differ from OpenFace's, so the preview file can be told apart as the
        // replacement shot.
        byte[] shot = [0xFF, 0xD8, 1, 2, 3, 0xFF, 0xD9];
        File.WriteAllBytes(_selfie, shot);
        Tap(Named<Button>(face, "Заменить фото"));
        Tap(All<Button>(Camera(face)).Single());
        WaitFor(() => Modals.Last() == face);
        Assert.Contains("вот такое фото:", ShownLabels(face));
        Assert.Equal(shot, File.ReadAllBytes(((FileImageSource)Field<Image>(face, "imUserFoto").Source).File));

        // The real server is restored so the second send succeeds and stores the new shot.
        Constants.MelraliaUrl = server;
        Tap(Named<Button>(face, "Отправить"));
        WaitFor(() => ShownLabels(face).Contains("Готово!"));
        Assert.Equal(shot, Data.Photos[App.user.Id]);

        // the silent server drops the cancelled send, which ends on its error window in this app
        send.Dispose();
        Top<ErrorWindow>();
    }

    [Fact]
    public void ConsentEnablesSendingOnlyOnceAPhotoIsTaken()
    {
        var face = OpenFace();
        var consent = All<CheckBox>(face).Single();
        var send = Named<Button>(face, "Отправить");
        consent.IsChecked = true;
        // Before any shot, consent alone leaves sending disabled. After a shot, the button follows
        // the checkbox both ways.
        Assert.False(send.IsEnabled);
        consent.IsChecked = false;

        Shoot(face);
        consent.IsChecked = true;
        Assert.True(send.IsEnabled);
        consent.IsChecked = false;
        Assert.False(send.IsEnabled);
    }

    [Fact]
    public void ARefusedUploadShowsTheServersReasonAndTheRequirementsAgain()
    {
        var face = OpenFace();
        Shoot(face);
        // An unknown session makes the server refuse. The error window shows its reason, the page
        // returns to the requirements, and nothing is saved.
        Constants.SessionGuid = Guid.NewGuid().ToString();
        All<CheckBox>(face).Single().IsChecked = true;
        Tap(Named<Button>(face, "Отправить"));

        var error = Top<ErrorWindow>();
        Assert.Contains("Сессия не найдена", All<Label>(error).Select(l => l.Text));
        Assert.Contains("Сделайте селфи с учетом", ShownLabels(face));
        Assert.DoesNotContain("вот такое фото:", ShownLabels(face));
        Assert.Null(App.user.FaceInfo);
        Assert.Empty(Data.Photos);

        Tap(Named<Button>(error, "Закрыть"));
        Assert.Same(face, Top<FacePage>());
    }

    [Fact]
    public void BackFromTheRequirementsClosesTheCameraAndShowsTheFirstScreen()
    {
        var face = OpenFace();
        Tap(Named<Button>(face, "Приступить"));
        Camera(face);
        // The visible image button on the face page closes the camera and returns to the first
        // screen.
        Tap(All<ImageButton>(face).Single(Shown));
        WaitFor(() => Modals.Last() == face);
        Assert.Contains("Настройте Face ID", ShownLabels(face));
        Assert.True(Shown(Named<Button>(face, "Настроить позже")));

        Tap(Named<Button>(face, "Настроить позже"));
        WaitFor(() => Modals.Count == 0);
        Assert.Equal("Мой LORROMEX", Shell.CurrentItem.CurrentItem.Title);
    }

    [Fact]
    public void WithAPhotoOnTheServerSupportOpensTheSupportPage()
    {
        var face = OpenFace();
        // With FaceInfo set, going back from the requirements shows the uploaded screen. That
        // screen survives a round trip through the support page.
        App.user.FaceInfo = "1.jpg";
        Tap(Named<Button>(face, "Приступить"));
        Tap(All<ImageButton>(face).Single(Shown));
        Assert.Contains("Ваше фото загружено", ShownLabels(face));

        Tap(Named<Button>(face, "связаться с поддержкой"));
        Tap(All<ImageButton>(Top<SupportPage>()).Single());
        Assert.Same(face, Top<FacePage>());
        Assert.Contains("Ваше фото загружено", ShownLabels(face));
    }
}
