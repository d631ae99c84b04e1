using System;
using System.Globalization;
using AndroidDevice;
using TelvoliaApi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrineZa.Tests
{
    // A job run the way a person runs it: a fresh backend stand-in and a fresh app on the device
    public abstract class DeviceTest : IDisposable
    {
        /// <summary>
        /// Started in the field initializer, so its Url is ready before the constructor body runs.
        /// </summary>
        protected readonly Backend Api = Backend.Start();
        protected readonly Device Phone;

        protected DeviceTest()
        {
            // Set before the app starts so that it reaches this test's backend. Like the culture
            // below, it is process-wide, which is why tests never run in parallel.
            Environment.SetEnvironmentVariable("PRINEZA_API_URL", Api.Url);
            Phone = Device.Start();
        }

        // runs the commands and returns the screen after the last one
        protected string Run(params string[] commands)
        {
            // With no commands, the screen already shown is returned.
            var screen = Phone.Screen;
            foreach (var command in commands)
            {
                screen = Phone.Run(command);
            }
            return screen;
        }

        // runs the commands on a phone whose numbers have a decimal comma
        protected string RunInGerman(params string[] commands)
        {
            // Reset in finally so that a failing command cannot leave the next test on German
            // numbers.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                return Run(commands);
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        protected string SignIn(string user = "anna.berg", string password = "Welcome1!")
        {
            return Run("type input_username " + user, "type input_password " + password, "tap btn_login");
        }

        public void Dispose()
        {
            Phone.Dispose();
            Api.Dispose();
        }
    }
}
