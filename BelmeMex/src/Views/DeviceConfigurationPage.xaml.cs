/*
 * A Xamarin.Forms page where the user enters a device serial number, Wi‑Fi SSID and password,
 * either by typing or by scanning a QR code. The constructor resolves and binds the view model,
 * gives it this page, subscribes to progress messages and wires tap gestures for password masking.
 * On every appearance the fields and progress indicators are reset and the scanner is hidden;
 * StartQRCodeScan toggles it. A scan result is routed by its content to the Wi‑Fi or serial
 * parser, which write directly into the entry controls, and scanning stops after each result.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using BelmeMex.CustomRenderer;
using BelmeMex.Services;
using BelmeMex.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace BelmeMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceConfigurationPage : ContentPage
    {
        private readonly DevicesConfigViewModel _ViewModel;
        public DeviceConfigurationPage()
        {
            InitializeComponent();
            _ViewModel = Startup.Resolve<DevicesConfigViewModel>();

            this.BindingContext = _ViewModel;
            // The view model keeps a reference to this page, so it can reach the page's public
            // members.
            _ViewModel.SetPageObject(this);


            // Only messages sent by Utilities reach this handler; the string argument "true" shows
            // the progress frame and any other value ends it.
            MessagingCenter.Subscribe<Utilities, string>(this, "showHideProgressBar", async (sender, arg) =>
            {
                await showHideProgressBar(arg); });


            // The two icons swap visibility on each tap, so only one is shown; tapping
            // password_show masks the entry and tapping password_hide reveals it.
            this.password_show.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(OnPassword_showClicked)
            });
            this.password_hide.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(OnPassword_hideClicked)
            });
            this.editDetailsView.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(OnEditorViewClicked)
            });

            // Starting hidden means the first StartQRCodeScan() call without an argument shows the
            // scanner.
            scannerView.IsVisible = false;

        }

        private void OnEditorViewClicked(object obj)
        {
            
        }

        private void OnPassword_hideClicked(object obj)
        {
            this.password.IsPassword = false;
            password_show.IsVisible = true;
            password_hide.IsVisible = false;
        }

        private void OnPassword_showClicked(object obj)
        {
            this.password.IsPassword = true;
            password_show.IsVisible = false;
            password_hide.IsVisible = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            activityIndicatorBar.IsRunning = false;
            activityIndicatorBar.IsVisible = false;
            activityIndicatorError.IsVisible = false;
            activityIndicatorFram.IsVisible = false;
            // showHideProgressBar compares lastError with "success" when progress ends, so this
            // resets the previous run's outcome.
            Utilities.lastError = "";

            // Passing true hides and stops the scanner whatever its current state.
            this.StartQRCodeScan(true);
            GISNo.Text = "";
            SSID.Text = "";
            password.Text = "";
            _ViewModel.initVariables();

        }
        public void StartQRCodeScan( bool isStop =false)
        {
            // Either condition hides the scanner; with no argument the call toggles, e.g. hidden
            // and isStop false gives visible and analyzing.
            if (scannerView.IsVisible | isStop)
            {
                scannerView.IsVisible = false;
                scannerView.IsAnalyzing = false;
            }
            else
            {
                //if qr codescanner false then make it true
                scannerView.IsVisible = true;
                scannerView.IsAnalyzing = true;
            }
        }

        private async void HandleScanResult(ZXing.Result result)
        {

            // Control updates below are marshalled onto the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if ((result != null) && (!String.IsNullOrEmpty(result.Text)))
                {
                    // Wi‑Fi QR codes carry fields such as S (SSID) and P (password) after this
                    // prefix.
                    if (result.Text.StartsWith("WIFI:")) 
                    {
                        parseWiFiDetails(result.Text);
                    }
                    else if (result.Text.Contains(",http")) //Reading Machine key from QR code. 
                    {
                        parseMKey(result.Text);
                    }
                    else
                    {

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            DependencyService.Get<IToastService>().ShowToastShort("Invalid QR Code ");
                        });
                    }

                }
                // Scanning is stopped after every result, including empty, null and invalid ones.
                StartQRCodeScan(true);

            });
        }

        private void parseMKey(string sno)
        {
            string[] split = sno.Split(',');  //Splitting with comma since machine key is in QR code as  serialNo,mkey

            // Content with no comma has nothing to read, and a first field that is not 16
            // characters after trimming leaves GISNo unchanged.
            if (split.Length > 1)
            {
                if (split[0].Trim().Length == 16)
                {
                    string val = Utilities.InsertCharacterAtIntervals(split[0].Trim(), '-', 4);
                    GISNo.Text = val;
                }

            }
        }
        /// <summary>
        /// Writes a serial into GISNo from outside the page, bypassing the 16‑character check in
        /// parseMKey.
        /// </summary>
        public void UpdateMkeyOnUI(string mk)
        {
            GISNo.Text = mk;
        }
        private void parseWiFiDetails(string qrCodeContent)
        {
            // Remove "WIFI:" prefix
            qrCodeContent = qrCodeContent.Replace("WIFI:", "");

            // Split the QR code content by ";" delimiter
            string[] components = qrCodeContent.Split(';');

            // Iterate over the components
            foreach (string component in components)
            {
                // Split each component at its first ":" delimiter, so a value may hold ':' too
                string[] keyValue = component.Split(new[] { ':' }, 2);

                // Check if the component has key-value pair
                if (keyValue.Length == 2)
                {
                    // Extract key and value
                    string key = keyValue[0];
                    // For "WIFI:T:WPA;S:Home;P:a:b;;" the parts are "T:WPA", "S:Home", "P:a:b" and
                    // two empty strings; the empty ones have no colon and are skipped, T is
                    // ignored, and P yields "a:b".
                    string value = keyValue[1];

                    // Check for specific keys
                    if (key == "S")
                    {
                        SSID.Text = value;
                    }
                    else if (key == "P")
                    {
                        password.Text = value;
                    }
                }
            }
        }


        async Task showHideProgressBar(string argument) =>
                  Device.BeginInvokeOnMainThread(() =>
                  {
                      // Any argument other than exactly "true" is handled as the end of an
                      // operation.
                      if (argument.Equals("true"))
                      {
                          activityIndicatorFram.IsVisible = true;
                          activityIndicatorBar.IsRunning = true;
                          activityIndicatorBar.IsVisible = true;
                          activityIndicatorError.IsVisible = false;
                      }
                      else
                      {
                          activityIndicatorBar.IsRunning = false;
                          activityIndicatorBar.IsVisible = false;
                          // On failure the frame stays visible and shows the error text; only
                          // "success" hides the frame and shows a toast.
                          if (!Utilities.lastError.Equals("success"))
                          {
                              activityIndicatorError.IsVisible = true;
                              activityIndicatorError.Text = Utilities.lastError;
                          }
                          else
                          {
                              activityIndicatorError.IsVisible = false;
                              activityIndicatorFram.IsVisible = false;
                              DependencyService.Get<IToastService>().ShowToastShort("Success ");
                          }
                      }
                  });
    }

}
