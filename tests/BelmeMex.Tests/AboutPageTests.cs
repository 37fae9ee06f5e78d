/*
 * Checks how the signed-in start page behaves through its web view. The tests cover the address it
 * opens first and stores as lastURL, and the reopening of the last address on a later start. They
 * also cover the cancelling of navigations to other hosts or without network, and the single
 * sign-in script the portal's home page gets from the stored credentials. Each test begins signed
 * in through StartSignedIn.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static BelmeMex.Tests.Harness;

namespace BelmeMex.Tests
{
    public class AboutPageTests
    {
        const string Dashboard = "https://portal.example/Academy/Dashboard?ATId=2002";

        static async Task<WebView> StartSignedIn()
        {
            // Starting once and again with fresh: false lets the second start find the key stored
            // between them, as after a sign-in.
            Start();
            await SecureStorage.SetAsync("apikey", "stored-key");
            Start(fresh: false);
            return ShownPage.FindByName<WebView>("webView");
        }

        [Fact]
        public async Task FirstStartOpensTheDashboardAndLaterStartsReopenTheLastAddress()
        {
            var webView = await StartSignedIn();
            Assert.Contains("Navigating: " + Dashboard, Output);
            Assert.Equal(Dashboard, await SecureStorage.GetAsync("lastURL"));

            // Only the Source changes before the restart, so the test expects the page to save
            // each address it navigates to.
            webView.Source = "https://portal.example/Academy/Courses?ATId=2002";
            Start(fresh: false);
            Assert.Contains("Navigating: https://portal.example/Academy/Courses?ATId=2002", Output);
        }

        [Fact]
        public async Task OtherHostsAndNoNetworkCancelTheNavigation()
        {
            var webView = await StartSignedIn();
            webView.Source = "https://evilportal.example/";
            Assert.Contains("Toast: This link will not work here", Output);
            Assert.True(webView.IsVisible && !ShownPage.FindByName<StackLayout>("loadingScreen").IsVisible);

            Connectivity.NetworkAccess = NetworkAccess.None;
            webView.Source = "https://portal.example/Academy/Courses?ATId=2002";
            Assert.Equal("No Internet", ShownPage.FindByName<Label>("loadingLable").Text);
            // The stored lastURL still being the dashboard shows that a navigation cancelled for
            // lack of network is not saved.
            Assert.Equal(Dashboard, await SecureStorage.GetAsync("lastURL"));
        }

        [Fact]
        public async Task HomePageIsSignedInOnceWithTheStoredCredentials()
        {
            var webView = await StartSignedIn();
            // The quote and backslash need escaping; the asserts expect each value exactly as
            // JsonSerializer writes it.
            await SecureStorage.SetAsync("Username", "demo\"user");
            await SecureStorage.SetAsync("Password", "p'w\\d");
            var scripts = new List<string>();
            ((IWebViewController)webView).EvaluateJavaScriptRequested += script =>
            {
                scripts.Add(script);
                return Task.FromResult("null");
            };

            // Two home addresses in a row must still give a single script, so the sign-in runs
            // once.
            RunAndSettle(() =>
            {
                webView.Source = "https://portal.example/Home";
                webView.Source = "https://portal.example/Home/Index";
            });
            string script = Assert.Single(scripts);
            Assert.Contains("UserName", script);
            Assert.Contains("value=" + JsonSerializer.Serialize("demo\"user"), script);
            Assert.Contains("value=" + JsonSerializer.Serialize("p'w\\d"), script);
            Assert.Contains("submit()", script);
        }
    }
}
