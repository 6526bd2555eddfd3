/*
 * Drives a Face ID photo flow: one page holds several full-screen grids stacked in a single root
 * grid, and each handler switches between them by toggling IsVisible. The user starts from the
 * first-run or replace screen and moves to the requirements screen while the shell opens the
 * camera. SetPhoto then shows the preview, and the consent checkbox enables sending. The send
 * handler uploads the file at the shell's path through FaceService and shows the success screen.
 * App.user.FaceInfo decides which entry screen appears, img records that a photo exists, and
 * _loadingOverlay is created lazily and cleared after each upload.
 */
using pelrotro.Auth.Services;
using CommunityToolkit.Maui.Views;
using Mopups.Services;
using pelrotro.Database.Models;
using Microsoft.AppCenter.Crashes;

using pelrotro.Popups;
using pelrotro.Views.Support;


namespace pelrotro.Views.Users;

public partial class FacePage : ContentPage
{
    /// <summary>
    /// Shared by the send handler and the checkbox handler. Whichever runs first while it is null
    /// builds it. Every exit path disposes it and sets it to null, so the next send builds a new
    /// one.
    /// </summary>
    private pelrotro.Popups.LoadingOverlay? _loadingOverlay;

    /// <summary>
    /// Each screen grid is a child of the same root grid and fills the same cell, so the screen
    /// shown is decided only by which grids have IsVisible set.
    /// </summary>
    private Grid grFaceNew;
    private Button btnLate;
    private Grid grFaceReplace;
    private Grid grFaceRequare;
    private Grid grFaceFoto;
    private Image imUserFoto;
    private Button btnSendFoto;
    private Grid grFaceSend;
    private ActivityIndicator aiRun;
    private Grid grFaceCommit;
    private Button btnMyLorromex;
    private Grid grFaceError;
    /// <summary>
    /// Set only by SetPhoto. The checkbox handler reads it so that ticking consent enables sending
    /// only after a photo exists.
    /// </summary>
    private ImageSource? img;

    public FacePage()
    {
        // Creates every view in code and assigns the fields above; every handler dereferences
        // those fields, so this has to run first.
        InitializeComponent();
    }

        // --- СНИМОК С КАМЕРЫ (его передаёт AppShell) ---
        public void SetPhoto(string path)
        {
            // Switches to the preview screen. It also hides the processing grid that
            // Button_Clicked_2 shows while the camera is reopened.
            img = ImageSource.FromFile(path);
            imUserFoto.Source = img;
            // Undoes the hide done in Button_Clicked_2. Whether the button is enabled is still
            // left to the consent checkbox.
            btnSendFoto.IsVisible = true;
            grFaceSend.IsVisible = false;
            grFaceRequare.IsVisible = false;
            grFaceFoto.IsVisible = true;
        }

        // --- НАЗАД С ТРЕБОВАНИЙ: камера закрыта, первый экран ---
        private void ImageButton_Clicked(object? sender, EventArgs e)
        {
            // The camera is closed before the screens change, so it does not stay open behind the
            // entry screen.
            if (Application.Current.MainPage is AppShell shell)
                shell.CloseCamera();
            // A null FaceInfo, or no user at all, shows the first-run screen together with its
            // "later" button. Otherwise the replace screen appears: for example, a user with
            // stored FaceInfo gets grFaceReplace with btnLate hidden.
            grFaceNew.IsVisible = App.user?.FaceInfo == null;
            btnLate.IsVisible = grFaceNew.IsVisible;
            grFaceReplace.IsVisible = !grFaceNew.IsVisible;
            grFaceRequare.IsVisible = false;
            grFaceFoto.IsVisible = false;
        }

        // --- "НАСТРОИТЬ ПОЗЖЕ" / "ПЕРЕЙТИ В МОЙ LORROMEX" ---
        private void btnMyLorromex_Clicked(object? sender, EventArgs e)
        {
            // Both buttons leave the page the same way, by asking the shell for the user page.
            ImageButton_Clicked_2(sender, e);
        }

        // --- НАВИГАЦИЯ НАЗАД ---
        private void ImageButton_Clicked_2(object? sender, EventArgs e)
        {
            // Возвращаемся в UserPage
            if (Application.Current.MainPage is AppShell shell)
                shell.GoToUserPage();
        }

        // --- КНОПКА "ПРИСТУПИТЬ" (Первый запуск -> Создать фото) ---
        private async void btnStart_Clicked(object sender, EventArgs e)
        {
            // 1. Прячем первый экран
            grFaceNew.IsVisible = false;
            grFaceReplace.IsVisible = false; // На всякий случай

            // 2. Показываем требования к фото
            grFaceRequare.IsVisible = true;

            // 3. Открываем камеру
            if (Application.Current.MainPage is pelrotro.AppShell shell)
            {
                shell.CameraFace(); // Фронталка
                await shell.TakePhoto(); // Фото
            }
        }

        // --- КНОПКА "ЗАМЕНИТЬ ФОТО" ---
        private async void Button_Clicked(object sender, EventArgs e)
        {
            // 1. Прячем экран просмотра
            grFaceReplace.IsVisible = false;

            // 2. Показываем "Требования"
            grFaceRequare.IsVisible = true;

            // 3. Открываем камеру
            if (Application.Current.MainPage is pelrotro.AppShell shell)
            {
                // Same camera sequence as btnStart_Clicked. It starts from the replace screen, so
                // only that grid needs hiding.
                shell.CameraFace();
                await shell.TakePhoto();
            }
        }

        // --- КНОПКА "СВЯЗАТЬСЯ С ПОДДЕРЖКОЙ" ---
        private async void Button_Clicked_1(object? sender, EventArgs e)
        {
            // Opens support as a modal on this page's navigation stack, leaving the flow's screen
            // state untouched underneath.
            await Navigation.PushModalAsync(new SupportPage());
        }

        // --- КНОПКА "ОТПРАВИТЬ" (На экране превью с фото) ---
        private async void Button_Clicked_3(object sender, EventArgs e)
        {
            // The overlay may already exist if the checkbox handler built it first.
            if (_loadingOverlay == null)
            {
                // On cancel, the overlay closes through the shell and is disposed. The user goes
                // back to the first-run or replace screen, chosen by FaceInfo the same way as the
                // back handler, and the preview is hidden.
                _loadingOverlay = new pelrotro.Popups.LoadingOverlay(
                    message: "Загрузка вашего фото...",
                    onCancel: () =>
                    {
                        if (Application.Current.MainPage is pelrotro.AppShell shell)
                            shell.ClosePopup();
                        _loadingOverlay?.Dispose();
                        _loadingOverlay = null;

                        // Возвращаемся
                        if (App.user?.FaceInfo == null)
                        {
                            grFaceNew.IsVisible = true;
                            btnLate.IsVisible = true;
                            grFaceRequare.IsVisible = false;
                        }
                        else
                        {
                            grFaceReplace.IsVisible = true;
                            grFaceRequare.IsVisible = false;
                        }
                        grFaceFoto.IsVisible = false;
                    },
                    anchorTopPx: 48
                );
            }
            // Pushed before the upload so that it covers the whole await.
            await MopupService.Instance.PushAsync(_loadingOverlay);

            try
            {
                // The upload path comes from the shell's filePath, so nothing is sent without an
                // AppShell main page.
                if (Application.Current.MainPage is not pelrotro.AppShell shell)
                    return;

                // Вызываем прокси
                var response = await FaceService.UpdateOrCreateFace(
                    File.OpenRead(shell.filePath),
                    shell.filePath,
                    $"{App.user.Id}.jpg"
                );

                // Storing the response content makes FaceInfo non-null. From then on the back
                // handler and onCancel pick the replace screen instead of the first-run one.
                App.user.FaceInfo = response.Content;

                // Убираем загрузку
                if (_loadingOverlay != null)
                {
                    // The overlay is removed, disposed and nulled both here and in the catch
                    // block, so a later send starts with a fresh overlay.
                    await MopupService.Instance.RemovePageAsync(_loadingOverlay);
                    _loadingOverlay.Dispose();
                    _loadingOverlay = null;
                }

                // Успех
                imUserFoto.Source = "iconok_round.png";
                // The preview image now holds a success icon instead of the user's photo, then the
                // commit screen replaces the requirements and preview screens.
                grFaceRequare.IsVisible = false;
                aiRun.IsRunning = false;
                grFaceCommit.IsVisible = true;
                btnMyLorromex.IsVisible = true;
                grFaceSend.IsVisible = false;
                grFaceFoto.IsVisible = false;
            }
            catch (Exception ex)
            {
                if (_loadingOverlay != null)
                {
                    await MopupService.Instance.RemovePageAsync(_loadingOverlay);
                    _loadingOverlay.Dispose();
                    _loadingOverlay = null;
                }

                // The exception is reported to App Center Crashes, and its message is shown in an
                // ErrorWindow popup.
                Crashes.TrackError(ex);
                await MopupService.Instance.PushAsync(new ErrorWindow(ex.Message));

                // Возврат к камере при ошибке
                grFaceCommit.IsVisible = false;
                grFaceFoto.IsVisible = false;
                // The user lands on the requirements screen, where "Сделать фото" runs
                // Button_Clicked_2 to retake.
                grFaceRequare.IsVisible = true;
            }
        }



        // --- чекбокс ---
        private void CheckBox_CheckedChanged(object? sender, CheckedChangedEventArgs e)
        {
            // Builds the same overlay, with the same onCancel, as the send handler, so the send
            // handler reuses it instead of creating another.
            if (_loadingOverlay == null)
            {
                _loadingOverlay = new pelrotro.Popups.LoadingOverlay(
                    message: "Загрузка вашего фото...",
                    onCancel: () =>
                    {
                        if (Application.Current.MainPage is pelrotro.AppShell shell)
                            shell.ClosePopup();
                        _loadingOverlay?.Dispose();
                        _loadingOverlay = null;

                        // Возвращаемся
                        if (App.user?.FaceInfo == null)
                        {
                            grFaceNew.IsVisible = true;
                            btnLate.IsVisible = true;
                            grFaceRequare.IsVisible = false;
                        }
                        else
                        {
                            grFaceReplace.IsVisible = true;
                            grFaceRequare.IsVisible = false;
                        }
                        grFaceFoto.IsVisible = false;
                    },
                    anchorTopPx: 48
                );
            }

            // When the box is ticked and a photo exists, sending is enabled and the indicator
            // runs. Ticking it with no photo changes nothing. Unticking always disables sending.
            if (sender is CheckBox checkBox && checkBox.IsChecked)
            {
                if (img != null)
                {
                    aiRun.IsRunning = true;
                    btnSendFoto.IsEnabled = true;
                }
            }
            else
            {
                aiRun.IsRunning = false;
                btnSendFoto.IsEnabled = false;
            }
        }

        // --- КНОПКИ "СДЕЛАТЬ ФОТО" И "ПЕРЕСНЯТЬ" ---
        private async void Button_Clicked_2(object? sender, EventArgs e)
        {
            // 1. Скрываем превью
            grFaceFoto.IsVisible = false;

            // 2. Показываем инструкции
            grFaceRequare.IsVisible = true;

            // 3. Прячем кнопку отправки и показываем обработку
            btnSendFoto.IsVisible = false;
            // The processing screen stays visible until SetPhoto hides it with the new photo.
            grFaceSend.IsVisible = true;
            if (Application.Current.MainPage is pelrotro.AppShell shell)

            {
                // The camera is closed, reconfigured and reopened. The handler does not wait for
                // the capture to finish.
                shell.CloseCamera();
                shell.CameraFace(); // Снова настраиваем
                shell.TakePhoto();  // Снова открываем (без await)
            }

        }

        /// <summary>
        /// Adds seven screen grids in this order: first-run, replace, requirements, preview,
        /// processing, success and error. Only the first-run grid starts visible.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = FindResource<Color>("DarkGray");

            var root = new Grid { BackgroundColor = Colors.Transparent };

            // --- Экран первого запуска ---
            grFaceNew = CreateScreen(isVisible: true, withRows: true);
            grFaceNew.Children.Add(CreateBackButton(ImageButton_Clicked_2));

            var newStack = new VerticalStackLayout
            {
                BackgroundColor = FindResource<Color>("DarkGray"),
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 40)
            };
            Grid.SetRow(newStack, 1);
            newStack.Children.Add(CreateIcon("icon_qr.png", new Thickness(40, 0, 40, 0)));
            newStack.Children.Add(CreateTitleLabel("Настройте Face ID", new Thickness(40, 40, 40, 0), TextAlignment.Center, LayoutOptions.Center));
            newStack.Children.Add(CreateTitleLabel("для входа в фитнес-клуб", new Thickness(40, 0, 40, 0), TextAlignment.Center, LayoutOptions.Center));
            newStack.Children.Add(CreateTextLabel("Сделайте селфи и отправьте его в нашу систему — после этого двери нашего клуба будут открываться автоматически благодаря системе распознавания лиц", 14, new Thickness(40, 20, 40, 0), TextAlignment.Center, LayoutOptions.Center));
            newStack.Children.Add(CreateNextButton("Приступить", new Thickness(16, 30, 16, 0), btnStart_Clicked));
            btnLate = CreateSkipButton("Настроить позже", new Thickness(16, 20, 16, 0), btnMyLorromex_Clicked);
            btnLate.IsVisible = false;
            newStack.Children.Add(btnLate);
            grFaceNew.Children.Add(newStack);
            root.Children.Add(grFaceNew);

            // --- Экран с уже загруженным фото ---
            grFaceReplace = CreateScreen(isVisible: false, withRows: true);
            grFaceReplace.Children.Add(CreateBackButton(ImageButton_Clicked_2));

            var replaceStack = new VerticalStackLayout
            {
                BackgroundColor = FindResource<Color>("DarkGray"),
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(replaceStack, 1);
            replaceStack.Children.Add(CreateIcon("iconok.png", new Thickness(40, 0, 40, 0)));
            replaceStack.Children.Add(CreateTitleLabel("Ваше фото загружено", new Thickness(40, 40, 40, 0), TextAlignment.Center, LayoutOptions.Center));
            replaceStack.Children.Add(CreateTextLabel("Теперь вы можете войти в клуб, используя систему Face ID", 12, new Thickness(40, 30, 40, 0), TextAlignment.Center, LayoutOptions.Center));
            replaceStack.Children.Add(CreateNextButton("Заменить фото", new Thickness(16, 30, 16, 0), Button_Clicked));
            replaceStack.Children.Add(CreateTextLabel("Если у вас есть вопросы или предложения по использованию функции Face ID, вы можете ", 12, new Thickness(40, 30, 40, 0), TextAlignment.Center, LayoutOptions.Center));
            var supportButton = new Button
            {
                BorderWidth = 0,
                BackgroundColor = Colors.Transparent,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                FontSize = 12,
                Text = "связаться с поддержкой",
                TextColor = FindResource<Color>("Violet1"),
                HorizontalOptions = LayoutOptions.Center
            };
            supportButton.Clicked += Button_Clicked_1;
            replaceStack.Children.Add(supportButton);
            grFaceReplace.Children.Add(replaceStack);
            root.Children.Add(grFaceReplace);

            // --- Экран требований к фото ---
            grFaceRequare = CreateScreen(isVisible: false, withRows: true);
            grFaceRequare.Children.Add(CreateBackButton(ImageButton_Clicked));

            var requareStack = new VerticalStackLayout
            {
                BackgroundColor = FindResource<Color>("DarkGray"),
                Spacing = 10,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 20)
            };
            requareStack.Children.Add(CreateTitleLabel("Сделайте селфи с учетом", new Thickness(20, 40, 20, 0), TextAlignment.Start, LayoutOptions.Start));
            requareStack.Children.Add(CreateTitleLabel("следующих требований:", new Thickness(20, -10, 20, 0), TextAlignment.Start, LayoutOptions.Start));
            requareStack.Children.Add(CreateRequirementRow("Ваше лицо должно занимать 70-80% от всей фотографии. Взгляд должен смотреть в\u00A0камеру.", new Thickness(20, 20, 20, 0)));
            requareStack.Children.Add(CreateRequirementRow("Не загораживайте лицо руками или другими посторонними объектами.", new Thickness(20, 10, 20, 0)));
            requareStack.Children.Add(CreateRequirementRow("Фотография не должна быть слишком темной или засвеченной. В камеру не\u00A0должны попадать прямые источники света.", new Thickness(20, 10, 20, 0)));
            requareStack.Children.Add(CreateRequirementRow("Если вы носите очки — предпочтительно снять их (в дальнейшем вы сможете проходить в клуб в очках). Если вам необходимо сделать фото в очках — ваши глаза должны быть легко различимы за\u00A0оправой.", new Thickness(20, 10, 20, 0)));
            requareStack.Children.Add(CreateTitleLabel("Пример хорошего фото:", new Thickness(20, 10, 20, 0), TextAlignment.Start, LayoutOptions.Start));
            requareStack.Children.Add(new Frame
            {
                Margin = new Thickness(20, 10, 20, 0),
                CornerRadius = 8,
                IsClippedToBounds = true,
                HeightRequest = 400,
                Padding = new Thickness(0),
                BackgroundColor = Colors.Transparent,
                Content = new Image
                {
                    Source = ImageSource.FromFile("simple_foto.png"),
                    Margin = new Thickness(0),
                    Aspect = Aspect.AspectFill,
                    BackgroundColor = Colors.Transparent
                }
            });
            requareStack.Children.Add(CreateNextButton("Сделать фото", new Thickness(16, 30, 16, 0), Button_Clicked_2));

            var requareScroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.Start,
                Content = requareStack
            };
            Grid.SetRow(requareScroll, 1);
            grFaceRequare.Children.Add(requareScroll);
            root.Children.Add(grFaceRequare);

            // --- Экран превью фото ---
            grFaceFoto = CreateScreen(isVisible: false, withRows: true);

            var fotoStack = new VerticalStackLayout
            {
                BackgroundColor = FindResource<Color>("DarkGray"),
                Spacing = 10,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 20)
            };
            fotoStack.Children.Add(CreateTitleLabel("Готово! У вас получилось", new Thickness(20, 40, 20, 0), TextAlignment.Start, LayoutOptions.Start));
            fotoStack.Children.Add(CreateTitleLabel("вот такое фото:", new Thickness(20, -10, 20, 0), TextAlignment.Start, LayoutOptions.Start));
            imUserFoto = new Image
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFill,
                BackgroundColor = Colors.Gray
            };
            fotoStack.Children.Add(new Frame
            {
                Margin = new Thickness(20, 10, 20, 0),
                CornerRadius = 8,
                IsClippedToBounds = true,
                HeightRequest = 400,
                BackgroundColor = Colors.Transparent,
                Padding = new Thickness(0),
                Content = imUserFoto
            });
            btnSendFoto = CreateNextButton("Отправить", new Thickness(16, 10, 16, 0), Button_Clicked_3);
            btnSendFoto.IsEnabled = false;
            fotoStack.Children.Add(btnSendFoto);
            var retakeButton = CreateSkipButton("Переснять", new Thickness(16, 10, 16, 0), Button_Clicked_2);
            retakeButton.TextColor = Colors.White;
            fotoStack.Children.Add(retakeButton);

            var consentRow = new Grid
            {
                Margin = new Thickness(20, 10, 20, 0),
                ColumnSpacing = 10
            };
            var consentCheckBox = new CheckBox
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 24,
                HeightRequest = 24,
                Scale = 1.1,
                Color = FindResource<Color>("Violet")
            };
            consentCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            consentRow.Children.Add(consentCheckBox);
            consentRow.Children.Add(CreateTextLabel("Отправляя фото, я подтверждаю свое согласие на\u00A0обработку моих персональных биометрических данных для пропуска в клуб по системе Face ID", 13, new Thickness(40, 0, 0, 0), TextAlignment.Start, LayoutOptions.Start));
            fotoStack.Children.Add(consentRow);

            var fotoScroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.Start,
                Content = fotoStack
            };
            Grid.SetRow(fotoScroll, 1);
            grFaceFoto.Children.Add(fotoScroll);
            root.Children.Add(grFaceFoto);

            // --- Экран обработки фото ---
            grFaceSend = CreateScreen(isVisible: false, withRows: true);

            var sendStack = new VerticalStackLayout
            {
                BackgroundColor = FindResource<Color>("DarkGray"),
                Spacing = 10,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 20)
            };
            Grid.SetRow(sendStack, 1);
            aiRun = new ActivityIndicator
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 60,
                WidthRequest = 60,
                IsRunning = true,
                Scale = 1,
                Color = FindResource<Color>("Violet")
            };
            sendStack.Children.Add(aiRun);
            sendStack.Children.Add(CreateTitleLabel("Обработка фото", new Thickness(20, 40, 20, 0), TextAlignment.Center, LayoutOptions.Center));
            grFaceSend.Children.Add(sendStack);
            root.Children.Add(grFaceSend);

            // --- Экран успешной отправки ---
            grFaceCommit = CreateScreen(isVisible: false, withRows: false);

            var commitStack = new VerticalStackLayout
            {
                BackgroundColor = FindResource<Color>("DarkGray"),
                Spacing = 0
            };
            commitStack.Children.Add(CreateIcon("iconok.png", new Thickness(40, 184, 40, 0)));
            commitStack.Children.Add(CreateTitleLabel("Готово!", new Thickness(40, 20, 40, 0), TextAlignment.Center, LayoutOptions.Center));
            commitStack.Children.Add(CreateTextLabel("Мы сохранили ваше фото, теперь вы можете пройти в клуб, используя Face ID", 13, new Thickness(40, 30, 40, 0), TextAlignment.Center, LayoutOptions.Center));
            btnMyLorromex = CreateNextButton("Перейти в Мой LORROMEX", new Thickness(16, 30, 16, 0), btnMyLorromex_Clicked);
            commitStack.Children.Add(btnMyLorromex);
            grFaceCommit.Children.Add(commitStack);
            root.Children.Add(grFaceCommit);

            // --- Экран ошибки ---
            grFaceError = CreateScreen(isVisible: false, withRows: false);

            var errorStack = new VerticalStackLayout
            {
                BackgroundColor = FindResource<Color>("DarkGray"),
                Spacing = 0
            };
            errorStack.Children.Add(CreateIcon("icon_info.png", new Thickness(40, 184, 40, 0)));
            errorStack.Children.Add(CreateTitleLabel("Что-то пошло не так", new Thickness(40, 20, 40, 0), TextAlignment.Center, LayoutOptions.Center));
            errorStack.Children.Add(CreateTextLabel("Произошла ошибка. Попробуйте сделать фотографию еще раз", 11, new Thickness(40, 30, 40, 0), TextAlignment.Center, LayoutOptions.Center));
            errorStack.Children.Add(CreateNextButton("Сделать новое фото", new Thickness(16, 30, 16, 0), btnStart_Clicked));
            errorStack.Children.Add(CreateSkipButton("Перейти в Мой LORROMEX", new Thickness(16, 30, 16, 0), btnMyLorromex_Clicked));
            grFaceError.Children.Add(errorStack);
            root.Children.Add(grFaceError);

            Content = root;
        }

        /// <summary>
        /// Returns null when there is no current application, when the key is missing, or when the
        /// stored value is not a T. Callers then assign that null straight to the property.
        /// </summary>
        private static T? FindResource<T>(string key) where T : class
        {
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
                return value as T;
            return null;
        }

        /// <summary>
        /// With rows, row 0 is sized to content and holds the back button, which gets the default
        /// row 0. Row 1 takes the remaining height and holds the screen's content, which callers
        /// place with Grid.SetRow(..., 1).
        /// </summary>
        private static Grid CreateScreen(bool isVisible, bool withRows)
        {
            var grid = new Grid
            {
                BackgroundColor = Colors.Transparent,
                IsVisible = isVisible
            };
            if (withRows)
            {
                grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
            }
            return grid;
        }

        private static ImageButton CreateBackButton(EventHandler clicked)
        {
            var button = new ImageButton
            {
                Source = ImageSource.FromFile("icon_back2.png"),
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 30, 0, 0),
                WidthRequest = 40,
                HeightRequest = 30
            };
            button.Clicked += clicked;
            return button;
        }

        private static Image CreateIcon(string file, Thickness margin)
        {
            return new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile(file),
                VerticalOptions = LayoutOptions.Start,
                Margin = margin,
                WidthRequest = 48,
                HeightRequest = 48
            };
        }

        private static Label CreateTitleLabel(string text, Thickness margin, TextAlignment alignment, LayoutOptions horizontal)
        {
            return new Label
            {
                Style = FindResource<Style>("LabelTitleStyle"),
                Text = text,
                VerticalOptions = LayoutOptions.Start,
                Margin = margin,
                HorizontalTextAlignment = alignment,
                HorizontalOptions = horizontal
            };
        }

        private static Label CreateTextLabel(string text, double fontSize, Thickness margin, TextAlignment alignment, LayoutOptions horizontal)
        {
            return new Label
            {
                Text = text,
                FontSize = fontSize,
                HorizontalOptions = horizontal,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = alignment,
                VerticalOptions = LayoutOptions.Start,
                Margin = margin,
                TextColor = FindResource<Color>("Gray")
            };
        }

        private static Button CreateNextButton(string text, Thickness margin, EventHandler clicked)
        {
            var button = new Button
            {
                Text = text,
                Style = FindResource<Style>("ButtonNextStyle"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Margin = margin
            };
            // The row only takes effect when the button is a direct child of a screen grid. Stack
            // layouts ignore this attached value.
            Grid.SetRow(button, 1);
            button.Clicked += clicked;
            return button;
        }

        private static Button CreateSkipButton(string text, Thickness margin, EventHandler clicked)
        {
            var button = new Button
            {
                Text = text,
                Style = FindResource<Style>("ButtonSkipStyle"),
                BorderColor = Colors.Gray,
                BorderWidth = 1,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Margin = margin
            };
            Grid.SetRow(button, 1);
            button.Clicked += clicked;
            return button;
        }

        /// <summary>
        /// Icon and text share one grid cell. The text's 40 left margin clears the 24-wide icon
        /// plus about 16 of spacing.
        /// </summary>
        private static Grid CreateRequirementRow(string text, Thickness margin)
        {
            var row = new Grid
            {
                Margin = margin,
                ColumnSpacing = 10
            };
            row.Children.Add(new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                Source = ImageSource.FromFile("iconok_round.png"),
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 24,
                HeightRequest = 24
            });
            row.Children.Add(CreateTextLabel(text, 15, new Thickness(40, 0, 0, 0), TextAlignment.Start, LayoutOptions.Start));
            return row;
        }
}
