/*
 * Static helpers that move System.Drawing bitmaps to and from flat byte arrays, resize them,
 * change their pixel format, turn them gray and save them as JPEG. The public array readers check
 * PixelFormat. They either copy locked pixel memory directly through a private helper, or first
 * redraw the image with changePixelFormat into a temporary 32-bit bitmap that the using statement
 * disposes afterwards. Arrays carry 1, 3 or 4 bytes per pixel with no row padding, so the writers
 * can rebuild a bitmap from an array plus its width and height. Most failures return false after a
 * warning MessageBox instead of throwing.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace Zenrelia
{
    public struct PtBitmap
    {
        /// <summary>
        /// Resizes through the Bitmap(Image, width, height) constructor, working from a clone so
        /// that orgBmp is only read. Returns false for null input, a zero target dimension or a
        /// zero-size image. Otherwise orgBmp ends up pointing at the scaled bitmap.
        /// </summary>
        public static bool resizeBitmap(ref Bitmap orgBmp, Int32 newWidth, Int32 newHeight, Boolean keepAspectRatio)
        {
            if (orgBmp == null)
                return false;

            Bitmap bmp;

            Int32 width, height;

            Double wRatio = 1.0;
            Double hRatio = 1.0;


            // Zero targets are rejected here, before the aspect ratio code below divides by
            // newWidth and newHeight.
            if (newWidth == 0 || newHeight == 0)
                return false;

            width = newWidth;
            height = newHeight;

            
            // The new bitmap is scaled from this clone, and the clone is disposed on both success
            // paths once it has been used.
            bmp = orgBmp.Clone() as Bitmap;

            if (bmp.Width == 0 || bmp.Height == 0)
                return false;

            // Keeps the side with the larger shrink ratio at its target size and scales the other
            // side. Example: 800x600 into 400x400 gives wRatio 2 and hRatio 1.5, so height becomes
            // 600 / 2 = 300 and the result is 400x300.
            if (keepAspectRatio)
            {
                wRatio = (Double)bmp.Width / newWidth;
                hRatio = (Double)bmp.Height / newHeight;
                if (wRatio > hRatio)
                    height = ((Int32)(bmp.Height / wRatio));
                else
                    width = ((Int32)((bmp.Width / hRatio)));
            }

            // If the size would not change, the method returns true and orgBmp keeps the same
            // instance; the clone in bmp is released.
            if (width == orgBmp.Width && height == orgBmp.Height)
            {
                bmp.Dispose();
                return true;
            }

            // orgBmp now refers to the new bitmap; the instance passed in is not disposed here.
            orgBmp = new Bitmap(bmp, width, height);
            bmp.Dispose();
            return true;  
        }

        /// <summary>
        /// Calls the quality-parameter overload with every GDI+ setting at high quality and bicubic
        /// interpolation.
        /// </summary>
        public static bool resizeBitmapHQ(ref Bitmap bmp, Int32 newWidth, Int32 newHeight, Boolean keepAspectRatio)
        {
            return resizeBitmap(ref bmp, newWidth, newHeight, keepAspectRatio, System.Drawing.Drawing2D.CompositingQuality.HighQuality, System.Drawing.Drawing2D.SmoothingMode.HighQuality, System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic, System.Drawing.Drawing2D.PixelOffsetMode.HighQuality);
        }

        /// <summary>
        /// Favours speed: high-speed compositing and smoothing with low interpolation, while pixel
        /// offset stays at high quality.
        /// </summary>
        public static bool resizeBitmapLQ(ref Bitmap bmp, Int32 newWidth, Int32 newHeight, Boolean keepAspectRatio)
        {
            return resizeBitmap(ref bmp, newWidth, newHeight, keepAspectRatio, System.Drawing.Drawing2D.CompositingQuality.HighSpeed, System.Drawing.Drawing2D.SmoothingMode.HighSpeed, System.Drawing.Drawing2D.InterpolationMode.Low, System.Drawing.Drawing2D.PixelOffsetMode.HighQuality);
        }

        /// <summary>
        ///         !!USE HQ OR LQ RESIZE VERSION!!
        /// This function resizes a bitmap using the given
        /// graphics quality settings.
        /// </summary>         
        public static bool resizeBitmap(ref Bitmap bmp, Int32 newWidth, Int32 newHeight, 
            Boolean keepAspectRatio, System.Drawing.Drawing2D.CompositingQuality compositingQuality, 
            System.Drawing.Drawing2D.SmoothingMode smoothingMode, System.Drawing.Drawing2D.InterpolationMode interPolationMode, 
            System.Drawing.Drawing2D.PixelOffsetMode pixelOffsetMode)
        {
            // Draws the source onto a new bitmap of the target size, in the source's pixel format,
            // with the given Graphics settings. Unlike the plain overload, an unchanged size
            // returns true before anything is allocated.
            if (bmp == null)
                return false;

            Int32 width, height;

            Double wRatio = 1.0;
            Double hRatio = 1.0;

            if (newWidth == 0 || newHeight == 0)
                return false;

            width = newWidth;
            height = newHeight;

            if (keepAspectRatio)
            {
                wRatio = (Double)bmp.Width / newWidth;
                hRatio = (Double)bmp.Height / newHeight;
                if (wRatio > hRatio)
                    height = ((Int32)(bmp.Height / wRatio));
                else
                    width = ((Int32)((bmp.Width / hRatio)));
            }

            if (width == bmp.Width && height == bmp.Height)
                return true;

            Bitmap bmpOut = new Bitmap(width, height, bmp.PixelFormat);

            try
            {
                // Graphics.FromImage throws for indexed pixel formats such as Format8bppIndexed.
                // Those images land in the catch, which frees bmpOut and leaves bmp unchanged.
                Graphics g = Graphics.FromImage(bmpOut);
                
                g.CompositingQuality = compositingQuality;              
                g.SmoothingMode = smoothingMode;
                g.InterpolationMode = interPolationMode;
                g.PixelOffsetMode = pixelOffsetMode;

                g.DrawImage(bmp, 0, 0, width, height);
                g.Dispose();

                // bmp is replaced by bmpOut. The previous bmp is not disposed here, so the caller
                // still owns it.
                bmp = bmpOut;
            }
            catch
            {
                bmpOut.Dispose();
                MessageBox.Show("This function doesn't support resizing of this image format!", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
            
        }

        /// <summary>
        /// Redraws inBmp onto a new bitmap of the same size in newPixelFormat. There is no return
        /// value and failure only shows the warning, so callers must test outBmp, which stays null
        /// when the Bitmap constructor itself throws.
        /// </summary>
        public static void changePixelFormat(ref Bitmap inBmp, out Bitmap outBmp, System.Drawing.Imaging.PixelFormat newPixelFormat)
        {
            outBmp = null;


            try
            {
                outBmp = new Bitmap(inBmp.Width, inBmp.Height, newPixelFormat);
                Graphics g = Graphics.FromImage(outBmp);
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;


                g.DrawImage(inBmp, 0, 0, inBmp.Width, inBmp.Height);

                g.Dispose();
            }
            catch
            {
                MessageBox.Show("This function doesn't support changing pixelformat of these type [" + newPixelFormat.ToString() + "]", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// Locks the image as Format32bppRgb, so GDI+ delivers four bytes per pixel whatever the
        /// stored format. It copies the data in one block, since a 32-bit row is always width * 4
        /// bytes with no padding. The first three bytes of each pixel are then kept and the fourth
        /// dropped. Example: a 2x1 image gives 8 bytes in data and 6 in ar.
        /// </summary>
        private static Boolean bmp32ToByte24(ref Bitmap bmp, out Byte[] ar)
        {
            ar = null;

            if (bmp == null)
                return false;

            try
            {

                Int32 byteCount = 4 * bmp.Width * bmp.Height;
                Byte[] data = new Byte[byteCount];

                System.Drawing.Imaging.BitmapData dataInBmp = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                System.Runtime.InteropServices.Marshal.Copy(dataInBmp.Scan0, data, 0, byteCount);
                bmp.UnlockBits(dataInBmp);


                Int32 i = 0, j = 0;

                Int32 loops = (Int32)(data.Length / 4.0);

                ar = new Byte[3 * bmp.Width * bmp.Height];

                for (Int32 k = 0; k < loops; k++)
                {
                    ar[j] = data[i];
                    ar[j + 1] = data[i + 1];
                    ar[j + 2] = data[i + 2];
                    i += 4;
                    j += 3;
                }

            }
            catch
            {
                MessageBox.Show("Error reading bitmap into array [bmp32ToByte24]", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }


            return true;
        }


        /// <summary>
        /// Copies 3 * width * height bytes in one block. This matches the locked memory only when
        /// each row's stride equals width * 3, and bitmapToArray24 calls it only when width * 3 is
        /// a multiple of 4.
        /// </summary>
        private static Boolean bmp24ToByte24_4xBytesWidth(ref Bitmap bmp, out Byte[] pixels)
        {
            pixels = null;

            if (bmp == null)
                return false;

            try
            {

                Int32 byteCount = 3 * bmp.Width * bmp.Height;
                pixels = new Byte[byteCount];

                System.Drawing.Imaging.BitmapData dataInBmp = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                System.Runtime.InteropServices.Marshal.Copy(dataInBmp.Scan0, pixels, 0, byteCount);

                bmp.UnlockBits(dataInBmp);


            }
            catch
            {
                MessageBox.Show("Error reading bitmap into array [bmp24ToByte24_4xBytesWidth]", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Copies the locked Format32bppArgb memory unchanged, four bytes per pixel in GDI+ byte
        /// order: blue, green, red, alpha.
        /// </summary>
        private static Boolean bmp32ToByte32(ref Bitmap bmp, out Byte[] ar)
        {
            ar = null;

            if (bmp == null)
                return false;

            try
            {
                ar = new Byte[4 * bmp.Width * bmp.Height];

                System.Drawing.Imaging.BitmapData dataInBmp = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                System.Runtime.InteropServices.Marshal.Copy(dataInBmp.Scan0, ar, 0, 4 * bmp.Width * bmp.Height);
                bmp.UnlockBits(dataInBmp);

            }
            catch
            {
                MessageBox.Show("Error reading bitmap into array [bmp32ToByte32]", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Function reads image of 32 bit RGB or ARGB type into Byte[]
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="pixels"></param>
        /// <returns></returns>
        public static Boolean bitmapToArray32(ref Bitmap bmp, out Byte[] pixels)
        {
            //inatialize pixels array
            pixels = null;

            //prevent from wrong parameter
            if (bmp == null)
                return false;


            //if 32 bit argb just copy data into array
            if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                // The image is already in the target layout, so its bytes go straight into pixels.
                if (!PtBitmap.bmp32ToByte32(ref bmp, out pixels))
                    return false;
            }

            //if 32 bit rgb convert to agrb
            else if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
            {
                Bitmap tmp;
                // 32-bit RGB is redrawn as ARGB first. If changePixelFormat fails, tmp is null;
                // the using statement accepts null, and bmp32ToByte32 then returns false.
                PtBitmap.changePixelFormat(ref bmp, out tmp, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (tmp)
                    if (!PtBitmap.bmp32ToByte32(ref tmp, out pixels))
                        return false;
            }


            //convert 24 bits to 32 bit argb
            else if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                Bitmap tmp;
                PtBitmap.changePixelFormat(ref bmp, out tmp, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (tmp)
                    if (!PtBitmap.bmp32ToByte32(ref tmp, out pixels))
                        return false;
            }

            //convert indexed to 32 bit argb

            else if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
            {
                Bitmap tmp;
                PtBitmap.changePixelFormat(ref bmp, out tmp, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                // Indexed images take the same redraw path. Graphics.FromImage works here because
                // it is opened on the 32-bit tmp, not on the indexed source.
                using (tmp)
                    if (!PtBitmap.bmp32ToByte32(ref tmp, out pixels))
                        return false;
            }

            else
            {
                // Any other format, for example 16-bit or 48-bit, ends here with a warning and
                // false.
                MessageBox.Show("This pixelformat isn't supported [" + bmp.PixelFormat.ToString() + "]", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function reads image into byte array in 24bit format 
        /// </summary>
        /// <param name="bmp">Reference to the source image</param>
        /// <param name="pixels">Pixel array in 24 bit format</param>
        public static Boolean bitmapToArray24(ref Bitmap bmp, out Byte[] pixels)
        {
            // The result holds 3 bytes per pixel with no row padding, in GDI+ byte order: blue,
            // green, red.
            pixels = null;

            //prevent from wrong parameter
            if (bmp == null)
                return false;

            //if 32 bit argb
            if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                // Both 32-bit formats share bmp32ToByte24, whose Format32bppRgb lock drops the
                // fourth byte.
                if (!PtBitmap.bmp32ToByte24(ref bmp, out pixels))
                    return false;
            }
            //if 32 bit rgb
            else if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
            {
                if (!PtBitmap.bmp32ToByte24(ref bmp, out pixels))
                    return false;
            }
            else if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                // GDI+ pads each 24-bit row to a multiple of 4 bytes. Width 4 gives 12-byte rows
                // with no padding, so the single block copy works. Width 5 gives 15 bytes inside a
                // 16-byte stride, so the row-by-row copy is needed.
                Boolean fourXBytesWidth = ((bmp.Width * 3) % 4) == 0;
                if (fourXBytesWidth)
                {
                    if (!PtBitmap.bmp24ToByte24_4xBytesWidth(ref bmp, out pixels))
                        return false;
                }
                else
                {
                    if (!PtBitmap.bmp24ToByte24_stride(ref bmp, out pixels))
                        return false;
                }
            }
            //convert to 32 bit rgb
            else if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
            {
                Bitmap tmp;
                // Indexed images are redrawn as 32-bit RGB and then reduced to 24 bits, like the
                // 32-bit cases.
                PtBitmap.changePixelFormat(ref bmp, out tmp, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                using (tmp)
                    if (!PtBitmap.bmp32ToByte24(ref tmp, out pixels))
                        return false;
            }
            else
            {
                MessageBox.Show("This pixelformat isn't supported [" + bmp.PixelFormat.ToString() + "]", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same one-block copy as bmp24ToByte24_4xBytesWidth, with the same need for rows
        /// without padding.
        /// </summary>
        private static bool bmp24ToByte24_4(ref Bitmap bmp, out byte[] pixels)
        {
            pixels = null;

            if (bmp == null)
                return false;

            try
            {

                Int32 byteCount = 3 * bmp.Width * bmp.Height;
                pixels = new Byte[byteCount];

                System.Drawing.Imaging.BitmapData dataInBmp = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                System.Runtime.InteropServices.Marshal.Copy(dataInBmp.Scan0, pixels, 0, byteCount);

                bmp.UnlockBits(dataInBmp);


            }
            catch
            {
                MessageBox.Show("Error reading bitmap into array [bmp24ToByte24_4]", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Reads bitmap into a byte array via "pseudo loop" in 24 format taking stride padding in account
        /// </summary>
        /// <param name="bmp">Reference to the source image</param>
        /// <param name="ar">Byte array in 24 bit format </param>
        /// <returns>Retruns true if operation succeeded</returns>
        private static Boolean bmp24ToByte24_stride(ref Bitmap bmp, out Byte[] ar)
        {
            ar = null;

            if (bmp == null)
                return false;

            try
            {

                System.Drawing.Imaging.BitmapData dataInBmp = bmp.LockBits(new Rectangle(0, 0, bmp.Width,
                    bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
               

                /*
                * Integer Padding is calculated as the difference between Stride and (img.Width * 3)
                */
                int bytePadding = dataInBmp.Stride - (bmp.Width * 3);

                int pixelCount = bmp.Width * 3;

                ar = new Byte[3 * bmp.Width * bmp.Height];
                int i = 0;
                int j = 0;


                // i is a byte offset from Scan0 into the locked memory, and j is the index into
                // ar. At the end of each row i also skips bytePadding, while j does not. Example:
                // width 5, height 2, stride 16: row 0 reads offsets 0 to 14, i jumps to 16, row 1
                // reads 16 to 30, and ar[0..29] is filled.
                IntPtr intPtr = dataInBmp.Scan0;

                for (int k = 0; k < bmp.Height; k++)
                {
                    for (int l = 0; l < pixelCount; l++)
                    {
                        ar[j] = System.Runtime.InteropServices.Marshal.ReadByte(intPtr, i);

                        j++;
                        i++;
                    }
                    i += bytePadding;
                }

                bmp.UnlockBits(dataInBmp);

            }
            catch
            {
                MessageBox.Show("Error reading bitmap into array [bmp24ToByte24_stride]", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads 24 bit image or 32 bit ARGB into 8 bit indexed
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="ar"></param>
        /// <returns></returns>
        public static Boolean bitmapToArray8(ref Bitmap bmp, out Byte[] ar)
        {
            ar = null;

            //prevent from wrong parameter
            if (bmp == null)
                return false;

            try
            {
                Byte[] ar24;
                // When the conversion fails, ar24 is null, so ar24.Length throws and the catch
                // below returns false after its warning.
                PtBitmap.bitmapToArray24(ref bmp, out ar24);

                //take only the red channel
                ar = new Byte[(Int32)Math.Round(ar24.Length / 3.0)];

                Int32 j = 0;
                for (Int32 i = 0; i < ar24.Length; i += 3)
                {
                    // Index i + 2 is the third byte of each blue, green, red triple, so the red
                    // value is the one kept. Example: the bytes (10, 20, 30) give 30.
                    ar[j] = ar24[i + 2];
                    j++;
                }


            }
            catch
            {
                MessageBox.Show("Error reading bitmap into array [bitmapToArray8]", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }


            return true;

        }

        /// <summary>
        /// Expands tightly packed 3-byte pixels into 4-byte ones. The fourth byte stays 0, and
        /// Format32bppRgb ignores it. The input must be exactly 3 * width * height bytes long, like
        /// the output of bitmapToArray24.
        /// </summary>
        public static Boolean array24ToBitmap32(ref Byte[] pixels, out Bitmap bmp, Int32 width, Int32 height)
        {
            bmp = null;

            if (pixels == null)
                return false;

            if ((3 * width * height) != pixels.Length)
            {
                // A length mismatch is reported with an untitled message box and false, before any
                // bitmap is created.
                MessageBox.Show("Array length doesn't match size");
                return false;
            }

            try
            {

                Int32 loops;
                loops = (Int32)((Double)pixels.Length / 3);
                Int32 i = 0, j = 0;
                // Example: a 2x2 image has 12 input bytes, so loops is 4 and conv has 16 bytes,
                // written from offsets 0, 4, 8 and 12.
                Byte[] conv = new Byte[4 * width * height];

                for (Int32 k = 0; k < loops; k++)
                {
                    conv[j] = pixels[i];
                    conv[j + 1] = pixels[i + 1];
                    conv[j + 2] = pixels[i + 2];

                    i += 3;
                    j += 4;
                }

                bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

                System.Drawing.Imaging.BitmapData dataOutBmp = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                    System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

                // One block copy is valid because a 32-bit row's stride is always width * 4.
                System.Runtime.InteropServices.Marshal.Copy(conv, 0, dataOutBmp.Scan0, 4 * width * height);

                bmp.UnlockBits(dataOutBmp);

            }
            catch
            {
                MessageBox.Show("Error witing bitmap into array [array24ToBitmap32]", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }


            return true;

        }

        /// <summary>
        /// pixels must be exactly 4 * width * height bytes in GDI+ ARGB byte order, as
        /// bitmapToArray32 produces. They are copied unchanged into a new Format32bppArgb bitmap.
        /// </summary>
        public static Boolean array32ToBitmap32(ref Byte[] pixels, out Bitmap bmp, Int32 width, Int32 height)
        {
            bmp = null;

            if (pixels == null)
                return false;

            if ((4 * width * height) != pixels.Length)
            {
                MessageBox.Show("Array length doesn't match size");
                return false;
            }

            try
            {

                bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                System.Drawing.Imaging.BitmapData dataOutBmp = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                    System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                System.Runtime.InteropServices.Marshal.Copy(pixels, 0, dataOutBmp.Scan0, 4 * width * height);

                bmp.UnlockBits(dataOutBmp);
            }
            catch
            {
                MessageBox.Show("Error witing bitmap into array [array32ToBitmap32]", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }


            return true;

        }

        public static Boolean array8ToBitmap32(ref Byte[] ar, out Bitmap bmp, Int32 width, Int32 height)
        {
            bmp = null;

            if (ar == null)
                return false;

            // Each gray byte becomes three equal bytes, so the size check in array24ToBitmap32
            // passes only when ar.Length equals width * height. Example: the value 128 becomes
            // (128, 128, 128).
            Byte[] arFinal = new Byte[ar.Length * 3];

            try
            {
                Int32 j = 0;
                for (Int32 i = 0; i < arFinal.Length; i += 3)
                {
                    arFinal[i + 2] = arFinal[i + 1] = arFinal[i] = ar[j];
                    j++;
                }

            }
            catch
            {
                MessageBox.Show("Error reading array into bitmap [array8ToBitmap32]", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return array24ToBitmap32(ref arFinal, out bmp, width, height);

        }

        /// <summary>
        /// Converts image to gray scale by using color matrix
        /// </summary>
        /// <param name="inBmp">Source image in RGB format</param>
        /// <param name="outBmp">Grayscale image</param>
        /// <param name="correctLuminance">Weights the color components by their luminance</param>
        /// <returns></returns>
        public static Boolean grayScale(ref Bitmap inBmp, out Bitmap outBmp, Boolean correctLuminance)
        {
            if (inBmp == null)
            {
                outBmp = null;
                return false;
            }

            // new Bitmap(width, height) uses Format32bppArgb, so the output has that format
            // whatever format inBmp had.
            outBmp = new Bitmap(inBmp.Width, inBmp.Height);



            try
            {
                Graphics g = Graphics.FromImage(outBmp);
                System.Drawing.Imaging.ColorMatrix colorMatrix;

                // Each row of the color matrix weights one input channel and each column is one
                // output channel, so every output channel gets the same weighted sum. Example: red
                // 200, green 100, blue 50 gives 0.299*200 + 0.587*100 + 0.114*50 = 124.2 here, and
                // 350 / 3 ≈ 116.7 with equal weights.
                if (correctLuminance)
                {
             
                            //Use this to transform color images into luminance weighted gray equivalents
                            colorMatrix = new System.Drawing.Imaging.ColorMatrix(new float[][]   {
                                   new float[] {0.299f,0.299f,0.299f, 0, 0},
                                   new float[] {0.587f,0.587f,0.587f, 0, 0},
                                   new float[] {0.114f,0.114f,0.114f, 0, 0},
                                   new float[] {      0,      0,      0, 1, 0, 0},
                                   new float[] {      0,      0,      0, 0, 1, 0},
                                   new float[] {      0,      0,      0, 0, 0, 1}
                        });
                }
                else
                {
             
                        //Use this transformation to weight each color component equally and
                        //produce a less realistic gray-scale image
                        colorMatrix = new System.Drawing.Imaging.ColorMatrix(new float[][]    {
                                   new float[] {1/3f,1/3f,1/3f, 0, 0},

                                   new float[] {1/3f,1/3f,1/3f, 0, 0},

                                   new float[] {1/3f,1/3f,1/3f, 0, 0},

                                   new float[] {      0,      0,      0, 1, 0, 0},

                                   new float[] {      0,      0,      0, 0, 1, 0},

                                   new float[] {      0,      0,      0, 0, 0, 1}

                          });
                    
                }
                // Rows 3 to 5 pass alpha through and add no translation. The 1/3 weights in the
                // other branch add up to 1 as well.
                System.Drawing.Imaging.ImageAttributes imgAttributes = new System.Drawing.Imaging.ImageAttributes();
                imgAttributes.SetColorMatrix(colorMatrix);

                // Draws through imgAttributes at the same size, so the matrix is applied to each
                // pixel with no scaling.
                g.DrawImage(inBmp, new Rectangle(0, 0, inBmp.Width, inBmp.Height), 0, 0, inBmp.Width, inBmp.Height, GraphicsUnit.Pixel, imgAttributes);
                g.Dispose();
                imgAttributes.Dispose();
            }
            catch
            {
                MessageBox.Show("This pixelformat isn't supported [" + inBmp.PixelFormat.ToString() + "]", "PtBitmap", MessageBoxButtons.OK, MessageBoxIcon.Warning);


                return false;
            }


            return true;
        }






        /// <summary>
        /// Searches the installed encoders one by one for an exact MIME string match, and returns
        /// null when none matches.
        /// </summary>
        static System.Drawing.Imaging.ImageCodecInfo GetCodecInfo(string mimeType)
        {
            System.Drawing.Imaging.ImageCodecInfo[] CodecInfo = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < CodecInfo.Length; i++)
            {
                if (CodecInfo[i].MimeType == mimeType) return CodecInfo[i];
            }

            return null;
        }

        /// <summary>
        /// qual is passed as the JPEG Quality encoder parameter, whose range is 0 to 100. Returns
        /// false without saving when no JPEG encoder is found. Exceptions thrown by Save are not
        /// caught here and reach the caller.
        /// </summary>
        public static Boolean saveJPG(ref Bitmap bmp, string imageName, int qual)
        {
            System.Drawing.Imaging.EncoderParameters encoderParams;
            encoderParams = new System.Drawing.Imaging.EncoderParameters(1);
            encoderParams.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)qual);

            System.Drawing.Imaging.ImageCodecInfo jpegCodec = GetCodecInfo("image/jpeg");

            if (jpegCodec == null)
                return false;


            bmp.Save(imageName, jpegCodec, encoderParams);
            encoderParams.Dispose();
            return true;

        }
    }
}
