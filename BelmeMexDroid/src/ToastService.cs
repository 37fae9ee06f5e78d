/*
 * Shows messages as short Android toasts on the application context, so no activity is needed.
 */
using Android.Widget;
using BelmeMex.Services;

namespace BelmeMex.Droid
{
    public class ToastService : IToastService
    {
        public void ShowToastShort(string message)
        {
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short).Show();
        }
    }
}
