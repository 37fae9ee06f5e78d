using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelmeMex.Services
{
    /// <summary>
    /// Shared settings and helpers. Each fixed address is read from an environment variable, with
    /// today's address as its default. Device calls report their progress with the
    /// "showHideProgressBar" message, sent by a Utilities.
    /// </summary>
    public class Utilities
    {
        public static bool isProduction = true;
        public static string lastError = "";
        static readonly HttpClient deviceClient = new HttpClient();

        public static string ApiUrl => Setting("BELMEMEX_API_URL", "https://dapi.portal.example/");
        public static string OrgUrl => Setting("BELMEMEX_ORG_URL", "http://192.168.1.8:9090");
        public static string LoginUrl => Setting("BELMEMEX_LOGIN_URL", "http://192.168.1.3:5000");
        public static string DeviceUrl => Setting("BELMEMEX_DEVICE_URL", "http://192.168.4.1");

        static string Setting(string name, string defaultValue)
        {
            return Environment.GetEnvironmentVariable(name) ?? defaultValue;
        }

        /// <summary>Puts separator after every interval characters, but not at the end.</summary>
        public static string InsertCharacterAtIntervals(string text, char separator, int interval)
        {
            for (int i = interval; i < text.Length; i += interval + 1)
            {
                text = text.Insert(i, separator.ToString());
            }
            return text;
        }

        /// <summary>
        /// Sends one request to the GI device and answers its reply, or null with lastError telling why.
        /// With deviceSsid set, nothing is sent unless the phone is on that WiFi.
        /// </summary>
        public static async Task<string> CallDevice(string pathAndQuery, string deviceSsid = null)
        {
            var sender = new Utilities();
            MessagingCenter.Send(sender, "showHideProgressBar", "true");
            string reply = null;
            if (deviceSsid != null && !DependencyService.Get<IUtilities>().IsConnectedToSSID(deviceSsid))
            {
                lastError = "Connect to the WiFi of device " + deviceSsid + " first";
            }
            else
            {
                try
                {
                    var response = await deviceClient.GetAsync(DeviceUrl.TrimEnd('/') + pathAndQuery);
                    string text = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        reply = text;
                        lastError = "success";
                    }
                    else
                    {
                        lastError = "Device answered " + (int)response.StatusCode + ": " + text;
                    }
                }
                catch (Exception ex)
                {
                    lastError = ex.Message;
                }
            }
            MessagingCenter.Send(sender, "showHideProgressBar", "false");
            return reply;
        }
    }
}
