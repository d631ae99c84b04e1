/*
 * Checks that the app opens on the login screen, then the default sign-in reaches the main screen,
 * whose drawer names Anna Berg.
 */
using Xunit;

namespace PrineZa.Tests
{
    public class StartTests : DeviceTest
    {
        [Fact]
        public void TheAppStartsAndASeededUserSignsInToTheMainScreen()
        {
            Assert.Contains("LoginActivity", Phone.Screen);

            var screen = SignIn();
            Assert.Contains("MainActivity", screen);
            Assert.Contains("Anna Berg", Run("drawer"));
        }
    }
}
