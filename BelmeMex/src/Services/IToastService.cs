/*
 * Contract for showing a short message; Android's ToastService implements it.
 */
namespace BelmeMex.Services
{
    public interface IToastService
    {
        void ShowToastShort(string message);
    }
}
