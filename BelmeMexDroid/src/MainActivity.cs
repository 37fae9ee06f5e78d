/*
 * Starts the app on Android: initialises Xamarin.Forms, registers the IUtilities and IToastService
 * implementations for DependencyService, then loads App.
 */
using Android.App;
using Android.OS;
using BelmeMex.Services;
using Xamarin.Forms;

namespace BelmeMex.Droid
{
    [Activity(Label = "BelmeMex", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            // Registered before the app loads, so DependencyService.Get finds them whenever pages
            // call it.
            DependencyService.Register<IUtilities, Utilities>();
            DependencyService.Register<IToastService, ToastService>();
            LoadApplication(new App());
        }
    }
}
