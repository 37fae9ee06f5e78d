/*
 * Tests of app start-up and navigation, each beginning with Harness.Start so storage and console
 * output start empty. They check which root page appears with and without a stored "apikey", that
 * the password eye icons toggle masking on both the sign-in and device configuration pages, and
 * that the ItemDetailPage route yields a page bound to an ItemDetailViewModel whose Text and
 * Description appear in its labels.
 */
using System.Linq;
using System.Threading.Tasks;
using BelmeMex.CustomRenderer;
using BelmeMex.ViewModels;
using BelmeMex.Views;
using FFImageLoading.Svg.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static BelmeMex.Tests.Harness;

namespace BelmeMex.Tests
{
    public class AppTests
    {
        [Fact]
        public async Task StartShowsSignInWithoutKeyAndDashboardWithStoredKey()
        {
            var navigation = Assert.IsType<NavigationPage>(Start().MainPage);
            Assert.IsType<LoginPage>(navigation.CurrentPage);
            Assert.Contains("Page: BelmeMex.Views.LoginPage", Output);

            // Writing a key under "apikey" and restarting with fresh: false, which keeps the
            // storage directory, must land on AppShell instead of the sign-in page.
            await SecureStorage.SetAsync("apikey", "stored-key");
            Assert.IsType<AppShell>(Start(fresh: false).MainPage);
            Assert.IsType<AboutPage>(ShownPage);
        }

        [Fact]
        public void PasswordEyeUnmasksThenMasksOnBothPages()
        {
            Start();
            Page login = ShownPage;
            Tap(login, "DEVICE CONFIGURATION");
            Page device = ShownPage;
            Assert.IsType<DeviceConfigurationPage>(device);
            foreach (Page page in new[] { login, device })
            {
                var password = page.FindByName<MyEntry>("password");
                var hide = page.FindByName<SvgCachedImage>("password_hide");
                var show = page.FindByName<SvgCachedImage>("password_show");
                // Each page starts masked with only the hide icon visible; two taps must return it
                // to exactly that state, so a toggle that works only once fails here.
                Assert.True(password.IsPassword && hide.IsVisible && !show.IsVisible);
                Tap(hide);
                Assert.True(!password.IsPassword && !hide.IsVisible && show.IsVisible);
                Tap(show);
                Assert.True(password.IsPassword && hide.IsVisible && !show.IsVisible);
            }
        }

        [Fact]
        public void ItemDetailPageReachedThroughItsRouteShowsItsViewModel()
        {
            Start();
            Application.Current.MainPage = new AppShell();
            var page = (ItemDetailPage)Routing.GetOrCreateContent(nameof(ItemDetailPage));
            var viewModel = (ItemDetailViewModel)page.BindingContext;
            // The view-model is changed after the page exists, so the labels pass only if they are
            // bound rather than filled once at creation.
            viewModel.Text = "GI-200";
            viewModel.Description = "Gateway in the hall";
            var texts = page.Descendants().OfType<Label>().Select(label => label.Text).ToList();
            Assert.Contains("GI-200", texts);
            Assert.Contains("Gateway in the hall", texts);
        }
    }
}
