using pelrotro.Views.Users;

namespace pelrotro;

public partial class AppShell : Shell
{
    public static LorromexDatabase Database { get; set; }

    /// <summary>
    /// Runs once, so every page shares this one database.
    /// </summary>
    static AppShell()
    {
        Database = new LorromexDatabase();
    }

    public AppShell()
    {
        InitializeComponent();
    }

    public async void SelectTap(int i)
    {
        // myTab is the personal-area tab named in AppShell.xaml.
        CurrentItem = myTab;
    }
}
