// Stand-in for the host's ESRI.ArcGIS.Carto API: only the types and members the plug-in, its
// example and its tests use. Layers copy themselves, elements know their extents and rotate for
// real, and a legend regenerates its items' graphics on a display that paints nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public interface ILayer
    {
        string Name { get; set; }
    }

    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
    }

    public interface IGeoFeatureLayer : IFeatureLayer
    {
        IFeatureRenderer Renderer { get; set; }
    }

    public class FeatureLayer : IGeoFeatureLayer, IPersistVariant
    {
        public string Name { get; set; }
        public IFeatureClass FeatureClass { get; set; }
        public IFeatureRenderer Renderer { get; set; }

        public UID ID
        {
            // The stub type carries no Guid attribute, so this gives the runtime's GUID for the
            // stub rather than the FeatureLayer class ID the library reports.
            get { return new UIDClass { Value = GetType().GUID.ToString("B") }; }
        }

        public void Load(IVariantStream Stream)
        {
            Name = (string)Stream.Read();
            FeatureClass = (IFeatureClass)Stream.Read();
            Renderer = (IFeatureRenderer)Stream.Read();
        }

        public void Save(IVariantStream Stream)
        {
            Stream.Write(Name);
            Stream.Write(FeatureClass);
            Stream.Write(Renderer);
        }
    }

    public interface IFeatureRenderer
    {
        bool CanRender(IFeatureClass featClass, IDisplay Display);
        void Draw(IFeatureCursor Cursor, esriDrawPhase DrawPhase, IDisplay Display, ITrackCancel TrackCancel);
        void PrepareFilter(IFeatureClass fc, IQueryFilter queryFilter);
    }

    public interface IFeatureIDSet { }

    public interface ITransparencyRenderer { }

    public interface IExportSupport { }

    public interface IFeatureExportInfoGenerator
    {
        void GenerateFeatureInfo(IFeature Feature, IDisplay Display);
        void GenerateHyperlinkInfo(IFeature Feature, IDisplay Display);
    }

    public interface ILegendInfo
    {
        ILegendGroup get_LegendGroup(int Index);
        ILegendItem LegendItem { get; }
    }

    public interface ILegendGroup
    {
        string Heading { get; set; }
        bool Editable { get; set; }
        int ClassCount { get; }
        void AddClass(ILegendClass LegendClass);
        ILegendClass get_Class(int Index);
    }

    public class LegendGroupClass : ILegendGroup
    {
        private readonly List<ILegendClass> _classes = new List<ILegendClass>();

        public string Heading { get; set; }
        public bool Editable { get; set; }
        public int ClassCount { get { return _classes.Count; } }

        public void AddClass(ILegendClass LegendClass)
        {
            _classes.Add(LegendClass);
        }

        public ILegendClass get_Class(int Index)
        {
            return _classes[Index];
        }
    }

    public interface ILegendClass
    {
        ISymbol Symbol { get; set; }
        string Label { get; set; }
        ILegendClassFormat Format { get; set; }
    }

    public class LegendClassClass : ILegendClass
    {
        public ISymbol Symbol { get; set; }
        public string Label { get; set; }
        public ILegendClassFormat Format { get; set; }
    }

    public interface ILegendClassFormat
    {
        ITextSymbol LabelSymbol { get; set; }
    }

    public class LegendClassFormatClass : ILegendClassFormat, IClone
    {
        public ITextSymbol LabelSymbol { get; set; } = new TextSymbol();

        public void Assign(IClone src)
        {
            LabelSymbol = (ITextSymbol)((IClone)((ILegendClassFormat)src).LabelSymbol).Clone();
        }

        public IClone Clone()
        {
            IClone copy = new LegendClassFormatClass();
            copy.Assign(this);
            return copy;
        }

        public bool IsEqual(IClone other)
        {
            return other is ILegendClassFormat && ((IClone)LabelSymbol).IsEqual((IClone)((ILegendClassFormat)other).LabelSymbol);
        }

        public bool IsIdentical(IClone other)
        {
            return ReferenceEquals(this, other);
        }
    }

    public interface ILegendItem
    {
        short Columns { get; set; }
        int GroupIndex { get; set; }
        ITextSymbol HeadingSymbol { get; set; }
        bool KeepTogether { get; set; }
        ILayer Layer { get; set; }
        ITextSymbol LayerNameSymbol { get; set; }
        ILegendClassFormat LegendClassFormat { get; set; }
        bool NewColumn { get; set; }
        bool ShowDescriptions { get; set; }
        bool ShowHeading { get; set; }
        bool ShowLabels { get; set; }
        bool ShowLayerName { get; set; }
        double Width { get; }
        double Height { get; }
        IEnumElement Graphics { get; }
        void CreateGraphics(IDisplay Display, ILegendFormat LegendFormat);
        bool get_CanDisplay(ILayer Layer);
    }

    public interface ILegendItem2 { }

    public interface ILegendItem3
    {
        double ReferenceScaleRatio { get; set; }
    }

    public interface ILayerEffects { }

    public interface IPatch
    {
        IGeometry get_Geometry(IEnvelope Bounds);
    }

    /// <summary>
    /// An area patch that fills the bounds it is given.
    /// </summary>
    public class AreaPatchClass : IPatch
    {
        public IGeometry get_Geometry(IEnvelope Bounds)
        {
            return Bounds.Envelope;
        }
    }

    public interface ILegendFormat
    {
        IPatch DefaultAreaPatch { get; set; }
        double TextGap { get; set; }
        double LayerNameGap { get; set; }
        double HeadingGap { get; set; }
        double GroupGap { get; set; }
        double VerticalPatchGap { get; set; }
    }

    public class LegendFormatClass : ILegendFormat
    {
        public IPatch DefaultAreaPatch { get; set; } = new AreaPatchClass();
        public double TextGap { get; set; } = 4;
        public double LayerNameGap { get; set; } = 5;
        public double HeadingGap { get; set; } = 5;
        public double GroupGap { get; set; } = 5;
        public double VerticalPatchGap { get; set; } = 5;
    }

    public interface IElement
    {
        IGeometry Geometry { get; set; }
        void QueryBounds(IDisplay Display, IEnvelope Bounds);
    }

    public interface IEnumElement
    {
        void Reset();
        IElement Next();
    }

    public class EnumElement : IEnumElement
    {
        private readonly IList<IElement> _elements;
        private int _position;

        internal EnumElement(IList<IElement> elements)
        {
            _elements = elements;
        }

        public void Reset()
        {
            _position = 0;
        }

        public IElement Next()
        {
            return _position < _elements.Count ? _elements[_position++] : null;
        }
    }

    /// <summary>
    /// QueryBounds puts the element's extent into the envelope it is given; Rotate turns the
    /// geometry about the origin.
    /// </summary>
    public abstract class Element : IElement, ITransform2D
    {
        public IGeometry Geometry { get; set; }

        protected virtual IEnvelope Extent(IDisplay Display)
        {
            return Geometry.Envelope;
        }

        public void QueryBounds(IDisplay Display, IEnvelope Bounds)
        {
            IEnvelope extent = Extent(Display);
            Bounds.PutCoords(extent.XMin, extent.YMin, extent.XMax, extent.YMax);
        }

        public virtual void Rotate(IPoint Origin, double rotationAngle)
        {
            ((ITransform2D)Geometry).Rotate(Origin, rotationAngle);
        }
    }

    public interface ITextElement
    {
        string Text { get; set; }
        ITextSymbol Symbol { get; set; }
    }

    /// <summary>
    /// The text runs from its point along Angle, in degrees, and its symbol's alignment places it
    /// left of, about or right of that point.
    /// </summary>
    public class TextElement : Element, ITextElement
    {
        public string Text { get; set; }
        public ITextSymbol Symbol { get; set; }
        public double Angle { get; set; }

        public override void Rotate(IPoint Origin, double rotationAngle)
        {
            base.Rotate(Origin, rotationAngle);
            Angle += rotationAngle * 180 / Math.PI;
        }

        protected override IEnvelope Extent(IDisplay Display)
        {
            double width, height;
            Symbol.GetTextSize(Display.hDC, Display.DisplayTransformation, Text, out width, out height);
            IPoint anchor = (IPoint)Geometry;
            double start = -width * (Symbol.HorizontalAlignment == esriTextHorizontalAlignment.esriTHACenter ? 0.5
                : Symbol.HorizontalAlignment == esriTextHorizontalAlignment.esriTHARight ? 1 : 0);
            IEnvelope extent = new Envelope();
            foreach (double[] corner in new[] { new[] { start, 0 }, new[] { start + width, 0 }, new[] { start, height }, new[] { start + width, height } })
            {
                Point point = new Point { X = anchor.X + corner[0], Y = anchor.Y + corner[1] };
                point.Rotate(anchor, Angle * Math.PI / 180);
                extent.Union(point.Envelope);
            }
            return extent;
        }
    }

    public interface ILineElement
    {
        ILineSymbol Symbol { get; set; }
    }

    public class LineElement : Element, ILineElement
    {
        public ILineSymbol Symbol { get; set; }
    }

    public interface IFillShapeElement
    {
        IFillSymbol Symbol { get; set; }
    }

    public class RectangleElement : Element, IFillShapeElement
    {
        public IFillSymbol Symbol { get; set; }
    }

    public interface IGroupElement
    {
        int ElementCount { get; }
        void AddElement(IElement Element);
        IEnumElement Elements { get; }
    }

    /// <summary>
    /// A group's extent is the union of its elements' extents.
    /// </summary>
    public class GroupElement : Element, IGroupElement
    {
        private readonly List<IElement> _elements = new List<IElement>();

        public int ElementCount { get { return _elements.Count; } }

        public void AddElement(IElement Element)
        {
            _elements.Add(Element);
        }

        public IEnumElement Elements
        {
            get { return new EnumElement(_elements); }
        }

        protected override IEnvelope Extent(IDisplay Display)
        {
            IEnvelope extent = new Envelope();
            foreach (IElement element in _elements)
            {
                IEnvelope bounds = new Envelope();
                element.QueryBounds(Display, bounds);
                extent.Union(bounds);
            }
            return extent;
        }

        public override void Rotate(IPoint Origin, double rotationAngle)
        {
            foreach (ITransform2D element in _elements)
                element.Rotate(Origin, rotationAngle);
        }
    }

    public interface IMapSurround { }

    public interface IMapSurroundFrame
    {
        IMapSurround MapSurround { get; set; }
    }

    public class MapSurroundFrame : Element, IMapSurroundFrame
    {
        public IMapSurround MapSurround { get; set; }
    }

    public interface ILegend : IMapSurround
    {
        ILegendFormat Format { get; set; }
        int ItemCount { get; }
        ILegendItem get_Item(int Index);
        void InsertItem(int Index, ILegendItem Item);
        void RemoveItem(int Index);
        void Refresh();
    }

    /// <summary>
    /// Refresh regenerates each item's graphics with the legend's format.
    /// </summary>
    public class Legend : ILegend
    {
        private readonly List<ILegendItem> _items = new List<ILegendItem>();

        public ILegendFormat Format { get; set; } = new LegendFormatClass();
        public int ItemCount { get { return _items.Count; } }

        public ILegendItem get_Item(int Index)
        {
            return _items[Index];
        }

        public void InsertItem(int Index, ILegendItem Item)
        {
            _items.Insert(Index, Item);
        }

        public void RemoveItem(int Index)
        {
            _items.RemoveAt(Index);
        }

        public void Refresh()
        {
            foreach (ILegendItem item in _items)
                item.CreateGraphics(new ScreenDisplayClass(), Format);
        }
    }

    public interface IActiveView { }

    public interface IMap
    {
        int LayerCount { get; }
        ILayer get_Layer(int Index);
        void AddLayer(ILayer Layer);
    }

    public class Map : IMap, IActiveView
    {
        private readonly List<ILayer> _layers = new List<ILayer>();

        public int LayerCount { get { return _layers.Count; } }

        public ILayer get_Layer(int Index)
        {
            return _layers[Index];
        }

        public void AddLayer(ILayer Layer)
        {
            _layers.Add(Layer);
        }
    }

    public interface IPageLayout { }

    public interface IGraphicsContainer
    {
        void AddElement(IElement Element, int zorder);
        void Reset();
        IElement Next();
    }

    public class PageLayout : IPageLayout, IActiveView, IGraphicsContainer
    {
        private readonly List<IElement> _elements = new List<IElement>();
        private readonly IEnumElement _enumElement;

        public PageLayout()
        {
            _enumElement = new EnumElement(_elements);
        }

        public void AddElement(IElement Element, int zorder)
        {
            _elements.Add(Element);
        }

        public void Reset()
        {
            _enumElement.Reset();
        }

        public IElement Next()
        {
            return _enumElement.Next();
        }
    }

    public interface IBasicDocument
    {
        IActiveView ActiveView { get; }
    }
}
