/*
 * Wraps one OpenGL 2D texture object: it loads an image file into it through System.Drawing,
 * creates an empty texture of a given size and format, binds it, swaps its name with another
 * instance and reads its pixels back. The GL name is kept in a one-element array so it can go
 * straight to glGenTextures and glDeleteTextures. loadFromFile calls genTextureFromBitmap, which
 * calls loadTexture to check the file and pixel format and record the size, then locks the bitmap
 * bits and uploads them with the stored wrap, filter and format settings. Read-back draws the
 * texture as a quad that fills the viewport and reads the framebuffer, so it needs a current GL
 * context and overwrites what was drawn there.
 */
using System;
using Tao.OpenGl;
using System.Windows.Forms;
using System.Drawing;
using Zenrelia;

namespace Calriren
{
    public class PtTexture2d
    {
        /// <summary>
        /// Element 0 holds the GL texture name; 0 means that no texture is held.
        /// </summary>
        private int[] fTexture;
        private int fWidth;
        private int fHeight;
        /// <summary>
        /// fInternalFormat is the storage format on the GPU, while fFormat and fType describe the
        /// layout of the uploaded bytes; the defaults fit 24-bit BGR bitmaps.
        /// </summary>
        private int fInternalFormat;
        private int fFormat;
        private int fWRAP_S;
        private int fWRAP_T;
        private int fMIN_FILTER;
        private int fMAG_FILTER;
        /// <summary>
        /// When true, the bitmap's rows are flipped vertically before upload, because
        /// Rotate180FlipX is a vertical flip.
        /// </summary>
        private Boolean fFlipTextureY;
        /// <summary>
        /// Set only in setDefaultParams, so loaded bitmaps always have their format detected.
        /// </summary>
        private Boolean fAutoDetectTextureFormat;
        private int fType;
        /// <summary>
        /// Read by loadTexture; it is empty until a loadFromFile overload sets it.
        /// </summary>
        private string fFilename = "";

        public PtTexture2d()
        {
            fTexture = new int[1];
            fTexture[0] = 0;
            setDefaultParams();
        }

        /// <summary>
        /// Sets repeat wrapping, linear filtering, 8-bit RGB storage from BGR bytes and a size of 0
        /// x 0.
        /// </summary>
        private void setDefaultParams()
        {
            fWRAP_S = Gl.GL_REPEAT;
            fWRAP_T = Gl.GL_REPEAT;
            fMIN_FILTER = Gl.GL_LINEAR;
            fMAG_FILTER = Gl.GL_LINEAR;
            fInternalFormat = Gl.GL_RGB8;
            fFormat = Gl.GL_BGR;
            fType = Gl.GL_UNSIGNED_BYTE;
            fWidth = 0;
            fHeight = 0;
            fFlipTextureY = false;
            fAutoDetectTextureFormat = true;
        }

        /// <summary>
        /// Uses the current wrap, filter and flip settings: the defaults, or whatever an earlier
        /// call stored.
        /// </summary>
        public bool loadFromFile(string filename)
        {
            fFilename = filename;
            if (!genTextureFromBitmap())
                return false;
            return true;
        }

        /// <summary>
        /// The settings are stored before loading so that genTextureFromBitmap uses them, and they
        /// stay in place for later loads.
        /// </summary>
        public bool loadFromFile( string filename,
                                        int WRAP_S, int WRAP_T,
                                        int MIN_FILTER, int MAG_FILTER,
                                        bool flipTextureY)
        {
            fFilename = filename;
            fWRAP_S = WRAP_S;
            fWRAP_T = WRAP_T;
            fMIN_FILTER = MIN_FILTER;
            fMAG_FILTER = MAG_FILTER;
            fFlipTextureY = flipTextureY;

            if (!genTextureFromBitmap())
                return false;
            return true;
        }

        /// <summary>
        /// Allocates storage with no pixel data and keeps the size and formats for read-back and
        /// setViewportToTexture.
        /// </summary>
        public void createEmptyTexture( int width, int height,
                                        int internalFormat, int format, int type,
                                        int WRAP_S, int WRAP_T,
                                        int MIN_FILTER, int MAG_FILTER)
        {
            fWidth = width;
            fHeight = height;
            fWRAP_S = WRAP_S;
            fWRAP_T = WRAP_T;
            fMIN_FILTER = MIN_FILTER;
            fMAG_FILTER = MAG_FILTER;
            fInternalFormat = internalFormat;
            fFormat = format;
            fType = type;
            genTexture();
        }

        /// <summary>
        /// Returns false for a missing file or an unsupported pixel format. On success, bmp is an
        /// open bitmap that the caller must unlock and dispose.
        /// </summary>
        private bool loadTexture(out Bitmap bmp)
        {
            if (!System.IO.File.Exists(fFilename))
            {
                bmp = null;
                return false;
            }
            // Image.FromFile throws on a file it cannot decode, and that exception reaches the
            // caller of loadFromFile.
            bmp = (Bitmap)Image.FromFile(fFilename);
            
            if (bmp == null)
            {
                fTexture[0] = 0;
                return false;
            }

            // Only 24-bit RGB, 32-bit ARGB and 8-bit indexed bitmaps are accepted; any other
            // format is disposed after a message box.
            if( (bmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb) &&
                (bmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb) &&
                (bmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format8bppIndexed))
            {
                MessageBox.Show(bmp.PixelFormat.ToString() + " not supported");
                bmp.Dispose();
                return false;
            }

            // Store to parameters
            fWidth = bmp.Width;
            // The size is recorded here, before locking, because the lock rectangle and
            // glTexImage2D both use it.
            fHeight = bmp.Height;

            return true;
        }

        //--[[ Generate texture from bitmap ]]--
        private bool genTextureFromBitmap()
        {
            Bitmap bmp;
            
            //--[[ Load bitmap ]]--
            if (!loadTexture(out bmp))
                return false;

            System.Drawing.Imaging.BitmapData bmpDat = null;

            // Writes a new name into fTexture[0]; a name already held is replaced without
            // deletion, and clear is the way to release it.
            Gl.glGenTextures(1, fTexture);

            // The flip happens before LockBits so that the locked bytes are the flipped image.
            if (fFlipTextureY)
                bmp.RotateFlip(RotateFlipType.Rotate180FlipX);

            Rectangle r = new Rectangle(0, 0, fWidth, fHeight);
            // 8-bit indexed data is locked as 24bppRgb, so GDI+ expands the palette into BGR
            // triples, which matches the BGR format that detectTextureFormat picks for it.
            if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
            {
                bmpDat = bmp.LockBits(r, 
                                System.Drawing.Imaging.ImageLockMode.ReadOnly, 
                                System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            }
            else
            {
                bmpDat = bmp.LockBits(r,
                                System.Drawing.Imaging.ImageLockMode.ReadOnly,
                                bmp.PixelFormat);
            }

            // glTexParameteri and glTexImage2D act on the bound texture, so the bind has to come
            // first.
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, fTexture[0]);
            //--[[ Texture parameter ]]--
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, fMIN_FILTER);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, fMAG_FILTER);

            // With or without Clamping? 
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, fWRAP_S);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, fWRAP_T);

            // Sets the formats from the bitmap's own pixel format. The upload then reads rows with
            // GL's default unpack alignment of 4, which matches GDI+ strides: a 3-pixel 24-bit row
            // is 9 bytes and both pad it to 12.
            if (fAutoDetectTextureFormat)
                detectTextureFormat(ref bmp);

            // Generate Texture
            Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, fInternalFormat, 
                            fWidth, fHeight, 
                            0, fFormat, fType, bmpDat.Scan0);

            // glTexImage2D has copied the pixels by now, so the bitmap can be unlocked and
            // disposed.
            bmp.UnlockBits(bmpDat);
            bmp.Dispose();
            return true;
        }

        /// <summary>
        /// Follows the same parameter setup but passes null data, so GL allocates fWidth x fHeight
        /// texels with undefined contents.
        /// </summary>
        private void genTexture()
        {
            Gl.glGenTextures(1, fTexture);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, fTexture[0]);

            //--[[ Texture parameter ]]--
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, fMIN_FILTER);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, fMAG_FILTER);

            // With or without Clamping? 
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, fWRAP_S);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, fWRAP_T);

            Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, fInternalFormat,
                            fWidth, fHeight,
                            0, fFormat, fType, null);
        }

        /// <summary>
        /// 32-bit ARGB maps to RGBA storage from BGRA bytes, which is the GDI+ byte order in
        /// memory; 24-bit and expanded 8-bit map to RGB8 from BGR. Any other format leaves the
        /// fields as they are.
        /// </summary>
        private void detectTextureFormat(ref Bitmap bmp)
        {
            if( bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                fInternalFormat = Gl.GL_RGBA;
                fFormat = Gl.GL_BGRA;
                fType = Gl.GL_UNSIGNED_BYTE;
            }
            if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                fInternalFormat = Gl.GL_RGB8;
                fFormat = Gl.GL_BGR;
                fType = Gl.GL_UNSIGNED_BYTE;
            }
            if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
            {
                fInternalFormat = Gl.GL_RGB8;
                fFormat = Gl.GL_BGR;
                fType = Gl.GL_UNSIGNED_BYTE;
            }
        }

        /// <summary>
        /// Binds to GL_TEXTURE_2D on the current texture unit without enabling texturing.
        /// </summary>
        public void bind()
        {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, fTexture[0]);
        }

        public void unBind()
        {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            
        }

        /// <summary>
        /// Deletes the GL texture and resets the name to 0, while the size and formats are kept.
        /// </summary>
        public void clear()
        {
            Gl.glDeleteTextures(1, fTexture);
            fTexture[0] = 0;
        }

        /// <summary>
        /// Clears the buffers and sets a pixel-space orthographic projection with y = 0 at the top,
        /// together with a viewport of the texture's size.
        /// </summary>
        public void setViewportToTexture()
        {
            // Modell-Matrix 
            Gl.glClearColor(0.0f, 0.0f, 0.0f, 1.0f);
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity();
            Gl.glOrtho(0.0, fWidth, fHeight, 0.0, -1.0, 1.0);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glLoadIdentity();
            Gl.glViewport(0, 0, fWidth, fHeight);
        }

        public int getTextureID()
        {
            return fTexture[0];
        }

        /// <summary>
        /// Only replaces the name: the old texture is not deleted and the size is not updated.
        /// </summary>
        public void setTextureID(int newID)
        {
            fTexture[0] = newID;
        }

        /// <summary>
        /// Swaps only the GL names, while the sizes and formats stay with each object, so textures
        /// of different sizes leave each object describing the other's texture.
        /// </summary>
        public void exchangeTextureID(ref PtTexture2d texture)
        {
            int oldTextID = fTexture[0];
            fTexture[0] = texture.getTextureID();
            texture.setTextureID(oldTextID);
        }

        /// <summary>
        /// Works only for RGBA or RGB8 internal formats; for any other format it shows a message
        /// and bmp stays a blank bitmap of the texture's size.
        /// </summary>
        public void getTextureData(out Bitmap bmp)
        {
            bmp = new Bitmap(fWidth, fHeight);

            if ((fInternalFormat != Gl.GL_RGBA) &&
                (fInternalFormat != Gl.GL_RGB8) )
            {
                string formatString = "";
                if (fInternalFormat == Gl.GL_BGRA)
                    formatString = "Gl.GL_BGRA";
                else if (fInternalFormat == Gl.GL_RGB)
                    formatString = "Gl.GL_RGB";
                else if (fInternalFormat == Gl.GL_BGR)
                    formatString = "Gl.GL_BGR";
                else
                    formatString = fInternalFormat.ToString();
                MessageBox.Show("Currently only supported for 32Bit RGBA Textures!" + Environment.NewLine +
                                "Current Format: [" + formatString + "]");
                return;
            }

            Byte[] data;

            Gl.glClearColor(0.0f, 0.0f, 1.0f, 1.0f);
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
            // Culling and depth testing are turned off so that the quad is always drawn. Both are
            // enabled again afterwards, whatever their state was before.
            Gl.glDisable(Gl.GL_CULL_FACE);
            Gl.glDisable(Gl.GL_DEPTH_TEST);
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity();
            Gl.glOrtho(0.0, fWidth, fHeight, 0.0, -1.0, 1.0);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glLoadIdentity();
            Gl.glViewport(0, 0, fWidth, fHeight);

            Gl.glColor4f(1.0f, 1.0f, 1.0f, 1.0f);          
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, fTexture[0]);
            Gl.glEnable(Gl.GL_TEXTURE_2D);
            // Texture coordinate t = 0 is drawn at the top of the viewport, while glReadPixels
            // returns the bottom row first, and the vertical flip after conversion accounts for
            // that.
            Gl.glBegin(Gl.GL_QUADS);
            Gl.glTexCoord2f(0.0f, 0.0f);
            Gl.glVertex3f(0.0f, 0.0f, 0.0f);

            Gl.glTexCoord2f(1.0f, 0.0f);
            Gl.glVertex3f(fWidth, 0.0f, 0.0f);

            Gl.glTexCoord2f(1.0f, 1.0f);
            Gl.glVertex3f(fWidth, fHeight, 0.0f);

            Gl.glTexCoord2f(0.0f, 1.0f);
            Gl.glVertex3f(0.0f, fHeight, 0.0f);
            Gl.glEnd();
            Gl.glDisable(Gl.GL_TEXTURE_2D);

            Gl.glEnable(Gl.GL_CULL_FACE);
            Gl.glEnable(Gl.GL_DEPTH_TEST);
            // Four bytes per BGRA pixel; for example, 256 x 128 gives 131,072 bytes. With rows a
            // multiple of 4 bytes, a pack alignment of 4 adds no padding.
            data = new Byte[(fWidth * fHeight) << 2];
            // Waits for the quad to finish drawing before the framebuffer is read.
            Gl.glFinish();
            // Resets the pack state so that rows are written tightly from the start of data.
            Gl.glPixelStorei(Gl.GL_PACK_ALIGNMENT, 4);
            Gl.glPixelStorei(Gl.GL_PACK_ROW_LENGTH, 0);
            Gl.glPixelStorei(Gl.GL_PACK_SKIP_ROWS, 0);
            Gl.glPixelStorei(Gl.GL_PACK_SKIP_PIXELS, 0);
            try
            {
                Gl.glReadPixels(0, 0, fWidth, fHeight, Gl.GL_BGRA, Gl.GL_UNSIGNED_BYTE, data);


                // The blank bitmap is released and replaced by the one that array32ToBitmap32
                // creates.
                bmp.Dispose();
                PtBitmap.array32ToBitmap32(ref data, out bmp, fWidth, fHeight);

                bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
            }
            catch
            {
                // If glReadPixels throws, bmp is still the blank bitmap and only this message is
                // shown.
                MessageBox.Show("Error getting texture data!");

            }
        }

        /// <summary>
        /// Returns 4 floats per pixel in BGRA order, for example 16 for a 2 x 2 texture, and does
        /// not check the internal format.
        /// </summary>
        public void getTextureData(out float[] pixels, out int width, out int height)
        {
            width = fWidth;
            height = fHeight;

            pixels = new float[fWidth * fHeight * 4];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = 0.0f;

            Gl.glClearColor(0.0f, 0.0f, 1.0f, 1.0f);
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
            Gl.glDisable(Gl.GL_CULL_FACE);
            Gl.glDisable(Gl.GL_DEPTH_TEST);
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity();
            Gl.glOrtho(0.0, fWidth, fHeight, 0.0, -1.0, 1.0);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glLoadIdentity();
            Gl.glViewport(0, 0, fWidth, fHeight);

            Gl.glColor4f(1.0f, 1.0f, 1.0f, 1.0f);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, fTexture[0]);
            Gl.glEnable(Gl.GL_TEXTURE_2D);
            Gl.glBegin(Gl.GL_QUADS);

            // This quad puts t = 0 at the bottom of the viewport, so glReadPixels, which starts at
            // the bottom row, returns rows in texture order without a flip.
            Gl.glTexCoord2f(1.0f, 0.0f);
            Gl.glVertex3f(fWidth, fHeight, 0.0f);
            
            Gl.glTexCoord2f(0.0f, 0.0f);
            Gl.glVertex3f(0.0f, fHeight, 0.0f);

            Gl.glTexCoord2f(0.0f, 1.0f);
            Gl.glVertex3f(0.0f, 0.0f, 0.0f);

            Gl.glTexCoord2f(1.0f, 1.0f);
            Gl.glVertex3f(fWidth, 0.0f, 0.0f);
            

            Gl.glEnd();
            Gl.glDisable(Gl.GL_TEXTURE_2D);

            Gl.glEnable(Gl.GL_CULL_FACE);
            Gl.glEnable(Gl.GL_DEPTH_TEST);
            Gl.glFinish();
            Gl.glPixelStorei(Gl.GL_PACK_ALIGNMENT, 4);
            Gl.glPixelStorei(Gl.GL_PACK_ROW_LENGTH, 0);
            Gl.glPixelStorei(Gl.GL_PACK_SKIP_ROWS, 0);
            Gl.glPixelStorei(Gl.GL_PACK_SKIP_PIXELS, 0);
            try
            {
                // With GL_FLOAT, normalized color values arrive in the range 0.0 to 1.0.
                Gl.glReadPixels(0, 0, fWidth, fHeight, Gl.GL_BGRA, Gl.GL_FLOAT, pixels);
            }
            catch
            {
                MessageBox.Show("Error getting texture data!");

            }
        }

        /// <summary>
        /// Stays 0 until a texture is loaded or created.
        /// </summary>
        public int Width
        {
            get { return fWidth; }
        }

        public int Height
        {
            get { return fHeight; }
        }
    }
}
