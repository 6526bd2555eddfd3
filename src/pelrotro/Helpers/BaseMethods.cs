/*
 * Long toast of title plus message joined directly; callers end titles with ": ".
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;

namespace pelrotro.Helpers;

public static class BaseMethods
{
    public static void ShowToast(string title, string message)
    {
        _ = Toast.Make(title + message, ToastDuration.Long, 14).Show();
    }
}
