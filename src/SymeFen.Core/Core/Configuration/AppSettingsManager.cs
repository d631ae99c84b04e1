using System;

namespace SymeFen.Core.Configuration
{
    /// <summary>
    /// The app's settings and session state: the API root, the access tokens and the menu counts
    /// </summary>
    public class AppSettingsManager
    {
        readonly object _lock = new object();
        bool _IsRefreshingAccessCode;

        #region Api

        public string ApiUrl { get; set; }

        /// <summary>
        /// Folder for downloaded files, relative to the file store's root
        /// </summary>
        public string TempPath { get; set; } = "temp";

        #endregion

        #region Tokens

        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTimeOffset TokenGenerated { get; set; }
        public long TokenExpiresIn { get; set; }

        public bool IsRefreshingAccessCode
        {
            get { lock (_lock) return _IsRefreshingAccessCode; }
            set { lock (_lock) _IsRefreshingAccessCode = value; }
        }

        public bool IsRefreshingAccessCodeThreadSafe => IsRefreshingAccessCode;

        #endregion

        #region Counts

        public int WishListCount { get; set; }
        public int NotificationsCount { get; set; }

        #endregion
    }
}
