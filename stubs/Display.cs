// Stand-in for the host's ESRI.ArcGIS.Display API: only the types and members the plug-in, its
// example and its tests use. Symbols copy and compare for real and text is measured with
// System.Drawing; the display paints nothing and only records what it is asked to draw.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    public enum esriDrawStyle { esriDSNormal, esriDSSymbol }
    public enum esriSimpleLineStyle { esriSLSSolid, esriSLSDash, esriSLSDot }
    public enum esriSimpleMarkerStyle { esriSMSCircle, esriSMSSquare }
    public enum esriSimpleFillStyle { esriSFSSolid, esriSFSHollow }
    public enum esriTextHorizontalAlignment { esriTHALeft, esriTHACenter, esriTHARight, esriTHAFull }

    public interface IColor
    {
        int RGB { get; set; }
    }

    public interface IRgbColor : IColor
    {
        int Red { get; set; }
        int Green { get; set; }
        int Blue { get; set; }
    }

    public class RgbColorClass : IRgbColor, IClone
    {
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }

        /// <summary>
        /// Red in the low byte, then green, then blue.
        /// </summary>
        public int RGB
        {
            get { return Red | Green << 8 | Blue << 16; }
            set { Red = value & 0xFF; Green = value >> 8 & 0xFF; Blue = value >> 16 & 0xFF; }
        }

        public void Assign(IClone src)
        {
            RGB = ((IColor)src).RGB;
        }

        public IClone Clone()
        {
            return new RgbColorClass { RGB = RGB };
        }

        public bool IsEqual(IClone other)
        {
            return other is IColor && ((IColor)other).RGB == RGB;
        }

        public bool IsIdentical(IClone other)
        {
            return ReferenceEquals(this, other);
        }
    }

    public class RgbColor : RgbColorClass { }

    public interface ISymbol { }

    /// <summary>
    /// Base of the stand-in symbols: a copy clones the colours and symbols it holds, and two
    /// symbols are equal when they are of one type and each of their properties is equal.
    /// </summary>
    public abstract class Symbol : ISymbol, IClone
    {
        private IEnumerable<PropertyInfo> Properties
        {
            get { return GetType().GetProperties().Where(p => p.CanRead && p.CanWrite); }
        }

        public void Assign(IClone src)
        {
            foreach (PropertyInfo property in Properties)
            {
                object value = property.GetValue(src);
                property.SetValue(this, value is IClone ? ((IClone)value).Clone() : value);
            }
        }

        public IClone Clone()
        {
            IClone copy = (IClone)Activator.CreateInstance(GetType());
            copy.Assign(this);
            return copy;
        }

        public bool IsEqual(IClone other)
        {
            return other != null && other.GetType() == GetType() && Properties.All(p =>
            {
                object mine = p.GetValue(this), theirs = p.GetValue(other);
                return mine is IClone ? ((IClone)mine).IsEqual(theirs as IClone) : Equals(mine, theirs);
            });
        }

        public bool IsIdentical(IClone other)
        {
            return ReferenceEquals(this, other);
        }
    }

    public interface IMarkerSymbol : ISymbol
    {
        IColor Color { get; set; }
        double Size { get; set; }
    }

    public interface ISimpleMarkerSymbol : IMarkerSymbol
    {
        esriSimpleMarkerStyle Style { get; set; }
    }

    public class SimpleMarkerSymbol : Symbol, ISimpleMarkerSymbol
    {
        public IColor Color { get; set; }
        public double Size { get; set; }
        public esriSimpleMarkerStyle Style { get; set; }
    }

    public interface ILineSymbol : ISymbol
    {
        IColor Color { get; set; }
        double Width { get; set; }
    }

    public interface ISimpleLineSymbol : ILineSymbol
    {
        esriSimpleLineStyle Style { get; set; }
    }

    public class SimpleLineSymbolClass : Symbol, ISimpleLineSymbol
    {
        public IColor Color { get; set; }
        public double Width { get; set; }
        public esriSimpleLineStyle Style { get; set; }
    }

    public class SimpleLineSymbol : SimpleLineSymbolClass { }

    public interface IFillSymbol : ISymbol
    {
        IColor Color { get; set; }
        ILineSymbol Outline { get; set; }
    }

    public interface ISimpleFillSymbol : IFillSymbol
    {
        esriSimpleFillStyle Style { get; set; }
    }

    public class SimpleFillSymbol : Symbol, ISimpleFillSymbol
    {
        public IColor Color { get; set; }
        public ILineSymbol Outline { get; set; }
        public esriSimpleFillStyle Style { get; set; }
    }

    public interface ITextSymbol : ISymbol
    {
        IColor Color { get; set; }
        double Size { get; set; }
        esriTextHorizontalAlignment HorizontalAlignment { get; set; }
        void GetTextSize(int hDC, IDisplayTransformation Transformation, string Text, out double xSize, out double ySize);
    }

    public class TextSymbol : Symbol, ITextSymbol
    {
        public IColor Color { get; set; } = new RgbColorClass();
        public double Size { get; set; } = 8;
        public esriTextHorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>
        /// Measures the text in points with a sans-serif font of the symbol's size.
        /// </summary>
        public void GetTextSize(int hDC, IDisplayTransformation Transformation, string Text, out double xSize, out double ySize)
        {
            // The hDC and transformation arguments are ignored here, whereas the library measures
            // the text on the given device context.
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, (float)Size))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                SizeF size = graphics.MeasureString(Text, font);
                xSize = size.Width;
                ySize = size.Height;
            }
        }
    }

    public interface IDisplayTransformation
    {
        IEnvelope VisibleBounds { get; set; }
        IEnvelope FittedBounds { get; }
    }

    /// <summary>
    /// Both bounds are handed out as copies, so a caller that expands them changes nothing here.
    /// </summary>
    public class DisplayTransformation : IDisplayTransformation
    {
        private IEnvelope _bounds = new Envelope();

        public DisplayTransformation()
        {
            _bounds.PutCoords(0, 0, 192, 96);
        }

        public IEnvelope VisibleBounds
        {
            get { return _bounds.Envelope; }
            set { _bounds = value.Envelope; }
        }

        public IEnvelope FittedBounds
        {
            get { return _bounds.Envelope; }
        }
    }

    public interface IDisplay
    {
        int hDC { get; }
        IDisplayTransformation DisplayTransformation { get; }
        void SetSymbol(ISymbol sym);
        void DrawPoint(IGeometry Point);
        void DrawPolyline(IGeometry Polyline);
        void DrawPolygon(IGeometry Polygon);
        void StartDrawing(int hDC, short cacheID);
        void FinishDrawing();
    }

    public interface IScreenDisplay : IDisplay { }

    /// <summary>
    /// Paints nothing: each draw is recorded with the symbol set at the time, in Drawn.
    /// </summary>
    public class ScreenDisplayClass : IScreenDisplay
    {
        private ISymbol _symbol;

        public List<KeyValuePair<ISymbol, IGeometry>> Drawn { get; } = new List<KeyValuePair<ISymbol, IGeometry>>();
        public int hDC { get; private set; }
        public IDisplayTransformation DisplayTransformation { get; } = new DisplayTransformation();

        public void SetSymbol(ISymbol sym)
        {
            _symbol = sym;
        }

        public void DrawPoint(IGeometry Point)
        {
            Drawn.Add(new KeyValuePair<ISymbol, IGeometry>(_symbol, Point));
        }

        public void DrawPolyline(IGeometry Polyline)
        {
            DrawPoint(Polyline);
        }

        public void DrawPolygon(IGeometry Polygon)
        {
            DrawPoint(Polygon);
        }

        public void StartDrawing(int hDC, short cacheID)
        {
            this.hDC = hDC;
        }

        public void FinishDrawing()
        {
            hDC = 0;
        }
    }

    public interface ISymbologyEnvironment2
    {
        bool OutputGDICommentForFeatureAttributes { get; }
        bool OutputGDICommentForHyperlinks { get; }
    }

    public class SymbologyEnvironmentClass : ISymbologyEnvironment2
    {
        /// <summary>
        /// Both flags are fixed at false here, whereas the library returns the settings held in its
        /// symbology environment.
        /// </summary>
        public bool OutputGDICommentForFeatureAttributes { get { return false; } }
        public bool OutputGDICommentForHyperlinks { get { return false; } }
    }
}
