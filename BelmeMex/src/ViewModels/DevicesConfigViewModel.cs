/*
 * Backs the device configuration page, sending each command as one request to the GI device
 * through Utilities.CallDevice. Replies feed back in three ways: the serial goes to the page
 * through UpdateMkeyOnUI, the router name and password go into bound properties, and the rest
 * leave their outcome only in Utilities.lastError. SetPageObject must run before the scan or
 * serial commands, which call into the page.
 */
using BelmeMex.Services;
using BelmeMex.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BelmeMex.ViewModels
{
    /// <summary>
    /// Talks to the GI device on its own WiFi through Utilities.CallDevice, which shows the page's
    /// progress frame and sets Utilities.lastError.
    /// </summary>
    public class DevicesConfigViewModel : BaseViewModel
    {
        const string HelpVideoUrl = "https://portal.example/Academy/GIConfigurationVideo";
        DeviceConfigurationPage page;
        string machineKey;
        string routerName;
        string routerPassword;

        public DevicesConfigViewModel()
        {
            // page stays null until SetPageObject hands it in.
            StartQRCodeScan = new Command(() => page.StartQRCodeScan());
            ConfigureClicked = new Command(async () =>
            {
                // Drops the dashes shown on screen, e.g. "ABCD-EFGH" becomes "ABCDEFGH"; the bare
                // serial is also passed as the device's WiFi name, so CallDevice sends nothing
                // unless the phone is on that network.
                string serial = (MachineKey ?? "").Replace("-", "");
                await Utilities.CallDevice("/configure?sno=" + serial + "&ssid=" + System.Uri.EscapeDataString(RouterName ?? "")
                    + "&pwd=" + System.Uri.EscapeDataString(RouterPassword ?? ""), serial);
            });
            ShowSNo = new Command(async () =>
            {
                string serial = await Utilities.CallDevice("/sno");
                if (serial != null)
                {
                    // Trims and groups in fours, e.g. "ABCDEFGHIJ" becomes "ABCD-EFGH-IJ"; a
                    // failed call gives null and the shown key stays.
                    page.UpdateMkeyOnUI(Utilities.InsertCharacterAtIntervals(serial.Trim(), '-', 4));
                }
            });
            // A failed call gives null, so ?? keeps the current value instead of blanking it; the
            // password command below works the same way.
            ShowRName = new Command(async () => RouterName = await Utilities.CallDevice("/ssid") ?? RouterName);
            ShowRPass = new Command(async () => RouterPassword = await Utilities.CallDevice("/pwd") ?? RouterPassword);
            RebootClick = new Command(async () => await Utilities.CallDevice("/reboot"));
            FactoryReset = new Command(async () => await Utilities.CallDevice("/reset"));
            playVideoClicked = new Command(async () => await Launcher.OpenAsync(HelpVideoUrl));
        }

        public string MachineKey
        {
            get => machineKey;
            set => SetProperty(ref machineKey, value);
        }

        public string RouterName
        {
            get => routerName;
            set => SetProperty(ref routerName, value);
        }

        public string RouterPassword
        {
            get => routerPassword;
            set => SetProperty(ref routerPassword, value);
        }

        public Command StartQRCodeScan { get; }
        public Command ConfigureClicked { get; }
        public Command ShowSNo { get; }
        public Command ShowRName { get; }
        public Command ShowRPass { get; }
        public Command RebootClick { get; }
        public Command FactoryReset { get; }
        public Command playVideoClicked { get; }

        public void SetPageObject(DeviceConfigurationPage page)
        {
            this.page = page;
        }

        public void initVariables()
        {
            MachineKey = "";
            RouterName = "";
            RouterPassword = "";
        }
    }
}
