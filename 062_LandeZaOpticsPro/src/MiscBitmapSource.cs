using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using System.IO;

namespace LandeZa.OpticsPro
{
	public class MiscBitmapSource
	{
        /// <summary>
        /// Used to release the GDI bitmap handle that GetHbitmap creates.
        /// </summary>
        [DllImport("gdi32")]
        public static extern bool DeleteObject(System.IntPtr hObject);

		/// <summary>
		/// Save a JPEG file into BitmapSource
		/// </summary>
		/// <param name="fs">Output stream</param>
		/// <param name="bmpSrc">BitmapSource</param>
		static public void SaveToJPEG(FileStream fs, BitmapSource bmpSrc)
		{
			JpegBitmapEncoder encoder = new JpegBitmapEncoder();
			// JPEG quality is fixed at 90 on the encoder's 1 to 100 scale.
			encoder.QualityLevel = 90;
			BitmapFrame outputFrame = BitmapFrame.Create(bmpSrc);
			encoder.Frames.Add(outputFrame);
			// The stream is left open; the caller flushes and closes it.
			encoder.Save(fs);
		}

		/// <summary>
		/// Save a PNG file into BitmapSource
		/// </summary>
		/// <param name="fs">Output stream</param>
		/// <param name="bmpSrc">BitmapSource</param>
		static public void SaveToPNG(FileStream fs, BitmapSource bmpSrc)
		{
			PngBitmapEncoder encoder = new PngBitmapEncoder();
			BitmapFrame outputFrame = BitmapFrame.Create(bmpSrc);
			encoder.Frames.Add(outputFrame);
			encoder.Save(fs);
		}

		/// <summary>
		/// Save a BMP file into BitmapSource
		/// </summary>
		/// <param name="fs">Output stream</param>
		/// <param name="bmpSrc">BitmapSource</param>
		static public void SaveToBMP(FileStream fs, BitmapSource bmpSrc)
		{
			// Create a BMP
			BmpBitmapEncoder encoder = new BmpBitmapEncoder();
			BitmapFrame outputFrame = BitmapFrame.Create(bmpSrc);
			encoder.Frames.Add(outputFrame);
			encoder.Save(fs);
		}

        /// <summary>
        /// Convert a BitmapSource image to a bitmap in a memory bitmap format
        /// </summary>
        /// <param name="bitmapsource">The bitmapSource image to convert</param>
        /// <returns>The bitmap in bmp (memory) format</returns>
        static public System.Drawing.Bitmap BitmapFromBitmapSource(System.Windows.Media.Imaging.BitmapSource bitmapsource)
        {
            System.Drawing.Bitmap bitmap;

            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapsource));
                enc.Save(outStream);
                // GDI+ needs a stream-based Bitmap's stream kept alive for the Bitmap's lifetime,
                // so the Bitmap is built on its own copy of the data, which the using block leaves open.
                bitmap = new System.Drawing.Bitmap(new MemoryStream(outStream.ToArray()));
            }

            return bitmap;
        }

        /// <summary>
        /// Convert a Bitmap (from Drawing) to a Windows Mediat Imaging Bitmap Source
        /// </summary>
        /// <param name="bitmap">The source bitmap (System.Drawing)</param>
        /// <returns>The converted bitmap</returns>
        static public System.Windows.Media.Imaging.BitmapSource BitmapToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            // GetHbitmap makes a new GDI object each call; it must be deleted after the copy is
            // made, or GDI handles leak.
            System.IntPtr bitmaphandle = bitmap.GetHbitmap();
            System.Windows.Media.Imaging.BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bitmaphandle, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            // Freezing makes the result usable from threads other than the one that created it.
            bitmapSource.Freeze();
            DeleteObject(bitmaphandle);

            return bitmapSource;
        }

        static public System.Windows.Media.Imaging.BitmapSource ReadJPEGFile(string path)
        {
            try
            {
                System.Uri imageUri = new System.Uri(path, System.UriKind.Absolute);
                JpegBitmapDecoder bmpDecoder = new JpegBitmapDecoder(imageUri, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                if (bmpDecoder == null)
                {
                    return null;
                }

                // Only the first frame is read.
                System.Windows.Media.Imaging.BitmapSource bmpSrc = bmpDecoder.Frames[0];
                // Freezing lets the image be handed to another thread; any decoding failure is
                // caught and returns null.
                bmpSrc.Freeze();

                return bmpSrc;
            }
            catch
            {
                return null;
            }
        }

        static public BitmapSource ReadPNGFile(string path)
        {
            try
            {
                System.Uri imageUri = new System.Uri(path, System.UriKind.Absolute);
                PngBitmapDecoder bmpDecoder = new PngBitmapDecoder(imageUri, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                if (bmpDecoder == null)
                {
                    return null;
                }

                BitmapSource bmpSrc = bmpDecoder.Frames[0];
                bmpSrc.Freeze();

                return bmpSrc;
            }
            catch
            {
                return null;
            }
        }

        static public BitmapSource ReadBMPFile(string path)
        {
            try
            {
                System.Uri imageUri = new System.Uri(path, System.UriKind.Absolute);
                BmpBitmapDecoder bmpDecoder = new BmpBitmapDecoder(imageUri, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                if (bmpDecoder == null)
                {
                    return null;
                }

                BitmapSource bmpSrc = bmpDecoder.Frames[0];
                bmpSrc.Freeze();

                return bmpSrc;
            }
            catch
            {
                return null;
            }
        }


		/// <summary>
		/// Read BitmapSource from file
		/// </summary>
		/// <param name="i_path">File path</param>
		/// <returns>BitmapSource</returns>
		static public System.Windows.Media.Imaging.BitmapSource ReadBitmapSource(string i_path)
		{
			// Only .jpg, .png and .bmp are read, case-insensitively; any other extension yields
			// null after the existence check or the retries.
			string strExtension = Path.GetExtension(i_path);

			BitmapSource bmpSrc = null;
			// Probleme si le fichier n'est pas encore accessible : on fait une nouvelle tentative
			for (int nTry = 10; nTry > 0; nTry--)
			{
				if (string.Compare(strExtension, ".jpg", true) == 0)
				{
                    bmpSrc = ReadJPEGFile(i_path);
				}
				else if (string.Compare(strExtension, ".png", true) == 0)
				{
                    bmpSrc = ReadPNGFile(i_path);
				}
				else if (string.Compare(strExtension, ".bmp", true) == 0)
				{
                    bmpSrc = ReadBMPFile(i_path);
				}

				if (bmpSrc != null)
				{
					return bmpSrc;
				}

				// La premiere fois, on vérifie si le fichier existe
				if (nTry == 10)
				{
					// A missing file returns at once instead of being retried.
					if (!File.Exists(i_path)) // Le fichier n'existe pas, il ne faut pas relire 10 fois !!
						return null;
				}
				else
				{
					System.Threading.Thread.Sleep(200);
				}
			}
			return null;
		}

		/// <summary>
		/// Save a BitmapSource into file
		/// </summary>
		/// <param name="i_path">File path</param>
		/// <param name="i_bmpSrc">BitmapSource</param>
		/// <returns>True if successful</returns>
		static public bool SaveBitmapSource(string i_path, BitmapSource i_bmpSrc)
		{
			try
			{
				// Another extension returns false without creating or truncating the file.
				string strExtension = Path.GetExtension(i_path);
				if (string.Compare(strExtension, ".jpg", true) != 0 && string.Compare(strExtension, ".png", true) != 0 && string.Compare(strExtension, ".bmp", true) != 0)
					return false;
				FileStream fs = new FileStream(i_path, FileMode.Create);

				if (string.Compare(strExtension, ".jpg", true) == 0)
				{
					SaveToJPEG(fs, i_bmpSrc);
				}
				else if (string.Compare(strExtension, ".png", true) == 0)
				{
					SaveToPNG(fs, i_bmpSrc);
				}
				else if (string.Compare(strExtension, ".bmp", true) == 0)
				{
					int nbPixel = i_bmpSrc.PixelWidth * i_bmpSrc.PixelHeight;
					// Under 65535 pixels (for example 200x300 = 60000), the BMP is written as
					// 16-bit RGB565 at the same width; larger images keep their format.
					if (nbPixel < 65535)
					{
						BitmapSource bmp = Convert(i_bmpSrc, i_bmpSrc.PixelWidth, System.Drawing.Imaging.PixelFormat.Format16bppRgb565);
						SaveToBMP(fs, bmp);
					}
					else
						SaveToBMP(fs, i_bmpSrc);
				}

				fs.Flush();
				fs.Close();
				return true;
			}
			catch
			{
				// The stream is not closed when an exception is thrown.
				return false;
			}
		}

		/// <summary>
		/// Utilise GDI pour une conversion de qualité
		/// </summary>
		/// <param name="i_bmpSrc">Image à convertir</param>
		/// <param name="i_requiredWidth">Taille souhaitée</param>
		/// <returns></returns>
        static public BitmapSource Convert(BitmapSource i_bmpSrc, int i_requiredWidth)
		{
			// Undefined means the output keeps the source bitmap's pixel format.
			return MiscBitmapSource.Convert(i_bmpSrc, i_requiredWidth, System.Drawing.Imaging.PixelFormat.Undefined);
		}


        static public BitmapSource Convert(BitmapSource i_bmpSrc, int i_requiredWidth, System.Drawing.Imaging.PixelFormat pixelFormat)
		{
			// A null or zero-width source gives null, which also prevents the division by zero in
			// the height computation.
			if (i_bmpSrc == null || i_bmpSrc.PixelWidth == 0) return null;
			System.Drawing.Bitmap pBmp = MiscBitmapSource.BitmapFromBitmapSource(i_bmpSrc);

			// The height keeps the aspect ratio, rounded to nearest: source 1000x750 at width 400
			// gives 400*750/1000 + 0.5 = 300.5, so 300.
			int nNewHeight = (int)((((double)i_requiredWidth) * i_bmpSrc.PixelHeight / i_bmpSrc.PixelWidth) + 0.5);
			System.Drawing.Imaging.PixelFormat destFormat = pixelFormat == System.Drawing.Imaging.PixelFormat.Undefined ? pBmp.PixelFormat : pixelFormat;
			if ((destFormat & System.Drawing.Imaging.PixelFormat.Indexed) != 0)
				destFormat = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
			System.Drawing.Bitmap bmpDest = new System.Drawing.Bitmap(i_requiredWidth, nNewHeight, destFormat);

			System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(bmpDest);
			bool bUseResample = false;
			// Bilinear when shrinking, high-quality bicubic when enlarging; at equal width the
			// image is copied unscaled.
			if (i_requiredWidth < i_bmpSrc.PixelWidth)
			{
				bUseResample = true;
				graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
			}
			else if (i_requiredWidth > i_bmpSrc.PixelWidth)
			{
				bUseResample = true;
				graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			}

			// On ne rééchantillonne que si on doit faire un redimensionnement
			if (bUseResample)
			{
				// On recalcule la hauteur pour avoir un pourcentage avec des flottants
				int nSaveNewHeight = (int)((((double)i_requiredWidth) * i_bmpSrc.PixelHeight / i_bmpSrc.PixelWidth) + 0.5);
				System.Drawing.Rectangle targetRect = new System.Drawing.Rectangle(0, 0, i_requiredWidth, nSaveNewHeight);

				graph.DrawImage(pBmp, targetRect, 0, 0, i_bmpSrc.PixelWidth, i_bmpSrc.PixelHeight, System.Drawing.GraphicsUnit.Pixel);
			}
			else
			{
                graph.DrawImage(pBmp, 0, 0, i_bmpSrc.PixelWidth, i_bmpSrc.PixelHeight);
			}

			// The Graphics object and bmpDest are not disposed here.
			pBmp.Dispose();

			// Conversion vers un Bitmap de WPF
			return BitmapToBitmapSource(bmpDest);
		}
	}
}
