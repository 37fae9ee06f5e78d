/*
 * Hosts the portal in a WebView that reopens the last visited URL or else the dashboard. It shows
 * a loading or offline screen on each navigation and cancels links to other hosts. After the first
 * load of the home page, it fills in and submits the login form with stored credentials. Every
 * completed navigation is saved so the next page instance can restore it.
 */
using BelmeMex.Services;
using System;
using System.Text.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelmeMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        /// <summary>
        /// Limits the credential fill-in to one attempt per page instance.
        /// </summary>
        private bool sessionLoginAttempeted;
        bool sessionLoginSuccess;
        string host_base_url = "https://portal.example";

        public AboutPage()
        {
            
            InitializeComponent();
            if (Utilities.isProduction)
            {
                host_base_url = "https://portal.example";
            }
            else {
                host_base_url = "https://dev.portal.example";
            }
            // This is async void, so the constructor returns before the source is set.
            loadLastURL();
            sessionLoginAttempeted = false;
        }
        async void loadLastURL() {
            String url = null;
            try
            {
                // Storage errors are swallowed, and an empty result falls back to the dashboard
                // URL.
                url = await SecureStorage.GetAsync("lastURL");
            }
            catch
            {
            }
            if (!String.IsNullOrEmpty(url))
            {
                webView.Source = url;
            }
            else {
                webView.Source = host_base_url + "/Academy/Dashboard?ATId=2002";
            }
        }
        void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Without internet access, the navigation is cancelled and the offline message stays
            // on screen.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                loadingScreen.IsVisible = true;
                webView.IsVisible = false;
                loadingLable.Text = "No Internet";
                loadingLable.TextColor = Color.Red;
                loadingActivity.IsRunning = false;

                e.Cancel = true;
                return;
            }
            else
            {
                loadingScreen.IsVisible = true;
                webView.IsVisible = false;
                loadingLable.Text = "Loading ....";
                loadingLable.TextColor = Color.Blue;
                loadingActivity.IsRunning = true;
                
            }
            // The loading screen is already shown at this point, so a blocked link has to restore
            // the WebView itself.
            if (ShouldBlockUrl(e.Url))
            {
                e.Cancel = true;
                loadingScreen.IsVisible = false;
                webView.IsVisible = true;
                loadingActivity.IsRunning = false;
                DependencyService.Get<IToastService>().ShowToastShort("This link will not work here");
            }
        }

        bool ShouldBlockUrl(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || String.IsNullOrEmpty(uri.Host))
            {
                return true;
            }
            string host = uri.Host;
            return !(host.Equals("portal.example", StringComparison.OrdinalIgnoreCase)
                || host.EndsWith(".portal.example", StringComparison.OrdinalIgnoreCase));
        }

        bool IsHomePage(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || !Uri.TryCreate(host_base_url, UriKind.Absolute, out Uri baseUri))
            {
                return false;
            }
            // Scheme, host and port must match the base URL. The path check is case-sensitive, so
            // "/Home/Index" matches but "/home" does not.
            return String.Equals(uri.GetLeftPart(UriPartial.Authority), baseUri.GetLeftPart(UriPartial.Authority), StringComparison.OrdinalIgnoreCase)
                && uri.AbsolutePath.StartsWith("/Home", StringComparison.Ordinal);
        }
        async void OnWebViewNavigated(object sender, WebNavigatedEventArgs e)
        {
            loadingScreen.IsVisible = false;
            webView.IsVisible = true;
            loadingLable.Text = "Done";
            loadingLable.TextColor = Color.Blue;
            loadingActivity.IsRunning = false;
            if (IsHomePage(e.Url) && !sessionLoginAttempeted)
            {
                sessionLoginAttempeted = true;
                String username = null;
                String password = null;
                try
                {
                    username = await SecureStorage.GetAsync("Username");
                    password = await SecureStorage.GetAsync("Password");
                }
                catch
                {
                }
                if (!String.IsNullOrEmpty(username) && !String.IsNullOrEmpty(password))
                {
                    // JsonSerializer.Serialize writes each value as a quoted JavaScript string
                    // literal, so any quotes inside it are escaped within the script.
                    String js = "document.getElementById('UserName').value=" + JsonSerializer.Serialize(username) + ";document.getElementById('Password').value=" + JsonSerializer.Serialize(password) + ";document.forms[0].submit();";
                    await webView.EvaluateJavaScriptAsync(js);
                }
            }
            else if (!IsHomePage(e.Url) && e.Url.Contains("?ATId="))
            {
                // Reaching a non-home page with an ATId query after the attempt is treated as a
                // successful login.
                if (sessionLoginAttempeted) sessionLoginSuccess = true;
            }
            // This call sits outside any try block, so a storage failure here escapes the async
            // void handler.
            await SecureStorage.SetAsync("lastURL", e.Url);

        }
    }
}
