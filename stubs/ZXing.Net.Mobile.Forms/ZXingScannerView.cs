// Stand-in for ZXing.Net.Mobile's camera scanner view: there is no camera, so DeliverScanResult
// raises OnScanResult with a result as the camera would after a scan.
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; }

        public bool IsAnalyzing { get; set; }

        public void DeliverScanResult(Result result)
        {
            if (IsAnalyzing)
            {
                OnScanResult?.Invoke(result);
            }
        }
    }
}
