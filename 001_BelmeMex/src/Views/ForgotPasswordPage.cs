using Xamarin.Forms;

namespace BelmeMex.Views
{
    public class ForgotPasswordPage : ContentPage
    {
        public ForgotPasswordPage()
        {
            Title = "Forgot Password";
        }
    }
}
