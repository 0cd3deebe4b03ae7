// Stand-in for the host's ESRI.ArcGIS.Geometry API: only the types and members the plug-in, its
// example and its tests use. Extents, centroids and rotations are computed for real.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType
    {
        esriGeometryNull, esriGeometryPoint, esriGeometryMultipoint, esriGeometryPolyline,
        esriGeometryPolygon, esriGeometryEnvelope, esriGeometryPath, esriGeometryAny,
        esriGeometryMultiPatch, esriGeometryRing, esriGeometryLine, esriGeometryCircularArc,
        esriGeometryBezier3Curve, esriGeometryEllipticArc, esriGeometryBag,
        esriGeometryTriangleStrip, esriGeometryTriangleFan, esriGeometryRay, esriGeometrySphere,
        esriGeometryTriangles
    }

    public interface IGeometry
    {
        IEnvelope Envelope { get; }
    }

    public interface ITransform2D
    {
        void Rotate(IPoint Origin, double rotationAngle);
    }

    public interface IArea
    {
        IPoint Centroid { get; }
    }

    public interface IPoint : IGeometry
    {
        double X { get; set; }
        double Y { get; set; }
        void PutCoords(double X, double Y);
    }

    public class Point : IPoint, IClone, ITransform2D
    {
        public double X { get; set; }
        public double Y { get; set; }

        public void PutCoords(double X, double Y)
        {
            this.X = X;
            this.Y = Y;
        }

        public IEnvelope Envelope
        {
            get { return Extent.Of(new IPoint[] { this }); }
        }

        public void Rotate(IPoint Origin, double rotationAngle)
        {
            double cos = Math.Cos(rotationAngle), sin = Math.Sin(rotationAngle);
            double dx = X - Origin.X, dy = Y - Origin.Y;
            PutCoords(Origin.X + dx * cos - dy * sin, Origin.Y + dx * sin + dy * cos);
        }

        public void Assign(IClone src)
        {
            PutCoords(((IPoint)src).X, ((IPoint)src).Y);
        }

        public IClone Clone()
        {
            return new Point { X = X, Y = Y };
        }

        public bool IsEqual(IClone other)
        {
            return other is IPoint && ((IPoint)other).X == X && ((IPoint)other).Y == Y;
        }

        public bool IsIdentical(IClone other)
        {
            return ReferenceEquals(this, other);
        }
    }

    public interface IEnvelope : IGeometry
    {
        double XMin { get; }
        double YMin { get; }
        double XMax { get; }
        double YMax { get; }
        double Width { get; }
        double Height { get; }
        IPoint LowerLeft { get; }
        IPoint UpperLeft { get; }
        IPoint UpperRight { get; }
        IPoint LowerRight { get; }
        void PutCoords(double XMin, double YMin, double XMax, double YMax);
        void Expand(double dx, double dy, bool asRatio);
        void Union(IEnvelope inEnvelope);
    }

    public class Envelope : IEnvelope, IArea
    {
        /// <summary>
        /// A new envelope reads 0 for every coordinate while it is still empty, whereas an empty
        /// ArcObjects envelope reports NaN.
        /// </summary>
        private bool _empty = true;

        public double XMin { get; private set; }
        public double YMin { get; private set; }
        public double XMax { get; private set; }
        public double YMax { get; private set; }
        public double Width { get { return XMax - XMin; } }
        public double Height { get { return YMax - YMin; } }
        public IPoint LowerLeft { get { return new Point { X = XMin, Y = YMin }; } }
        public IPoint UpperLeft { get { return new Point { X = XMin, Y = YMax }; } }
        public IPoint UpperRight { get { return new Point { X = XMax, Y = YMax }; } }
        public IPoint LowerRight { get { return new Point { X = XMax, Y = YMin }; } }
        public IPoint Centroid { get { return new Point { X = (XMin + XMax) / 2, Y = (YMin + YMax) / 2 }; } }

        IEnvelope IGeometry.Envelope
        {
            get
            {
                IEnvelope copy = new Envelope();
                copy.PutCoords(XMin, YMin, XMax, YMax);
                return copy;
            }
        }

        public void PutCoords(double XMin, double YMin, double XMax, double YMax)
        {
            this.XMin = Math.Min(XMin, XMax);
            this.YMin = Math.Min(YMin, YMax);
            this.XMax = Math.Max(XMin, XMax);
            this.YMax = Math.Max(YMin, YMax);
            _empty = false;
        }

        /// <summary>
        /// As a ratio, dx and dy scale the width and height about the centre; otherwise they are
        /// added on each side.
        /// </summary>
        public void Expand(double dx, double dy, bool asRatio)
        {
            double halfX = asRatio ? Width * (dx - 1) / 2 : dx;
            double halfY = asRatio ? Height * (dy - 1) / 2 : dy;
            PutCoords(XMin - halfX, YMin - halfY, XMax + halfX, YMax + halfY);
        }

        public void Union(IEnvelope inEnvelope)
        {
            if (_empty)
                PutCoords(inEnvelope.XMin, inEnvelope.YMin, inEnvelope.XMax, inEnvelope.YMax);
            else
                PutCoords(Math.Min(XMin, inEnvelope.XMin), Math.Min(YMin, inEnvelope.YMin),
                    Math.Max(XMax, inEnvelope.XMax), Math.Max(YMax, inEnvelope.YMax));
        }
    }

    public interface IPolyline : IGeometry
    {
        IPoint FromPoint { get; set; }
        IPoint ToPoint { get; set; }
    }

    /// <summary>
    /// A polyline in this stub is only its two end points, while an ArcObjects polyline can hold
    /// any number of vertices between them.
    /// </summary>
    public class Polyline : IPolyline, ITransform2D
    {
        public IPoint FromPoint { get; set; }
        public IPoint ToPoint { get; set; }

        public IEnvelope Envelope
        {
            get { return Extent.Of(new[] { FromPoint, ToPoint }); }
        }

        public void Rotate(IPoint Origin, double rotationAngle)
        {
            ((ITransform2D)FromPoint).Rotate(Origin, rotationAngle);
            ((ITransform2D)ToPoint).Rotate(Origin, rotationAngle);
        }
    }

    public interface IPointCollection
    {
        int PointCount { get; }
        IPoint get_Point(int i);
        void AddPoint(IPoint inPoint, ref object before, ref object after);
    }

    public interface IPolygon : IGeometry
    {
        void Close();
    }

    public class PolygonClass : IPolygon, IPointCollection
    {
        private readonly List<IPoint> _points = new List<IPoint>();

        public int PointCount { get { return _points.Count; } }

        public IPoint get_Point(int i)
        {
            return _points[i];
        }

        /// <summary>
        /// before and after are ignored in this stub, so the point always goes to the end.
        /// ArcObjects inserts it before or after the given index when one is passed.
        /// </summary>
        public void AddPoint(IPoint inPoint, ref object before, ref object after)
        {
            _points.Add(inPoint);
        }

        /// <summary>
        /// Ends the ring on its first point.
        /// </summary>
        public void Close()
        {
            if (_points.Count > 0 && !((IClone)_points[0]).IsEqual((IClone)_points[_points.Count - 1]))
                _points.Add((IPoint)((IClone)_points[0]).Clone());
        }

        /// <summary>
        /// With no points, Extent.Of throws from Min rather than giving the empty envelope
        /// ArcObjects returns.
        /// </summary>
        public IEnvelope Envelope
        {
            get { return Extent.Of(_points); }
        }
    }

    internal static class Extent
    {
        internal static IEnvelope Of(IEnumerable<IPoint> points)
        {
            IEnvelope envelope = new Envelope();
            envelope.PutCoords(points.Min(p => p.X), points.Min(p => p.Y), points.Max(p => p.X), points.Max(p => p.Y));
            return envelope;
        }
    }
}
