// Small working replacement of the point-cloud gesture recognizer (PDollarGestureRecognizer), with
// only what ShapeDrawer calls. Not the library's code.
//
// Gesture file format, read by GestureIO.ReadGestureFromFile: plain XML, one gesture a file.
//   <Gesture Name="土">
//     <Stroke>
//       <Point X="0" Y="0" />
//       <Point X="10" Y="0" />
//     </Stroke>
//     <Stroke> ... </Stroke>
//   </Gesture>
// Strokes are numbered in the order they stand; X and Y are numbers in any unit (invariant culture).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace PDollarGestureRecognizer
{
    public class Point
    {
        public float X, Y;
        public int StrokeID;

        public Point(float x, float y, int strokeId)
        {
            X = x;
            Y = y;
            StrokeID = strokeId;
        }
    }

    /// <summary>A named cloud of points, resampled to a fixed count, scaled to unit size and centred on its centroid.</summary>
    public class Gesture
    {
        public const int SamplingResolution = 32;

        public Point[] Points;
        public string Name;

        public Gesture(Point[] points, string gestureName = "")
        {
            Name = gestureName;
            Points = Normalize(Resample(points, SamplingResolution));
        }

        static float Distance(Point a, Point b) => MathF.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));

        /// <summary>n points spaced evenly along the strokes' total length; the gaps between strokes do not count.</summary>
        static Point[] Resample(Point[] points, int n)
        {
            if (points.Length == 0) return points;
            float length = 0;
            for (int i = 1; i < points.Length; i++)
                if (points[i].StrokeID == points[i - 1].StrokeID) length += Distance(points[i - 1], points[i]);
            if (length == 0) return Enumerable.Repeat(points[0], n).ToArray();

            float interval = length / (n - 1), carried = 0;
            var result = new List<Point> { points[0] };
            Point previous = points[0];
            for (int i = 1; i < points.Length && result.Count < n; i++)
            {
                Point current = points[i];
                if (current.StrokeID != previous.StrokeID)
                {
                    previous = current;
                    continue;
                }
                float d = Distance(previous, current);
                while (carried + d >= interval && d > 0 && result.Count < n)
                {
                    float f = (interval - carried) / d;
                    var q = new Point(previous.X + f * (current.X - previous.X), previous.Y + f * (current.Y - previous.Y), current.StrokeID);
                    result.Add(q);
                    d = Distance(q, current);
                    previous = q;
                    carried = 0;
                }
                carried += d;
                previous = current;
            }
            while (result.Count < n) result.Add(points[^1]);
            return result.ToArray();
        }

        static Point[] Normalize(Point[] points)
        {
            if (points.Length == 0) return points;
            float minX = points.Min(p => p.X), maxX = points.Max(p => p.X), minY = points.Min(p => p.Y), maxY = points.Max(p => p.Y);
            float size = Math.Max(maxX - minX, maxY - minY);
            if (size == 0) size = 1;
            float cx = points.Average(p => (p.X - minX) / size), cy = points.Average(p => (p.Y - minY) / size);
            return points.Select(p => new Point((p.X - minX) / size - cx, (p.Y - minY) / size - cy, p.StrokeID)).ToArray();
        }
    }

    public class Result
    {
        public string GestureClass;
        public float Score;
    }

    public static class PointCloudRecognizer
    {
        /// <summary>The template whose cloud lies nearest the candidate's; Score is 1 for a perfect match, falling to 0 as the clouds part.</summary>
        public static Result Classify(Gesture candidate, Gesture[] trainingSet)
        {
            var result = new Result { GestureClass = "", Score = 0 };
            if (candidate.Points.Length == 0) return result;
            float best = float.MaxValue;
            foreach (Gesture template in trainingSet)
            {
                float d = GreedyMatch(candidate.Points, template.Points);
                if (d < best)
                {
                    best = d;
                    result.GestureClass = template.Name;
                }
            }
            if (best < float.MaxValue) result.Score = Math.Max(0, 1 - 3 * best);
            return result;
        }

        /// <summary>The least mean matching distance over several starting points, matched both ways.</summary>
        static float GreedyMatch(Point[] a, Point[] b)
        {
            int n = a.Length, step = Math.Max(1, (int)MathF.Sqrt(n));
            float best = float.MaxValue;
            for (int start = 0; start < n; start += step)
                best = Math.Min(best, Math.Min(CloudDistance(a, b, start), CloudDistance(b, a, start)));
            return best;
        }

        /// <summary>Each point of a, from start on, takes the nearest unmatched point of b; earlier matches weigh more.</summary>
        static float CloudDistance(Point[] a, Point[] b, int start)
        {
            int n = a.Length;
            var matched = new bool[b.Length];
            float sum = 0, weights = 0;
            for (int k = 0; k < n; k++)
            {
                Point p = a[(start + k) % n];
                int nearest = -1;
                float nearestDistance = float.MaxValue;
                for (int j = 0; j < b.Length; j++)
                {
                    if (matched[j]) continue;
                    float d = MathF.Sqrt((p.X - b[j].X) * (p.X - b[j].X) + (p.Y - b[j].Y) * (p.Y - b[j].Y));
                    if (d < nearestDistance)
                    {
                        nearestDistance = d;
                        nearest = j;
                    }
                }
                matched[nearest] = true;
                float weight = 1 - (float)k / n;
                sum += weight * nearestDistance;
                weights += weight;
            }
            return sum / weights;
        }
    }

    public static class GestureIO
    {
        public static Gesture ReadGestureFromFile(string fileName)
        {
            XElement root = XDocument.Load(fileName).Root;
            var points = new List<Point>();
            int stroke = 0;
            foreach (XElement s in root.Elements("Stroke"))
            {
                foreach (XElement p in s.Elements("Point"))
                    points.Add(new Point(Number(p, "X"), Number(p, "Y"), stroke));
                stroke++;
            }
            return new Gesture(points.ToArray(), (string)root.Attribute("Name"));
        }

        static float Number(XElement e, string name) => float.Parse((string)e.Attribute(name), CultureInfo.InvariantCulture);
    }
}
