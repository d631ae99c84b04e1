/*
 * Opens a URL by sending an Android view intent from the application context, discarding any
 * exception thrown along the way.
 */
using Android.App;
using Android.Content;
using Android.Net;
using System;

namespace SymeFen.Core
{
    public class UrlOpenerService : IUrlOpenerService
    {
        public void OpenUrl(string url)
        {
            try
            {
                var uri = Android.Net.Uri.Parse(url);
                var intent = new Intent(Intent.ActionView, uri);
                // NewTask is needed because the intent is started from a context that is not an
                // activity.
                intent.AddFlags(ActivityFlags.NewTask);
                Application.Context.ApplicationContext.StartActivity(intent);
            }
            catch
            { }
        }
    }
}
