/*
 * Startup: Initialize loads AppSettings.json from the assets into the settings object and lets an
 * environment variable replace the API root. It then registers the settings, services and view
 * models in SimpleIoc, marks the app as initialized and starts analytics. Registration has to come
 * first, because the analytics service is fetched from the same container. Register can also be
 * called on its own with a ready settings object.
 */
using System;
using System.IO;
using Android.App;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using PrineZa.Core;
using PrineZa.Core.Services.Api;
using PrineZa.Core.ViewModels;
using SymeFen.Analytics;
using SymeFen.Core;
using SymeFen.Core.Configuration;
using SymeFen.Core.Interfaces;
using SymeFen.Core.Logging;

namespace SymeFen.Platform
{
    /// <summary>
    /// Starts the app once: its settings, the platform services, the API's services and the view models
    /// </summary>
    public static class Initializer
    {
        /// <summary>
        /// Only Initialize sets this flag, after registration, and nothing resets it; Initialize
        /// itself does not check it.
        /// </summary>
        static bool _IsInitialized;

        public static bool IsInitialized()
        {
            return _IsInitialized;
        }

        public static void Initialize(Activity activity, Action callback)
        {
            var settings = new TelvoliaAppSettingsManager();
            using (var reader = new StreamReader(activity.Assets.Open("AppSettings.json")))
            {
                // PopulateObject fills only the properties present in the JSON, so the rest keep
                // their defaults, such as TempPath.
                JsonConvert.PopulateObject(reader.ReadToEnd(), settings);
            }
            // The environment variable wins when it is set; otherwise the JSON's API root stays.
            settings.ApiUrl = Environment.GetEnvironmentVariable("PRINEZA_API_URL") ?? settings.ApiUrl;

            Register(settings);
            SimpleIoc.Default.Register(() => new DeviceInfo { DeviceUniqueId = Android.OS.Build.Serial });
            // The flag is set before analytics starts, so it stays true even if the analytics
            // calls fail.
            _IsInitialized = true;

            var analytics = SimpleIoc.Default.GetInstance<AnalyticsService>();
            // The callback is handed to StartSession, and when it runs depends on
            // AnalyticsService.
            analytics.StartSession(callback);
            analytics.RegisterDevice();
        }

        /// <summary>
        /// Registers the settings and every service and view model; the device's network carries the API's calls
        /// </summary>
        public static void Register(TelvoliaAppSettingsManager settings)
        {
            var ioc = SimpleIoc.Default;
            // The same object is registered under its own type and as AppSettingsManager, so
            // ApiClient.Settings and code asking for the concrete type share one instance.
            ioc.Register(() => settings);
            ioc.Register<AppSettingsManager>(() => settings);
            // Interfaces are mapped to implementations. SimpleIoc fills constructor parameters,
            // such as LogManager's IEventLogWriter, from the container when it creates an
            // instance.
            ioc.Register<IFileStore, SymeFen.Core.FileStore.FileStore>();
            ioc.Register<IEventLogWriter, EventLogWriter>();
            ioc.Register<ILogManager, LogManager>();
            ioc.Register<IUrlOpenerService, UrlOpenerService>();
            ioc.Register<AnalyticsService>();
            // The Android handler is set as the custom handler, so AllowAutomaticRedirection does
            // not affect this client.
            ioc.Register(() => new TelvoliaApiClient { CustomHttpClientHandler = new Xamarin.Android.Net.AndroidClientHandler() });

            ioc.Register<LoginService>();
            ioc.Register<CustomerProfileService>();
            ioc.Register<GeoService>();
            ioc.Register<TicketService>();
            ioc.Register<UserPolicyAcceptanceService>();
            ioc.Register<ValdaZaService>();
            ioc.Register<NeighbourhoodService>();
            ioc.Register<NotificationService>();
            ioc.Register<SupplierServiceService>();
            ioc.Register<WishListService>();
            ioc.Register<MyServicesService>();
            ioc.Register<ExploreLocationService>();

            // Each type is registered without a key, so GetInstance returns one cached instance
            // per type and every page sees the same view-model object.
            ioc.Register<LoginViewModel>();
            ioc.Register<ForgotPasswordViewModel>();
            ioc.Register<ForgotUsernameViewModel>();
            ioc.Register<PasswordExpiredViewModel>();
            ioc.Register<ChangePasswordViewModel>();
            ioc.Register<PrivacyPolicyViewModel>();
            ioc.Register<TermsAndConditionsViewModel>();
            ioc.Register<UserAcceptancePolicyViewModel>();
            ioc.Register<UserAcceptancePolicyDetailsViewModel>();
            ioc.Register<MyValdaZanerViewModel>();
            ioc.Register<TaskItemDetailViewModel>();
            ioc.Register<MilestoneItemDetailViewModel>();
            ioc.Register<BudgetDetailsViewModel>();
            ioc.Register<BudgetDetailItemViewModel>();
            ioc.Register<PersonalBudgetViewModel>();
            ioc.Register<MyServiceItemViewModel>();
            ioc.Register<RateSupplierViewModel>();
            ioc.Register<RecommendedServicesViewModel>();
            ioc.Register<ServicesViewModel>();
            ioc.Register<SpecialOfferViewModel>();
            ioc.Register<SupplierDetailsViewModel>();
            ioc.Register<WishlistViewModel>();
            ioc.Register<NotificationsViewModel>();
            ioc.Register<CustomerProfileViewModel>();
            ioc.Register<BankDetailItemViewModel>();
            ioc.Register<HelpViewModel>();
            ioc.Register<ExploreLocationViewModel>();
        }
    }
}
