/*
 * Tracks the most recently resumed activity in a static property so static callers such as GoBack
 * can reach it, and gives each activity a key staged in NextPageKey before it first resumes.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;

namespace SymeFen.Core
{
    public class RBActivityBase : AppCompatActivity
    {
        internal string ActivityKey { get; private set; }
        internal static string NextPageKey { get; set; }

        public static RBActivityBase CurrentActivity { get; private set; }

        public static void GoBack()
        {
            if (RBActivityBase.CurrentActivity != null)
            {
                CurrentActivity.OnBackPressed();
            }
        }

        protected override void OnResume()
        {
            RBActivityBase.CurrentActivity = this;

            // The key is taken only on the first resume; clearing NextPageKey stops the next
            // activity from picking up the same key.
            if (String.IsNullOrEmpty(ActivityKey))
            {
                ActivityKey = RBActivityBase.NextPageKey;
                RBActivityBase.NextPageKey = null;
            }

            base.OnResume();
        }
    }
}
