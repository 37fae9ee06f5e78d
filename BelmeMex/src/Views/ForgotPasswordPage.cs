/*
 * Declares a content page with no content or behaviour of its own.
 */
using Xamarin.Forms;

namespace BelmeMex.Views
{
    public class ForgotPasswordPage : ContentPage
    {
    }
}
