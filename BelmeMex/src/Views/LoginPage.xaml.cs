/*
 * Code-behind for the sign-in screen: binds a container-resolved view model, toggles password
 * masking by swapping two tap targets, and pushes configuration or recovery pages.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelmeMex.ViewModels;

namespace BelmeMex.Views
{
	// Learn more about making custom code visible in the Xamarin.Forms previewer
	// by visiting https://aka.ms/xamarinforms-previewer
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        readonly LoginViewModel _ViewModel;
        public LoginPage()
        {
            // Must run first, because the lines below use the named controls it creates.
            InitializeComponent();
            _ViewModel = Startup.Resolve<LoginViewModel>();
            BindingContext = _ViewModel;
            password_show.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(OnPassword_showClicked)
            });
            password_hide.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(OnPassword_hideClicked)
            });
        }

        void OnPassword_hideClicked(object obj)
        {
            // Unmasks the text and swaps which target is visible, so only one of the pair shows
            // after each tap.
            password.IsPassword = false;
            password_show.IsVisible = true;
            password_hide.IsVisible = false;
        }

        void OnPassword_showClicked(object obj)
        {
            // Masks the text again, reversing the other handler.
            password.IsPassword = true;
            password_show.IsVisible = false;
            password_hide.IsVisible = true;
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Pushed onto the navigation stack, so going back returns here.
            await Navigation.PushAsync(new DeviceConfigurationPage());
        }

        async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ForgotPasswordPage());
        }
    }
}
