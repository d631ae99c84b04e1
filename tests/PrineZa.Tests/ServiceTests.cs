/*
 * Resolves the app's services from the SimpleIoc default container after registering them with
 * settings that point at a Backend started for each test. The services are then called directly,
 * with no UI involved. xUnit creates a new instance of the class for each test, so every test gets
 * its own Backend, which Dispose shuts down. The sign-in and token tests change the token fields
 * of the registered settings to drive the refresh paths. The validator test works on models alone.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core;
using PrineZa.Core.Models;
using PrineZa.Core.Services.Api;
using SymeFen.Core;
using SymeFen.Platform;
using TelvoliaApi;
using Xunit;

namespace PrineZa.Tests
{
    // The services and the API client against the backend stand-in, registered as the app registers them
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// A field initializer runs before the constructor body, so Url is already known when the
        /// services are registered.
        /// </summary>
        readonly Backend Api = Backend.Start();

        public ServiceTests()
        {
            // The API address goes into an environment variable as well as into the settings
            // passed to Initializer.Register.
            Environment.SetEnvironmentVariable("PRINEZA_API_URL", Api.Url);
            Initializer.Register(new TelvoliaAppSettingsManager { ApiUrl = Api.Url, GooglePlacesApiKey = "test-key" });
        }

        public void Dispose() => Api.Dispose();

        /// <summary>
        /// Resolves from the default container, so every service comes from what
        /// Initializer.Register put there.
        /// </summary>
        static T Get<T>() => SimpleIoc.Default.GetInstance<T>();

        /// <summary>
        /// Every signed-in test uses this password. A non-null Error fails the test at sign-in
        /// instead of at a later call.
        /// </summary>
        static async Task SignIn(string user = "anna.berg") => Assert.Null((await Get<LoginService>().Login(user, "Welcome1!")).Error);

        [Fact]
        public async Task AServerErrorReachesTheCallerAsAnApiExceptionWithItsApiError()
        {
            // Calls report failures in Error instead of throwing. The unauthenticated call's Error
            // is cast to ApiException to read the server's ApiError.
            var anonymous = (ApiException)(await Get<ValdaZaService>().GetValdaZa()).Error;
            Assert.Equal("Authorization has been denied for this request.", anonymous.ApiError.Message);

            await SignIn();
            // Deleting a task id that the server lacks must give an ApiException whose Message is
            // the same text as its ApiError message.
            var missing = (await Get<ValdaZaService>().DeleteTask(new MyTask { MyTaskId = 999 })).Error as ApiException;
            Assert.False(string.IsNullOrEmpty(missing.ApiError.Message));
            Assert.Equal(missing.ApiError.Message, missing.Message);
        }

        [Fact]
        public async Task SignInAndTokenRefreshWorkAndAWrongPasswordIsRefused()
        {
            var login = Get<LoginService>();
            var wrong = (ApiException)(await login.Login("anna.berg", "nope")).Error;
            Assert.Equal("The user name or password is incorrect.", wrong.ApiError.Message);
            // An expired password is identified by ApiError.ExceptionType, not by a message.
            var expired = (ApiException)(await login.Login("ben.cole", "OldPass1!")).Error;
            Assert.Equal("PasswordExpired", expired.ApiError.ExceptionType);

            await SignIn();
            var settings = Get<TelvoliaAppSettingsManager>();
            var first = settings.AccessToken;
            // RefreshToken must return a new access token and also store it in the settings.
            var refreshed = await login.RefreshToken();
            Assert.NotEqual(first, refreshed.Result.AccessToken);
            Assert.Equal(refreshed.Result.AccessToken, settings.AccessToken);
            Assert.NotNull((await Get<ValdaZaService>().GetValdaZa()).Result);

            // a refresh that is refused keeps the unexpired token, and a later request refreshes again
            var valid = settings.RefreshToken;
            settings.RefreshToken = "revoked";
            // TokenGenerated is set one minute back, together with a revoked refresh token, so
            // that the next request runs into the refused refresh.
            settings.TokenGenerated = DateTimeOffset.Now.AddMinutes(-1);
            Assert.NotNull((await Get<ValdaZaService>().GetValdaZa()).Result);
            settings.RefreshToken = valid;
            var kept = settings.AccessToken;
            // The valid refresh token is restored, so this request refreshes, and the stored
            // access token must differ from the one kept.
            Assert.NotNull((await Get<ValdaZaService>().GetValdaZa()).Result);
            Assert.NotEqual(kept, settings.AccessToken);
        }

        [Fact]
        public void TheValidatorAppliesTheModelsRules()
        {
            // Fields are filled one at a time so that each Validate call reports the next failing
            // field: first the address, then the eight-digit routing number, then nothing.
            var bank = BankingDetails.CreateNew();
            bank.AccountHolderName = "Anna Berg";
            bank.BankName = "Lone Star Bank";
            bank.AccountNumber = "123456789";
            bank.RoutingNumber = "11100002";
            var address = Validator.Default.Validate(bank);
            Assert.Equal("BankAddress", address.FieldName);
            Assert.Contains("Bank Address", address.ErrorMessage);

            // Empty Country, Region and City objects are enough to pass the address rule.
            bank.BankAddress = new Address { StreetAddress = "1 Main St", PostalCode = "78701", Country = new Country(), Region = new Region(), City = new City() };
            Assert.Equal("RoutingNumber", Validator.Default.Validate(bank).FieldName);
            bank.RoutingNumber = "111000025";
            Assert.True(Validator.Default.Validate(bank).IsValid);

            // A new budget without a name fails on its description. Once it is named, a planned
            // cost of 2,000,000 exceeds the 1,000,000 limit.
            var budget = AdditionalMoveBudget.CreateNew(101);
            Assert.Equal("The Description field is required for a cost.", Validator.Default.Validate(budget).ErrorMessage);
            budget.Name = "Deposit";
            budget.PlannedPrice = 2000000;
            Assert.Equal("Planned Cost amount must be between 0 and 1,000,000.", Validator.Default.Validate(budget).ErrorMessage);
        }

        [Fact]
        public async Task AnAddedTaskIsListedWithItsNewId()
        {
            await SignIn();
            var service = Get<ValdaZaService>();
            // NEW_TASK_ID marks the task as new. The returned task must carry a positive id, which
            // is then used to find it in the full list.
            var added = (await service.AddTask(new MyTask { MyTaskId = MyTask.NEW_TASK_ID, MoveId = 101, Name = "Change address", DueDate = DateTime.Today.AddDays(3) })).Result;
            Assert.True(added.MyTaskId > 0);

            var tasks = (await service.GetTasksAndMileStones()).Result.Tasks;
            Assert.Equal("Change address", tasks.Single(t => t.MyTaskId == added.MyTaskId).Name);
        }

        [Fact]
        public async Task ANearbySearchAfterGeocodingReturnsPlacesOfThatTypeAroundTheAddress()
        {
            await SignIn();
            var austin = new Address { StreetAddress = "2101 S Lamar Blvd", PostalCode = "78704", City = new City { CityName = "Austin" }, Region = new Region { RegionName = "Texas" }, Country = new Country { CountryName = "United States" } };
            // GetRestaurants exposes its places through Results, unlike the other calls here,
            // which return a single Result.
            var places = (await Get<ExploreLocationService>().GetRestaurants(austin)).Results.ToList();

            // Names are sorted before comparing, so the order in which the search returns the
            // places does not matter.
            Assert.Equal(new[] { "Barton Springs Taqueria", "Congress Avenue Kitchen" }, places.Select(p => p.Name).OrderBy(n => n));
            // Details are requested for the first place as returned, and AreDetailsLoaded must be
            // set on the result.
            var details = (await Get<ExploreLocationService>().GetItemDetails(places[0])).Result;
            Assert.True(details.AreDetailsLoaded);
        }
    }
}
