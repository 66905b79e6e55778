using System;
using Xamarin.Forms;

namespace Xamarin.Helpers
{
    /// <summary>A push notification waiting to be shown; an empty one means none.</summary>
    public class RemoteNotification
    {
        public string title = "";
        public string gourl = "";
        // How gourl opens (App.openURL's type); one holding "secure" asks for a login first.
        public string gourltype = "";
        public bool securehintshown;
    }

    public static class RemoteNotifications
    {
        /// <summary>Opens a pending notification's address, or shows its text, then clears it.</summary>
        public static void HandleNotification(Page page, ref RemoteNotification notification, Action<string, string, string, bool> openURL)
        {
            if (string.IsNullOrEmpty(notification.gourl) && string.IsNullOrEmpty(notification.title))
            {
                return;
            }
            if (string.IsNullOrEmpty(notification.gourl))
            {
                page.DisplayAlert("Notification", notification.title, "OK");
            }
            else
            {
                openURL(notification.title, notification.gourl, notification.gourltype, true);
            }
            notification = new RemoteNotification();
        }
    }
}
