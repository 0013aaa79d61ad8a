using System;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace talbeno.Utils
{
    class CreateEr
    {
        public static System.Windows.Media.ImageSource Create(string url)
        {
            var qrGenerator = new QRCoder.QRCodeGenerator();
            var qrCodeData = qrGenerator.CreateQrCode(url, QRCoder.QRCodeGenerator.ECCLevel.Q);
            var qrCode = new QRCoder.QRCode(qrCodeData);
            var qrCodeImage = qrCode.GetGraphic(100);
            var hBitmap = qrCodeImage.GetHbitmap();
            var ss = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                    hBitmap,
                                    IntPtr.Zero,
                                    System.Windows.Int32Rect.Empty,
                                    BitmapSizeOptions.FromEmptyOptions());

            return ss;
        }
    }
}
