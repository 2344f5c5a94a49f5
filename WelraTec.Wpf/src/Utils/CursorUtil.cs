/*
 * Builds WPF cursors from streams, cursor files, BitmapSources or GDI+ Bitmaps. Image inputs end
 * in InternalCreateCursor, which turns the Bitmap into an icon handle, sets its hotspot and cursor
 * flag through Win32 calls, and wraps the handle for WPF. BitmapSources are first converted with
 * BitmapSourceToBitmap. The path overload that takes hotspots tries the file as a .ani or .cur
 * cursor first, then loads it as an image. Apart from the stream and single-path overloads,
 * failures are caught and returned as a null cursor.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using WelraTec.WindowsApi;
using WelraTec.Tools;
using Bitmap = System.Drawing.Bitmap;
using Image = System.Drawing.Image;

namespace WelraTec.Wpf.Utils
{
    /// <summary>
    /// CursorUtil
    /// </summary>
    public  class CursorUtil
    {
        public static Cursor CreateCursor(Stream stream)
        {
            // The Cursor constructor reads the stream as cursor data; invalid content throws, and
            // nothing here catches it.
            Cursor cursor = new Cursor(stream);
            return cursor;
        }
        /// <summary>
        /// 通过isf文件创建cursor
        /// </summary>
        /// <param name="path">*.ani or *.cur的光标文件</param>
        /// <returns>Cursor</returns>
        public static Cursor CreateCursor(String path)
        {
            // A call with only a path binds to this overload, because C# prefers the candidate
            // that needs no omitted optional arguments. Pass a hotspot to reach the overload below
            // that also accepts images.
            Cursor cursor = new Cursor(path);
            return cursor;
        }

        /// <summary>
        /// 通过图片创建cursor
        /// </summary>
        /// <param name="bs">位图</param>
        /// <param name="xHotSpot">横坐标</param>
        /// <param name="yHotSpot">纵坐标</param>
        /// <returns>Cursor</returns>
         public static Cursor CreateCursor(BitmapSource bs, uint xHotSpot = 0, uint yHotSpot = 0)
        {
            Cursor cursor = null;
            // If the conversion fails, null comes back and no cursor is attempted.
            Bitmap bm = BitmapSourceToBitmap(bs);
            if (bm != null)
            {
                try
                {
                    cursor = InternalCreateCursor(bm, xHotSpot, yHotSpot);
                }
                catch (Exception)
                {
                    cursor = null;
                }
            }
            return cursor;
        }

        /// <summary>
        /// 通过图片创建cursor
        /// </summary>
        /// <param name="bm">图片</param>
        /// <param name="xHotSpot">横坐标</param>
        /// <param name="yHotSpot">纵坐标</param>
        /// <returns>Cursor</returns>
        public static Cursor CreateCursor(Bitmap bm, uint xHotSpot = 0, uint yHotSpot = 0)
        {
            Cursor cursor = null;
            if (bm == null)
            {
                return cursor;
            }
            try
            {
                cursor = InternalCreateCursor(bm, xHotSpot, yHotSpot);
            }
            catch (Exception)
            {
                cursor = null;
            }

            return cursor;
        }
        /// <summary>
        /// 通过文件的cursor
        /// </summary>
        /// <param name="filePath">图片或是cur,ani文件路径</param>
        /// <param name="xHotSpot">横坐标</param>
        /// <param name="yHotSpot">纵坐标</param>
        /// <returns>Cursor</returns>
        public static Cursor CreateCursor(String filePath, uint xHotSpot = 0, uint yHotSpot = 0)
        {
            Cursor cursor = null;
            // Blank paths, directories and missing files return null before any loading is
            // attempted.
            if (string.IsNullOrWhiteSpace(filePath) || Directory.Exists(filePath) || !File.Exists(filePath))
            {
                return cursor;
            }
            // The extension test is case-sensitive, so a name ending in ".CUR" skips this branch
            // and is tried as an image.
            if (filePath.EndsWith(".ani") || filePath.EndsWith(".cur"))
            {
                try
                {
                    cursor = new Cursor(filePath);
                }
                catch (Exception)
                {
                    cursor = null;
                }
            }
            // Reached when the file is not .ani or .cur, or when the Cursor constructor failed.
            if (cursor == null)
            {
                Bitmap bm = null;
                try
                {
                    // Image.FromFile returns an Image. The "as Bitmap" cast yields null for
                    // non-bitmap images such as metafiles, and then no cursor is made.
                    bm = Image.FromFile(filePath) as Bitmap;
                    if (bm != null)
                    {
                        cursor = CreateCursor(bm, xHotSpot, yHotSpot);
                    }
                }
                catch (Exception)
                {
                    cursor = null;
                }
            }
            return cursor;
        }

        public static Bitmap BitmapSourceToBitmap(BitmapSource bi)
        {
            Bitmap image = null;
            if (bi == null)
            {
                return image;
            }
            using (MemoryStream outStream = new MemoryStream())
            {
                try
                {
                    // Encoding to BMP in memory produces a stream that System.Drawing can read.
                    BitmapEncoder enc = new BmpBitmapEncoder();
                    enc.Frames.Add(BitmapFrame.Create(bi));
                    enc.Save(outStream);
                    using (Bitmap streamImage = new Bitmap(outStream))
                    {
                        // A GDI+ Bitmap built from a stream needs that stream for its whole
                        // lifetime. Copying into a new Bitmap detaches the result before the using
                        // blocks dispose the stream and the temporary bitmap.
                        image = new Bitmap(streamImage);
                    }
                }
                catch (Exception)
                {
                    image = null;
                }

            }
            return image;
        }
        
        protected static Cursor InternalCreateCursor(Bitmap bitmap, uint xHotSpot, uint yHotSpot)
        {
            IconInfo tmp = new IconInfo();

            // GetHicon creates an icon handle from the bitmap, and GetIconInfo copies its details
            // into tmp so they can be reused below.
            WinAPi.GetIconInfo(bitmap.GetHicon(), ref tmp);
            tmp.xHotspot = xHotSpot;
            tmp.yHotspot = yHotSpot;
            // Setting fIcon to false marks the structure as a cursor, so CreateIconIndirect uses
            // the hotspot fields.
            tmp.fIcon = false;
            TSafeHandle handle = WinAPi.CreateIconIndirect(ref tmp);
            // Release is set to DestroyIcon, the Win32 call that frees handles made by
            // CreateIconIndirect.
            handle.Release = (h)=> WinAPi.DestroyIcon(h);
            return CursorInteropHelper.Create(handle);
        }
    }
}
