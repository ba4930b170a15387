/*
 * Decodes a scanned image, given as raw bytes or as a Base64 string, and records its pixel size.
 * It then cuts the image into six vertical strips of equal width and saves each strip as PNG
 * bytes. Both constructors slice in the same way through PngEncode, which encodes and then
 * disposes each cloned strip. TiffEncoded keeps a Base64 copy of the input only when returnTiff is
 * true. Decoding errors are caught and logged, so a failed object is still returned, holding
 * whatever properties were set before the failure.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GARDAREN.ZALVATIA.Devices.Tracing.Library;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit;
using Bitmap = System.Drawing.Bitmap;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    public class Image
    {
        private const string LogMessagePrefix = "Image";

        /// <summary>
        /// Builds the image from raw bytes. The numbered Information entries trace how far the
        /// steps got, which the Critical entry in the catch does not say.
        /// </summary>
        public Image(byte[] data, bool returnTiff)
        {
            AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 1");
            try
            {
                AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 2");

                AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 3");

                // ImageConverter turns the byte array into an Image, which is then copied into a
                // new Bitmap so that Clone and PixelFormat are available. Both are disposed when
                // the using block ends, after all six slices have been encoded.
                var ic = new ImageConverter();

                AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 3a");

                System.Drawing.Image img = (System.Drawing.Image)ic.ConvertFrom(data);

                AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 3b");

                using (img)
                using (var bitmap = new Bitmap(img))
                {
                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 4");

                    // break apart data
                    PixelHeight = bitmap.Height;

                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 5");
                    PixelWidth = bitmap.Width;

                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 6");
                    if (returnTiff)
                    {
                        AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 7");
                        // This is the Base64 of the input bytes as given, not of a re-encoded
                        // image.
                        TiffEncoded = Convert.ToBase64String(data);

                        AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 8");
                    }

                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 9");
                    // Integer division drops the remainder. For a width of 1203, each strip is 200
                    // pixels wide and the six strips cover columns 0 to 1199, so the rightmost 3
                    // columns are in no strip.
                    int imageSliceWidth = PixelWidth/6;

                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 10");
                    var pxFormat = bitmap.PixelFormat;

                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 11");
                    // Each strip starts at a multiple of the slice width, spans the full height
                    // and keeps the source pixel format.
                    PngByteArraySlice1 =
                        PngEncode(bitmap.Clone(new RectangleF(0, 0, imageSliceWidth, PixelHeight), pxFormat));

                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 12");
                    PngByteArraySlice2 =
                        PngEncode(bitmap.Clone(new RectangleF(imageSliceWidth, 0, imageSliceWidth, PixelHeight),
                            pxFormat));

                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 13");
                    PngByteArraySlice3 =
                        PngEncode(bitmap.Clone(
                            new RectangleF(imageSliceWidth*2, 0, imageSliceWidth, PixelHeight), pxFormat));

                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 14");
                    PngByteArraySlice4 =
                        PngEncode(bitmap.Clone(
                            new RectangleF(imageSliceWidth*3, 0, imageSliceWidth, PixelHeight), pxFormat));

                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 15");
                    PngByteArraySlice5 =
                        PngEncode(bitmap.Clone(
                            new RectangleF(imageSliceWidth*4, 0, imageSliceWidth, PixelHeight), pxFormat));

                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 16");
                    PngByteArraySlice6 =
                        PngEncode(bitmap.Clone(
                            new RectangleF(imageSliceWidth*5, 0, imageSliceWidth, PixelHeight), pxFormat));

                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 17");
                }
            }
            catch (Exception ex)
            {
                // The constructor does not rethrow: properties it had not reached keep their
                // defaults (null arrays, zero sizes), and the log records the input length.
                AppLog.Log(TraceEventType.Critical, LogMessagePrefix,
                    string.Format("Error in TiffDecoding from image. Buffer Size: '{0}'.  Exception: {1}",
                        data.Length, ex.ToString()));
            }

            AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In Image 18");
        }

        /// <summary>
        /// Builds the image from a Base64 string. TiffEncoded is set before decoding, so it is kept
        /// even when the string fails to decode.
        /// </summary>
        public Image(string tiffEncoded, bool returnTiff)
        {
            if (returnTiff)
            {
                TiffEncoded = tiffEncoded;
            }

            try
            {
                // Throws FormatException on invalid Base64, which the catch below logs.
                byte[] data = Convert.FromBase64String(tiffEncoded);

                // GDI+ needs the source stream to stay open for the whole life of an image read
                // from it, so the stream's using encloses the image's.
                using (var mss = new MemoryStream(data))
                using (var img = System.Drawing.Image.FromStream(mss))
                {
                    // break apart data
                    PixelHeight = img.Height;
                    PixelWidth = img.Width;
                    // The decoded image itself is cast and sliced here, without the extra Bitmap
                    // copy the byte-array constructor makes. If the decoded image is not a Bitmap,
                    // the cast throws InvalidCastException, which the catch logs.
                    var bitmap = (Bitmap)img;

                    int imageSliceWidth = PixelWidth/6;
                    var pxFormat = bitmap.PixelFormat;

                    PngByteArraySlice1 =
                        PngEncode(bitmap.Clone(new RectangleF(0, 0, imageSliceWidth, PixelHeight), pxFormat));
                    PngByteArraySlice2 =
                        PngEncode(bitmap.Clone(new RectangleF(imageSliceWidth, 0, imageSliceWidth, PixelHeight),
                            pxFormat));
                    PngByteArraySlice3 =
                        PngEncode(bitmap.Clone(
                            new RectangleF(imageSliceWidth * 2, 0, imageSliceWidth, PixelHeight), pxFormat));
                    PngByteArraySlice4 =
                        PngEncode(bitmap.Clone(
                            new RectangleF(imageSliceWidth * 3, 0, imageSliceWidth, PixelHeight), pxFormat));
                    PngByteArraySlice5 =
                        PngEncode(bitmap.Clone(
                            new RectangleF(imageSliceWidth * 4, 0, imageSliceWidth, PixelHeight), pxFormat));
                    PngByteArraySlice6 =
                        PngEncode(bitmap.Clone(
                            new RectangleF(imageSliceWidth*5, 0, imageSliceWidth, PixelHeight), pxFormat));
                }
            }
            catch (Exception ex)
            {
                // As with the byte-array constructor, a failure leaves the unreached properties at
                // their defaults; here the log records the string length.
                AppLog.Log(TraceEventType.Critical, LogMessagePrefix,
                    string.Format("Error in TiffDecoding from Tiff string. String Len: '{0}'.  Exception: {1}",
                        tiffEncoded.Length, ex.ToString()));
            }
        }

        /// <summary>
        /// Strips run from left to right, slice 1 being the leftmost, and each holds a complete PNG
        /// file.
        /// </summary>
        public byte[] PngByteArraySlice1 { get; set; }

        public byte[] PngByteArraySlice2 { get; set; }

        public byte[] PngByteArraySlice3 { get; set; }

        public byte[] PngByteArraySlice4 { get; set; }

        public byte[] PngByteArraySlice5 { get; set; }

        public byte[] PngByteArraySlice6 { get; set; }

        public int PixelHeight { get; set; }

        public int PixelWidth { get; set; }

        /// <summary>
        /// Null unless returnTiff was true; ItemData and ItemImage may later set it to an empty
        /// string.
        /// </summary>
        public string TiffEncoded { get; set; }

        /// <summary>
        /// Returns the PNG bytes of the given bitmap, a strip cut for it, and disposes the bitmap.
        /// </summary>
        private static byte[] PngEncode(Bitmap image)
        {
            AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In PngEncode 1");
            using (image)
            using (var stream = new MemoryStream())
            {
                AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In PngEncode 2");
                image.Save(stream, ImageFormat.Png);

                AppLog.Log(TraceEventType.Information, LogMessagePrefix, "In PngEncode 3");
                return stream.ToArray();
            }
        }
    }
}
