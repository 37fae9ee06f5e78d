using BelmeMex.Services;
using BelmeMex.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelmeMex
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            DependencyService.Register<MockDataStore>();
            Startup.ConfigureServices();
            retriveKey();
            if (!string.IsNullOrEmpty(SessionDetails.GetInstance().apikey))
            {
                MainPage = new AppShell();
            }
            else
            {
                MainPage = new NavigationPage(new LoginPage());
            }
        }

        private async void retriveKey()
        {
            try
            {
                SessionDetails sessionDetails = SessionDetails.GetInstance();
                var result = await Xamarin.Essentials.SecureStorage.GetAsync("apikey");
                sessionDetails.apikey = result;
            }
            catch 
            {
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
