/*
 * Paints an optional image at its own size from the canvas's top-left corner, and draws nothing
 * while no image is set.
 */
using Microsoft.Maui;
using Microsoft.Maui.Graphics;

namespace GALTEBEX.CheckInApp.ViewModels.ProbenDetail
{
    public class OCRDrawable : IDrawable
    {
        public Microsoft.Maui.Graphics.IImage? image { get; set; }

        public void Draw(ICanvas canvas, RectF dirtyRect)
        {
            if (image != null)
            {
                var position = new Rect(0, 0, image.Width, image.Height);
                // Fills behind the image with the canvas's current fill colour, which shows
                // through transparent pixels.
                canvas.FillRectangle(position);
                canvas.DrawImage(image, 0, 0, image.Width, image.Height);
            } 
        }
    }
}
