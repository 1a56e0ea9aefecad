/*
 * Captures a photo with the MAUI MediaPicker and turns it into an upright, downscaled JPEG in the
 * app's image folder. FotoAufnehmenAsync reads the capture, RotateImage turns the pixels by the
 * EXIF orientation angle, and BildgroesseSkalierenAsync scales the result to 1000 pixels wide
 * while keeping the aspect ratio; the bytes are then written under the capture's file name.
 * Because the pixels are already rotated, the saved file's EXIF orientation is reset and the
 * original capture is deleted. Only the file name is returned, which BilderService combines with
 * the same folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using ExifInterface = Android.Media.ExifInterface;
using Orientation = Android.Media.Orientation;

namespace GALTEBEX.CheckInApp.Services.Kamera
{
    public class KameraService : IKameraService
    {
        /// <summary>
        /// Returns an empty array when the bytes cannot be decoded; otherwise a 4000×3000 image at
        /// breite 1000 becomes 1000×750, encoded as JPEG at quality 92.
        /// </summary>
        public async Task<byte[]> BildgroesseSkalierenAsync(byte[] bild, float breite)
        {
            using var original = await BitmapFactory.DecodeByteArrayAsync(bild, 0, bild.Length);
          
            double hoehe = 0;

            if (original == null)
            {
                return new byte[] { };
            }

            hoehe = GetSkalierteHoehe(original, breite);

            return await BildSkalierenAsync(original, (int)breite, (int)hoehe, 92);
        }

        /// <summary>
        /// Keeps the aspect ratio, for example 1000 / 4000 * 3000 = 750; with a non-positive width
        /// or a zero-width bitmap the original height is returned.
        /// </summary>
        private static float GetSkalierteHoehe(Bitmap original, float breite)
        {
            if ((breite <= 0) || (original.Width <= 0))
            {
                return original.Height;
            }

            return (int)Math.Round(breite / original.Width * original.Height, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Returns an empty array when scaling yields no bitmap, since nothing is written to the
        /// stream.
        /// </summary>
        private static async Task<byte[]> BildSkalierenAsync(Bitmap original, int breite, int hoehe, int qualitaet)
        {
            using var memoStream = new System.IO.MemoryStream();

            using var resizedMap = Bitmap.CreateScaledBitmap(original, breite, hoehe, false);

            if (resizedMap != null)
            {
                await resizedMap.CompressAsync(Bitmap.CompressFormat.Jpeg, qualitaet, memoStream);
            }

            return memoStream.ToArray();
        }

        /// <summary>
        /// Only the three plain rotations map to an angle; undefined, normal, mirrored or
        /// transposed values and any read error give 0, which leaves the image unrotated.
        /// </summary>
        private int GetImageRotation(string filePath)
        {
            try
            {
                var exif = new ExifInterface(filePath);
                var orientation = (Orientation)exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Undefined);

                return orientation switch
                {
                    Orientation.Rotate90 => 90,
                    Orientation.Rotate180 => 180,
                    Orientation.Rotate270 => 270,
                    _ => 0
                };
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads the whole stream by its Length, so the stream must support Length; the EXIF angle
        /// comes from filePath, not from the stream.
        /// </summary>
        public byte[] RotateImage(Stream imageStream, string filePath)
        {
            var angle = GetImageRotation(filePath);

            byte[] imageData = new byte[imageStream.Length];
            imageStream.Read(imageData, 0, (int)imageStream.Length);
            using Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);

            var matrix = new Matrix();
            //rotate the image
            matrix.PostRotate(angle);

            if (originalImage != null)
            {
                // Rotating by 90 or 270 swaps width and height in the result.
                using var rotatedImage = Bitmap.CreateBitmap(originalImage, 0, 0, originalImage.Width, originalImage.Height, matrix, true);

                if (rotatedImage != null)
                {
                    //return the image as a byte array
                    using (var ms = new MemoryStream())
                    {
                        // Encoded at full quality here; the size reduction happens in the later
                        // scaling step.
                        rotatedImage.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                        return ms.ToArray();
                    }
                }
            }
            return new byte[] { };
        }

        public async Task<string> FotoAufnehmenAsync()
        {
            if (!MediaPicker.Default.IsCaptureSupported)
            {
                throw new Exception("Es kann kein Foto aufgenommen werden.");
            }

            FileResult photo;

            try
            {
                photo = await MediaPicker.Default.CapturePhotoAsync();
            }
            catch (FeatureNotSupportedException)
            {
                throw new Exception("Es kann kein Foto aufgenommen werden.");
            }
            catch (PermissionException)
            {
                throw new Exception("Die Berechtigung zur Aufnahme von Fotos ist benötigt.");
            }

            if (photo != null)
            {
                var fileName = photo.FileName;
                // Creates the image folder if absent; AnmeldungService.LogoutAsync removes it
                // again.
                Directory.CreateDirectory(System.IO.Path.Combine(FileSystem.Current.AppDataDirectory, Konstanten.BilderOrdnerName));
                string localFilePath = System.IO.Path.Combine(FileSystem.AppDataDirectory, Konstanten.BilderOrdnerName, fileName);

                //Meta Daten aufbereiten
                using Stream sourceStream = await photo.OpenReadAsync();

                var rotated = RotateImage(sourceStream, photo.FullPath);
                var skaliert = await BildgroesseSkalierenAsync(rotated, 1000);

                using Stream byteStream = new System.IO.MemoryStream(skaliert);
                using var localFileStream = System.IO.File.OpenWrite(localFilePath);

                await byteStream.CopyToAsync(localFileStream);

                //Orientation Metadaten entfernen
                var exifInterface = new ExifInterface(localFilePath);
                // Orientation 1 means normal, so viewers do not rotate the already rotated pixels
                // a second time.
                exifInterface.SetAttribute(ExifInterface.TagOrientation, "1");
                exifInterface.SaveAttributes();

                sourceStream.Dispose();
                byteStream.Dispose();
                sourceStream.Dispose();
                localFileStream.Dispose();
                exifInterface.Dispose();
                // Removes the original capture so only the processed copy remains.
                File.Delete(photo.FullPath);

                return fileName;
            }

            // Reached when no photo was returned.
            throw new Exception("Es wurde kein Bild aufgenommen.");
        }
    }
}
