/*
 * Signs the user in through the injected IApiService when LoginCommand runs. An "Error: " result,
 * or an exception turned into one, is shown as a toast and stops there. Any other result is taken
 * as the API key, kept in SessionDetails and SecureStorage together with the credentials, and the
 * app then switches to the shell.
 */
using System;
using BelmeMex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BelmeMex.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        readonly IApiService apiService;
        string username;
        string password;

        public LoginViewModel(IApiService apiService)
        {
            this.apiService = apiService;
            LoginCommand = new Command(OnLoginClicked);
        }

        public string Username
        {
            get => username;
            set => SetProperty(ref username, value);
        }

        public string Password
        {
            get => password;
            set => SetProperty(ref password, value);
        }

        public Command LoginCommand { get; }

        /// <summary>
        /// async void because it is a Command action; the try turns exceptions from Login into
        /// "Error: " text so they reach the toast path.
        /// </summary>
        async void OnLoginClicked()
        {
            string result;
            try
            {
                result = await apiService.Login(Username, Password);
            }
            catch (Exception ex)
            {
                result = "Error: " + ex.Message;
            }
            if (result.StartsWith("Error: "))
            {
                DependencyService.Get<IToastService>().ShowToastShort(result);
                return;
            }
            // The key opens the dashboard at the next start; AboutPage signs in to the web portal
            // with the stored username and password.
            SessionDetails.GetInstance().apikey = result;
            await SecureStorage.SetAsync("apikey", result);
            await SecureStorage.SetAsync("Username", Username);
            await SecureStorage.SetAsync("Password", Password);
            // Runs only after the three stores complete; replacing MainPage leaves the login page
            // for the shell.
            Application.Current.MainPage = new AppShell();
        }
    }
}
