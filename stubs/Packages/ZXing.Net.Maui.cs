// Stands in for the NuGet packages ZXing.Net.Maui and ZXing.Net.Maui.Controls (not served here): a
// small stand-in written from the app's calls. There is no camera: a host
// delivers a scanned code with CameraBarcodeReaderView.SimulateScan (the host's `scan CODE`).
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using ZXing.Net.Maui;

namespace ZXing.Net.Maui
{
    public class BarcodeResult
    {
        public BarcodeResult(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }

    public class BarcodeDetectionEventArgs : EventArgs
    {
        public BarcodeDetectionEventArgs(BarcodeResult[] results)
        {
            Results = results;
        }

        public BarcodeResult[] Results { get; }
    }
}

namespace ZXing.Net.Maui.Controls
{
    public class CameraBarcodeReaderView : View
    {
        public event EventHandler<BarcodeDetectionEventArgs> BarcodesDetected;

        /// <summary>While false, no codes are reported.</summary>
        public bool IsDetecting { get; set; } = true;

        public bool IsTorchOn { get; set; }

        /// <summary>
        /// The camera sees <paramref name="code"/>: raises BarcodesDetected with it, on the calling
        /// thread. Returns false, and raises nothing, while IsDetecting is false.
        /// </summary>
        public bool SimulateScan(string code)
        {
            if (!IsDetecting)
            {
                return false;
            }

            BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs(new[] { new BarcodeResult(code) }));
            return true;
        }
    }

    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
    }
}
