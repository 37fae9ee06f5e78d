/*
 * Sets up the app at startup. It registers the data store and services, then loads a stored API
 * key from secure storage into the shared SessionDetails instance. If a key is present it opens
 * the shell; otherwise it opens a login page inside a navigation stack.
 */
using BelmeMex.Services;
using BelmeMex.Views;
using System.Threading.Tasks;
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
            // Blocks until the key lookup finishes, so MainPage is chosen from a filled session.
            retriveKey().Wait();
            if (!string.IsNullOrEmpty(SessionDetails.GetInstance().apikey))
            {
                MainPage = new AppShell();
            }
            else
            {
                MainPage = new NavigationPage(new LoginPage());
            }
        }

        private async Task retriveKey()
        {
            try
            {
                SessionDetails sessionDetails = SessionDetails.GetInstance();
                // ConfigureAwait(false) resumes off the UI context that the blocking Wait holds;
                // lookup errors are swallowed below.
                var result = await Xamarin.Essentials.SecureStorage.GetAsync("apikey").ConfigureAwait(false);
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
