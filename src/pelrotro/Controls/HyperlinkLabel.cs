/*
 * An underlined label whose tap opens Url with the system launcher; Url is a bindable property and
 * the command reads it at tap time, so a value bound later is the one opened.
 */
namespace pelrotro.Controls;

// Надпись-ссылка: касание открывает Url
public class HyperlinkLabel : Label
{
    public static readonly BindableProperty UrlProperty =
        BindableProperty.Create(nameof(Url), typeof(string), typeof(HyperlinkLabel));

    public string Url
    {
        get => (string)GetValue(UrlProperty);
        set => SetValue(UrlProperty, value);
    }

    public HyperlinkLabel()
    {
        TextDecorations = TextDecorations.Underline;
        GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = new Command(() => Launcher.OpenAsync(Url))
        });
    }
}
