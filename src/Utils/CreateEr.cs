/*
 * Turns a string into a WPF QR code image. QRCoder builds the matrix at error-correction level Q
 * and draws a GDI+ bitmap, which is converted to a BitmapSource through a GDI handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace talbeno.Utils
{
    class CreateEr
    {
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        public static System.Windows.Media.ImageSource Create(string url)
        {
            using var qrGenerator = new QRCoder.QRCodeGenerator();
            using var qrCodeData = qrGenerator.CreateQrCode(url, QRCoder.QRCodeGenerator.ECCLevel.Q);
            using var qrCode = new QRCoder.QRCode(qrCodeData);
            // Each module is drawn 100 pixels square, so the image side is 100 times the module
            // count.
            using var qrCodeImage = qrCode.GetGraphic(100);
            var hBitmap = qrCodeImage.GetHbitmap();
            var bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                    hBitmap,
                                    IntPtr.Zero,
                                    System.Windows.Int32Rect.Empty,
                                    BitmapSizeOptions.FromEmptyOptions());
            // GetHbitmap allocates a GDI object that the garbage collector never frees. The pixels
            // were already copied into bitmapSource, so the handle is deleted before returning.
            DeleteObject(hBitmap);

            return bitmapSource;
        }
    }
}
