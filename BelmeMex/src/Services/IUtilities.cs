/*
 * Platform check for whether the phone is on the named WiFi.
 */
namespace BelmeMex.Services
{
    public interface IUtilities
    {
        bool IsConnectedToSSID(string ssid);
    }
}
