/*
 * A recognized word with its text and box; assigning boundingBox, a flat list of corner
 * coordinates, also computes rotation and bounding from it, so both keep their defaults until a
 * box is set.
 */
using Microsoft.Maui.Graphics;

namespace GALTEBEX.CheckInApp.Models;

public class OCRWord
{
    private List<int> boundingBoxPrivate;

    /// <summary>
    /// Gives the direction from start to arrival in degrees, within 0 to 360: Atan2 yields -180 to
    /// 180, and adding 360 and then taking the remainder turns -90 into 270.
    /// </summary>
    private double CalculeAngle(Point start, Point arrival)
    {
        double adjacent = arrival.X - start.X;
        double opposite = arrival.Y - start.Y;


        return (Math.Atan2(opposite, adjacent) * 180 / Math.PI + 360) % 360;
    }

    public List<int> boundingBox {
        get => boundingBoxPrivate;
        set {
            this.boundingBoxPrivate = value;

            List<int> boundingBox = value;

            // The list must hold an even count, x then y for each corner, and at least six
            // numbers, since later steps read indexes 0 to 5; otherwise an index exception is
            // thrown.
            PointF[] points = new PointF[boundingBox.Count / 2];
            var pointsIndex = 0;
            for (int i = 0; i < boundingBox.Count; i += 2)
            {
                points[pointsIndex] = new PointF(boundingBox[i], boundingBox[i + 1]);
                pointsIndex++;
            }

            float minX = 0;
            float minY = 0;
            float maxX = 0;
            float maxY = 0;
            var isFirstIteration = true;
            foreach (var point in points)
            {
                if (isFirstIteration)
                {
                    minX = point.X;
                    minY = point.Y;
                    isFirstIteration = false;
                    continue;
                }


                if (point.X < minX)
                {
                    minX = point.X;
                }
                else if (point.X > maxX)
                {
                    maxX = point.X;
                }

                if (point.Y < minY)
                {
                    minY = point.Y;
                }
                else if (point.Y > maxY)
                {
                    maxY = point.Y;
                }
            }

            // Corners (0,0) and (10,10) give a rotation of 45 degrees.
            this.rotation = this.CalculeAngle(new PointF(boundingBox[0], boundingBox[1]),
                new PointF(boundingBox[2], boundingBox[3]));

            // breite is the length of the edge from the second corner to the third, and hoehe is
            // the length from the first to the second; the Rect starts at the first corner and
            // takes hoehe as its width and breite as its height.
            var breite =
                Math.Sqrt(Math.Pow(boundingBox[2] - boundingBox[4], 2) + Math.Pow(boundingBox[3] - boundingBox[5], 2));

            var hoehe =
                Math.Sqrt(Math.Pow(boundingBox[2] - boundingBox[0], 2) + Math.Pow(boundingBox[3] - boundingBox[1], 2));
            this.bounding = new Rect(boundingBox[0], boundingBox[1], hoehe, breite);
        }
    }

    public double rotation { get; set; }
    public Rect bounding { get; set; }
    public string text { get; set; }
}
