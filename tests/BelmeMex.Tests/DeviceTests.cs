/*
 * Tests of DeviceConfigurationPage, reached by tapping "DEVICE CONFIGURATION" on the sign-in page.
 * QR results must fill the SSID, password or GISNo fields, or toast "Invalid QR Code", and each
 * must hide and stop the scanner. Configure must show an error naming the serial while
 * STANDIN_WIFI_SSID reports another network, and send the router settings only once it matches the
 * serial. The read buttons, factory reset and info icon are checked against the server Store and
 * console output.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BelmeMex.CustomRenderer;
using BelmeMex.Views;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xunit;
using ZXing;
using ZXing.Net.Mobile.Forms;
using static BelmeMex.Tests.Harness;

namespace BelmeMex.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// A sixteen-digit serial; the page is expected to show it as four groups of four digits
        /// joined by hyphens, 8001-2400-1563-0042.
        /// </summary>
        const string Serial = "8001240015630042";

        static DeviceConfigurationPage OpenFromLoginPage()
        {
            Start();
            Tap(ShownPage, "DEVICE CONFIGURATION");
            return Assert.IsType<DeviceConfigurationPage>(ShownPage);
        }

        static string Text(Page page, string name)
        {
            return page.FindByName<Entry>(name).Text;
        }

        /// <summary>
        /// Returns the first SVG image whose source URI contains the name, ignoring case; an image
        /// whose Source is not a UriImageSource throws on the cast.
        /// </summary>
        static SvgCachedImage Icon(Page page, string name)
        {
            return page.Descendants().OfType<SvgCachedImage>()
                .First(image => ((UriImageSource)image.Source).Uri.ToString().Contains(name, StringComparison.OrdinalIgnoreCase));
        }

        [Fact]
        public void QrResultsFillTheFieldsAndStopTheScanner()
        {
            var page = OpenFromLoginPage();
            var scanner = page.FindByName<ZXingScannerView>("scannerView");
            var qrIcon = Icon(page, "icon_qr");

            // The payloads cover a Wi-Fi QR code whose password holds a colon, a serial followed
            // by a comma and a URL, and plain text; the assertions expect "s3:cret" kept whole,
            // the serial split into hyphenated groups, and an invalid-code toast for "hello".
            foreach (string payload in new[] { "WIFI:S:HomeNet;T:WPA;P:s3:cret;;", Serial + ",https://portal.example/k", "hello" })
            {
                Tap(qrIcon);
                Assert.True(scanner.IsVisible && scanner.IsAnalyzing);
                scanner.DeliverScanResult(new Result(payload, null, null, BarcodeFormat.QR_CODE));
                Assert.False(scanner.IsVisible || scanner.IsAnalyzing);
            }
            Assert.Equal("HomeNet", Text(page, "SSID"));
            Assert.Equal("s3:cret", Text(page, "password"));
            Assert.Equal("8001-2400-1563-0042", Text(page, "GISNo"));
            Assert.Contains("Toast: Invalid QR Code", Output);
        }

        [Fact]
        public async Task ConfigureSendsTheRouterOnlyOnTheDevicesWiFi()
        {
            // Router settings are cleared first so the later checks can tell whether Configure
            // sent them.
            Store.RouterSsid = Store.RouterPassword = "";
            var page = OpenFromLoginPage();
            page.FindByName<NumericEntry>("GISNo").Text = "8001-2400-1563-0042";
            page.FindByName<MyEntry>("SSID").Text = "HomeNet";
            page.FindByName<MyEntry>("password").Text = "s3cret";
            var frame = page.FindByName<Frame>("activityIndicatorFram");
            var error = page.FindByName<Label>("activityIndicatorError");

            Environment.SetEnvironmentVariable("STANDIN_WIFI_SSID", "CafeGuest");
            Tap(page, "CONFIGURE");
            await WaitUntil(() => error.IsVisible);
            Assert.True(frame.IsVisible);
            Assert.Contains(Serial, error.Text);
            // While the phone reports a different Wi-Fi, the server must not have received the
            // router SSID.
            Assert.Equal("", Store.RouterSsid);

            // Setting the reported SSID to the serial makes the phone appear joined to the
            // device's own network; the finally block clears the variable so other tests see no
            // override.
            Environment.SetEnvironmentVariable("STANDIN_WIFI_SSID", Serial);
            try
            {
                Tap(page, "CONFIGURE");
                await WaitUntil(() => Output.Contains("Toast: Success"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("STANDIN_WIFI_SSID", null);
            }
            Assert.False(frame.IsVisible);
            Assert.Equal(("HomeNet", "s3cret"), (Store.RouterSsid, Store.RouterPassword));
        }

        [Fact]
        public async Task ButtonsReadTheDeviceFactoryResetForgetsTheRouterAndInfoOpensTheVideo()
        {
            Store.RouterSsid = "Office";
            Store.RouterPassword = "0ff1ce";
            var page = OpenFromLoginPage();

            Tap(page, "Show Sno");
            await WaitUntil(() => Text(page, "GISNo") == "8001-2400-1563-0042");
            Tap(page, "Show SSID");
            await WaitUntil(() => Text(page, "SSID") == "Office");
            Tap(page, "Show Pass");
            await WaitUntil(() => Text(page, "password") == "0ff1ce");
            Tap(page, "Factory Reset");
            // Factory reset is judged on the server Store, where both router values must become
            // empty.
            await WaitUntil(() => Store.RouterSsid == "" && Store.RouterPassword == "");
            Tap(Icon(page, "icon_info"));
            Assert.Contains("Open: https://", Output);
        }
    }
}
