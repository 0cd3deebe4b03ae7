/*
 * Builds the legend graphics for a feature layer drawn by a bivariate renderer: a square matrix of
 * fill patches with one patch per class, break values along the left and bottom edges, optional
 * leader ticks, a layer name, a heading and axis titles. ArcMap calls get_CanDisplay, which also
 * stores the layer, and then calls CreateGraphics with a display and a legend format.
 * CreateGraphics reads the renderer's breaks and classes, stacks the elements into one group
 * element from y = 0 downward, and records that group's bounds for Height and Width. Graphics
 * returns the elements of that group, so it has content only after CreateGraphics has run. Assign
 * copies the same twenty settings, IsEqual compares them, and both persistence pairs write and
 * read them in one fixed order.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ArcMapUI;
using System.Threading;
using ComStream = System.Runtime.InteropServices.ComTypes.IStream;

namespace BiVariateRenderer
{
    /// <summary>
    /// COM-visible legend item. The fixed GUID is the CLSID under which it is registered, and ID
    /// and GetClassID both report this same GUID.
    /// </summary>
    [Guid("7568dc92-be95-4371-a200-e6f7d289533e")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("BiVariateRenderer.BiVariateLegendItem")]
    public class BiVariateLegendItem : ILegendItem, ILegendItem2, ILegendItem3, IClone, IPersistVariant, ILayerEffects, IPersist, IBiVariateLegendItem
    {
        #region COM Registration Function(s)
        /// <summary>
        /// Called by regasm when the assembly is registered, so the class is added to the ArcGIS
        /// legend item category as well as to COM.
        /// </summary>
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComVisible(false)]
        [ComUnregisterFunction()]
        static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryUnregistration(registerType);
        }

        #region ArcGIS Component Category Registrar generated code
        /// <summary>
        /// Required method for ArcGIS Component Category registration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryRegistration(Type registerType)
        {
            // The doubled braces produce literal braces around the GUID, giving a key such as
            // HKEY_CLASSES_ROOT\CLSID\{7568dc92-...}.
            string regKey = string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID);
            // Lists the CLSID in the LegendItems component category, which is where ArcMap looks
            // for legend item classes.
            LegendItems.Register(regKey);
        }
        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            // Builds the same key as registration, so unregistering removes exactly the entry that
            // was added.
            string regKey = string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID);
            LegendItems.Unregister(regKey);
        }
        #endregion
        #endregion

        public BiVariateLegendItem()
        {
        }

        #region ILegendItem Members

        /// <summary>
        /// Flow direction is ignored, and the matrix is always laid out left to right.
        /// </summary>
        public void ChangeFlowDirection(bool RightToLeft)
        {
        }

        public short Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        /// <summary>
        /// Needs _internalLayer to be a feature layer with a bivariate renderer, and
        /// _legendClassFormat, _layerNameSymbol and _headingSymbol to be set for the parts that are
        /// shown. Y starts at 0 and currentHeight only decreases, so each block sits below the
        /// previous one. Every call replaces the group element, so graphics from earlier calls are
        /// discarded.
        /// </summary>
        public void CreateGraphics(IDisplay Display, ILegendFormat LegendFormat)
        {
            // A new group on each call, which keeps Graphics, Height and Width consistent with the
            // most recent layout.
            _bivariateGroupElement = new GroupElement() as IGroupElement;

            IPatch areaPatch = LegendFormat.DefaultAreaPatch as IPatch;

            IBiVariateRenderer bivariateRenderer = (_internalLayer as IGeoFeatureLayer).Renderer as IBiVariateRenderer;
            // Group 0 holds the classes in row-major order: row index times VariateDimension plus
            // column index.
            ILegendGroup legendGroup = (bivariateRenderer as ILegendInfo).get_LegendGroup(0);

            // The matrix is variateDim by variateDim, for example 3 by 3 gives 9 patches.
            int variateDim = bivariateRenderer.VariateDimension;

            // The default area patch is used only for its size, and one eighth of its width
            // becomes the side of each matrix cell.
            IGeometry patchGeometry = areaPatch.get_Geometry(Display.DisplayTransformation.VisibleBounds);

            //determine heights of labels
            string breakLabel = string.Format(Thread.CurrentThread.CurrentUICulture, "{0:n}", bivariateRenderer.BreakInX(bivariateRenderer.BreakCountInX - 1));
            double horizLabelWidth, horizLabelHeight;
            // Measures the last X break as a sample label. Its width is used after the loop, when
            // rotated X labels hang vertically below the matrix.
            _legendClassFormat.LabelSymbol.GetTextSize(Display.hDC, Display.DisplayTransformation, breakLabel, out horizLabelWidth, out horizLabelHeight);

            string verticalBreakLabel = string.Format(Thread.CurrentThread.CurrentUICulture, "{0:n}", bivariateRenderer.BreakInY(bivariateRenderer.BreakCountInY - 1));
            double vertLabelWidth, vertLabelHeight;
            // The width of the last Y break sets the width of the left-hand label column. Every
            // row label is right-aligned against this width.
            _legendClassFormat.LabelSymbol.GetTextSize(Display.hDC, Display.DisplayTransformation, verticalBreakLabel, out vertLabelWidth, out vertLabelHeight);

            // Cell size. A patch 40 units wide gives cells of 5 units, so a 3 by 3 matrix is 15
            // units square.
            double dx = patchGeometry.Envelope.Width / 8d;
            double dy = patchGeometry.Envelope.Width / 8d;

            // Widened below by the Y-axis title. It holds the horizontal offset that all patch and
            // label X positions start from.
            double widthOfVertTextSide = 0d;
            double heightOfHeadingText = 0d;
            double widthOfHeadingText = 0d;
            double heightOfStaticText = 0d;
            double heightLayerNameText = 0d;
            double currentHeight = 0d;
            // Left edge used for the X-axis title.
            double patchCornerX = 0d;
            double fPos = 0d;
            // A small fraction of the format's text gap separates labels from patches and leader
            // ticks.
            double textGap = LegendFormat.TextGap / 6 ;

            if (_showLayerName)
            {
                // The layer name is the topmost element, placed one text height below the current
                // top.
                IElement layerGroupElement = new TextElement();
                string layerGroupText = _internalLayer.Name;
                _layerNameSymbol.GetTextSize(Display.hDC, Display.DisplayTransformation, layerGroupText, out heightOfHeadingText, out heightLayerNameText);
                IPoint layerPoint = new Point() { X = 0, Y = currentHeight - heightLayerNameText };
                layerGroupElement.Geometry = layerPoint;
                (layerGroupElement as ITextElement).Text = layerGroupText;
                (layerGroupElement as ITextElement).Symbol = _layerNameSymbol;
                _bivariateGroupElement.AddElement(layerGroupElement);
                // Moves the top down by the name's height plus the format's layer-name gap before
                // the next block.
                currentHeight -= (heightLayerNameText + LegendFormat.LayerNameGap);                
            }

            if (_showHeading)
            {
                IElement heading = new TextElement();
                // The heading comes from the renderer's first legend group.
                string headingText = (bivariateRenderer as ILegendInfo).get_LegendGroup(0).Heading;
                _headingSymbol.GetTextSize(Display.hDC, Display.DisplayTransformation, headingText, out widthOfHeadingText, out heightOfHeadingText);
                IPoint hpoint = new Point() { X = 0, Y = currentHeight - heightOfHeadingText };
                heading.Geometry = hpoint;
                (heading as ITextElement).Text = headingText;
                (heading as ITextElement).Symbol = _headingSymbol;
                _bivariateGroupElement.AddElement(heading);
                // Both the heading gap and the group gap are subtracted, so the matrix starts
                // below both.
                currentHeight -= (heightOfHeadingText + LegendFormat.HeadingGap + LegendFormat.GroupGap);                
            }

            //draw y value label
            if (!String.IsNullOrEmpty(_labelYAxis))
            {
                // Falls back to the layer-name symbol when no axis label symbol has been set.
                ITextSymbol symb = null;
                if (_axisLabelTextSymbol == null) symb = _layerNameSymbol;
                else symb = _axisLabelTextSymbol;

                symb.GetTextSize(Display.hDC, Display.DisplayTransformation, _labelYAxis, out widthOfVertTextSide, out heightOfStaticText);
                // The anchor is centred vertically on the matrix, half its height below the
                // current top, and sits half a text height in from the left edge.
                IPoint outerloc = new Point() { X = heightOfStaticText / 2d, Y = currentHeight - (dy * bivariateRenderer.VariateDimension / 2d) };
                // The element gets a copy of the anchor, so rotating the element does not move the
                // point it is rotated about.
                IPoint clone = (IPoint)(outerloc as IClone).Clone();
                var outerInsetYTextElement = new TextElement();
                outerInsetYTextElement.Geometry = clone;
                (outerInsetYTextElement as ITextElement).Symbol = symb;
                (outerInsetYTextElement as ITextElement).Text = _labelYAxis;
                (outerInsetYTextElement as ITransform2D).Rotate(outerloc, Math.PI / 2);
                _bivariateGroupElement.AddElement(outerInsetYTextElement);
                // From here on this value is the left margin taken up by the rotated Y title plus
                // a text gap. With no Y title it stays 0.
                heightOfStaticText += LegendFormat.TextGap;
            }

            // Rows run from the highest Y class down to 0, so the largest Y values are drawn at
            // the top and row 0 sits on the bottom edge.
            for (int ybreakIndex = variateDim - 1; ybreakIndex >= 0; ybreakIndex--)
            {
                //draw legend; an axis with fewer classes than the matrix has no tick past its last break
                if (_showLabels && ybreakIndex + 1 < bivariateRenderer.BreakCountInY)
                {
                    IElement groupLabelElement = new TextElement();
                    // Row r is labelled with break r+1, placed at the row's top edge. For example,
                    // the top row of a 3 by 3 matrix shows BreakInY(3) when that break exists.
                    string layerGroupLabelText = string.Format(Thread.CurrentThread.CurrentUICulture, "{0:n}", bivariateRenderer.BreakInY(ybreakIndex + 1));
                    double labelWidth, labelHeight;
                    _legendClassFormat.LabelSymbol.GetTextSize(Display.hDC, Display.DisplayTransformation, layerGroupLabelText, out labelWidth, out labelHeight);
                    // Subtracting this label's width from the column width right-aligns all Y
                    // labels against the patches.
                    IPoint layerLabelPoint = new Point() { X = heightOfStaticText + vertLabelWidth - labelWidth, Y = currentHeight };
                    groupLabelElement.Geometry = layerLabelPoint;
                    (groupLabelElement as ITextElement).Text = layerGroupLabelText;
                    (groupLabelElement as ITextElement).Symbol = _legendClassFormat.LabelSymbol;
                    _bivariateGroupElement.AddElement(groupLabelElement);
                }

                // A horizontal tick of length LeaderOverhang at each row's top edge, in the gap
                // between the label column and the patches.
                if (_showLeaderlines)
                {
                    IElement leaderLine = new LineElement();
                    IPolyline ldrLine = new Polyline();
                    ldrLine.FromPoint = new Point() { X = heightOfStaticText + textGap + vertLabelWidth + LeaderOverhang, Y = currentHeight };
                    ldrLine.ToPoint = new Point() { X = heightOfStaticText + textGap + vertLabelWidth, Y = currentHeight };
                    leaderLine.Geometry = ldrLine;
                    (leaderLine as ILineElement).Symbol = this._leaderSymbol;
                    _bivariateGroupElement.AddElement(leaderLine);
                }

                // Columns run left to right from the lowest X class.
                for (int xbreakIndex = 0; xbreakIndex < variateDim; xbreakIndex++)
                {
                    IElement patchElement = new RectangleElement();

                    IEnvelope env = new Envelope();
                    if (_showLeaderlines)
                    {
                        // When leader lines are shown, the patches move right by LeaderOverhang to
                        // make room for the ticks. The column then adds xbreakIndex times dx.
                        fPos = heightOfStaticText + textGap + vertLabelWidth + LeaderOverhang + xbreakIndex * dx;
                    }
                    else fPos = heightOfStaticText + textGap + vertLabelWidth + xbreakIndex * dx;

                    // The cell spans dx across and dy down from the current row top.
                    env.PutCoords(fPos, currentHeight - dy, fPos + dx, currentHeight);
                    patchElement.Geometry = env;
                    (patchElement as IFillShapeElement).Symbol = legendGroup.get_Class(ybreakIndex * bivariateRenderer.VariateDimension + xbreakIndex).Symbol as IFillSymbol;

                    // Add the patch element to the legend group element
                    _bivariateGroupElement.AddElement(patchElement);

                    //draw _showLeaderlines. These only get drawn once.
                    double bottomOfPatchesX = 0;
                    if (_showLeaderlines)
                    {
                        // Vertical ticks are drawn only under the bottom row, one at each column's
                        // right edge, pointing down by LeaderOverhang.
                        if (ybreakIndex == 0)
                        {
                            bottomOfPatchesX = heightOfStaticText + textGap + vertLabelWidth + LeaderOverhang + xbreakIndex * dx+dx;
                            IElement leaderLine = new LineElement();
                            IPolyline ldrLine = new Polyline();
                            ldrLine.FromPoint = new Point() { X = bottomOfPatchesX, Y = currentHeight - dy };
                            ldrLine.ToPoint = new Point() { X = bottomOfPatchesX, Y = currentHeight - dy - LeaderOverhang };
                            leaderLine.Geometry = ldrLine;
                            (leaderLine as ILineElement).Symbol = this._leaderSymbol;
                            _bivariateGroupElement.AddElement(leaderLine);
                        }
                    }

                    //draw labels. Only draw once (ybreakIndex is 0).
                    if (_showLabels)
                    {
                        // X labels go only under the bottom row. Column c shows break c+1 at its
                        // right edge, and columns without a following break get no label.
                        if (ybreakIndex == 0 && xbreakIndex + 1 < bivariateRenderer.BreakCountInX)
                        {
                            IElement groupLabelElement = new TextElement();
                            string layerGroupLabelText = string.Format(Thread.CurrentThread.CurrentUICulture, "{0:n}", bivariateRenderer.BreakInX(xbreakIndex + 1));
                            double labelWidth = 0d;
                            double labelHeight = 0d;
                            _legendClassFormat.LabelSymbol.GetTextSize(Display.hDC, Display.DisplayTransformation, layerGroupLabelText, out labelWidth, out labelHeight);
                            (groupLabelElement as ITextElement).Text = layerGroupLabelText;
                            (groupLabelElement as ITextElement).Symbol = _legendClassFormat.LabelSymbol;

                            // The same right edge of the column that the vertical tick uses.
                            if (_showLeaderlines)
                                bottomOfPatchesX = heightOfStaticText + textGap + _leaderOverhang + vertLabelWidth + xbreakIndex * dx + dx;
                            else
                                bottomOfPatchesX = heightOfStaticText + textGap + vertLabelWidth + xbreakIndex * dx + dx;

                            double bottomOfPatchesY = 0;
                            if (_showLeaderlines)
                                bottomOfPatchesY = currentHeight - dy - _leaderOverhang - textGap;
                            else
                                bottomOfPatchesY = currentHeight - dy - textGap;

                            // The anchor is moved left by the label's width so that its right end
                            // lines up with the column edge.
                            IPoint layerLabelPoint = new Point() { X = bottomOfPatchesX - labelWidth, Y = bottomOfPatchesY };
                            groupLabelElement.Geometry = layerLabelPoint;
                            // When labels are not aligned to the axis, each one is turned a
                            // quarter turn about the bottom-right corner of its column, so it runs
                            // vertically.
                            if (!_alignedToAxis)
                            {
                                IPoint textRotationPoint = new Point();
                                textRotationPoint.PutCoords(bottomOfPatchesX, bottomOfPatchesY);
                                (groupLabelElement as ITransform2D).Rotate(textRotationPoint, Math.PI / 2);
                            }

                            _bivariateGroupElement.AddElement(groupLabelElement);
                        }
                    }
                }

                // Moves to the next row down. After the loop, currentHeight is the bottom edge of
                // the matrix.
                currentHeight -= dy;
            }

            // Leaves room for the X labels. Rotated labels take their width vertically, and
            // unrotated ones take their height.
            if (!_alignedToAxis)
                currentHeight = (currentHeight - LegendFormat.VerticalPatchGap - horizLabelWidth - LegendFormat.TextGap);
            else
                currentHeight = (currentHeight - LegendFormat.VerticalPatchGap - horizLabelHeight - LegendFormat.TextGap);

            //draw x value label
            if (!String.IsNullOrEmpty(_labelXAxis))
            {
                ITextSymbol symb = null;
                // Uses the same fallback as the Y title: the layer-name symbol when no axis label
                // symbol is set.
                if (_axisLabelTextSymbol == null) symb = _layerNameSymbol;
                else symb = _axisLabelTextSymbol;

                symb.GetTextSize(Display.hDC, Display.DisplayTransformation, _labelXAxis, out widthOfHeadingText, out heightOfHeadingText);
                // The X title is placed at the left margin, below the X labels.
                IPoint hpointClone = new Point() { X = patchCornerX, Y = currentHeight };
                IElement xAxisLabel = new TextElement();
                xAxisLabel.Geometry = hpointClone;
                (xAxisLabel as ITextElement).Symbol = symb;
                (xAxisLabel as ITextElement).Text = _labelXAxis;
                _bivariateGroupElement.AddElement(xAxisLabel);
            }

            //calc dimensions
            if (_bivariateGroupElement != null)
            {
                // Height and Width come from the bounds of all the elements together, measured on
                // the same display that was used for the layout.
                IEnvelope env = new Envelope();
                (_bivariateGroupElement as IElement).QueryBounds(Display, env);
                _height = env.Height;
                _width = env.Width;
            }

        }

        public IEnumElement Graphics
        {
            // Valid only after CreateGraphics has built the group element.
            get { return _bivariateGroupElement.Elements; }
        }

        public int GroupIndex
        {
            get { return _groupIndex; }
            set { _groupIndex = value; }
        }

        public ITextSymbol HeadingSymbol
        {
            get { return _headingSymbol; }
            set { _headingSymbol = value; }
        }

        public double Height
        {
            get { return _height; }
        }

        public bool KeepTogether
        {
            get { return _keepTogether; }
            set { _keepTogether = value; }
        }

        public ILayer Layer
        {
            get { return _internalLayer; }
            set { _internalLayer = value; }
        }

        public ITextSymbol LayerNameSymbol
        {
            get { return _layerNameSymbol; }
            set { _layerNameSymbol = value; }
        }

        public ILegendClassFormat LegendClassFormat
        {
            get { return _legendClassFormat; }
            set { _legendClassFormat = value; }
        }

        public string Name
        {
            // A fixed display name, the same for every instance.
            get { return "BiVariate Choropleth Legend Item"; }
        }

        public bool NewColumn
        {
            get { return _newColumn; }
            set { _newColumn = value; }
        }

        public double ReferenceScaleRatio
        {
            get { return _referenceScaleRatio; }
            set { _referenceScaleRatio = value; }
        }

        public bool ShowDescriptions
        {
            get { return _showDescriptions; }
            set { _showDescriptions = value; }
        }

        public bool ShowHeading
        {
            get { return _showHeading; }
            set { _showHeading = value; }
        }

        public bool ShowLabels
        {
            get { return _showLabels; }
            set { _showLabels = value; }
        }

        public bool ShowLayerName
        {
            get { return _showLayerName; }
            set { _showLayerName = value; }
        }

        public double Width
        {
            get { return _width; }
        }

        /// <summary>
        /// Results of CreateGraphics. They stay 0 until it has run.
        /// </summary>
        double _height = 0d;
        double _width = 0d;
        IGroupElement _bivariateGroupElement = null;

        /// <summary>
        /// Returns true only for feature layers whose renderer is bivariate. For any feature layer
        /// it also stores the layer, so CreateGraphics can use it without a separate Layer
        /// assignment.
        /// </summary>
        public bool get_CanDisplay(ILayer Layer)
        {
            bool blCanDisplay = false;

            // only display legend for a BiVariate renderer
            if (Layer is IGeoFeatureLayer)
            {
                _internalLayer = Layer;
                IGeoFeatureLayer layer = _internalLayer as IGeoFeatureLayer;
                blCanDisplay = (layer.Renderer as IBiVariateRenderer) != null;
            }
            return blCanDisplay;
        }

        #endregion

        #region IClone Members

        /// <summary>
        /// Copies every persisted setting from another instance. Text symbols are cloned when they
        /// are not null. The layer and class format are copied with ObjectCopy. The leader symbol
        /// and strings are assigned as they are, so the leader symbol object is shared with the
        /// source.
        /// </summary>
        public void Assign(IClone src)
        {
            if (src == null)
                throw new ArgumentNullException();
            // Only this class is accepted. Any other IClone causes a COMException.
            if (!(src is BiVariateLegendItem))
                throw new COMException("Wrong object type.");

            var obj = (BiVariateLegendItem)src;
            _columns = obj.Columns;
            _groupIndex = obj.GroupIndex;
            if (obj.HeadingSymbol != null)
                _headingSymbol = (ITextSymbol)(obj.HeadingSymbol as IClone).Clone();
            _keepTogether = obj.KeepTogether;

            IObjectCopy objectCopy = new ObjectCopy() as IObjectCopy;
            _internalLayer = objectCopy.Copy(obj.Layer) as ILayer;

            if (obj.LayerNameSymbol != null)
                _layerNameSymbol = (ITextSymbol)(obj.LayerNameSymbol as IClone).Clone();

            _legendClassFormat = objectCopy.Copy(obj.LegendClassFormat) as ILegendClassFormat;
            _newColumn = obj.NewColumn;
            _referenceScaleRatio = obj.ReferenceScaleRatio;
            _showDescriptions = obj.ShowDescriptions;
            _showHeading = obj.ShowHeading;
            _showLabels = obj.ShowLabels;
            _showLayerName = obj.ShowLayerName;
            _leaderOverhang = obj.LeaderOverhang;
            _leaderSymbol = obj.LeaderSymbol;
            _showLeaderlines = obj.ShowLeaderlines;
            _alignedToAxis = obj.AlignedToAxis;
            _labelXAxis = obj.LabelXAxis;
            _labelYAxis = obj.LabelYAxis;
            if (obj.AxisLabelSymbol != null)
                _axisLabelTextSymbol = (ITextSymbol)(obj.AxisLabelSymbol as IClone).Clone();
        }

        /// <summary>
        /// A new item filled by Assign, so it carries the same settings as this one but not the
        /// graphics built by CreateGraphics.
        /// </summary>
        public IClone Clone()
        {
            var copyClass = new BiVariateLegendItem();
            (copyClass as IClone).Assign(this);
            return copyClass;
        }

        public bool IsEqual(IClone other)
        {
            if (other == null)
                throw new ArgumentNullException();
            if (!(other is BiVariateLegendItem))
                throw new COMException("Wrong object type.");

            BiVariateLegendItem obj = other as BiVariateLegendItem;

            // Layers are matched by name only, the leader symbol by reference, and the other
            // symbols by their own IsEqual. A null axis label symbol matches only another null.
            if (_columns == obj.Columns &&
                _groupIndex == obj.GroupIndex &&
                (_headingSymbol as IClone).IsEqual(obj.HeadingSymbol as IClone) &&
                _keepTogether == obj.KeepTogether &&
                _internalLayer.Name == obj.Layer.Name &&
                (_layerNameSymbol as IClone).IsEqual(obj.LayerNameSymbol as IClone) &&
                _newColumn == obj.NewColumn &&
                _referenceScaleRatio == obj.ReferenceScaleRatio &&
                _showDescriptions == obj.ShowDescriptions &&
                _showHeading == obj.ShowHeading &&
                _showLabels == obj.ShowLabels &&
                _showLayerName == obj.ShowLayerName &&
                _leaderOverhang == obj.LeaderOverhang &&
                _leaderSymbol == obj.LeaderSymbol &&
                _showLeaderlines == obj.ShowLeaderlines &&
                _alignedToAxis == obj.AlignedToAxis &&
                _labelXAxis == obj.LabelXAxis &&
                _labelYAxis == obj.LabelYAxis &&
                (_axisLabelTextSymbol == null ? obj.AxisLabelSymbol == null : (_axisLabelTextSymbol as IClone).IsEqual(obj.AxisLabelSymbol as IClone)))
                return true;

            return false;
        }

        public bool IsIdentical(IClone other)
        {
            if (other == null)
                throw new ArgumentNullException();
            if (!(other is BiVariateLegendItem))
                throw new COMException("Wrong object type.");

            // Identical means the same object reference, not equal content.
            if (other as BiVariateLegendItem == this)
                return true;
            else
                return false;
        }

        #endregion

        #region IPersistVariant Members

        /// <summary>
        /// The class GUID in "B" format, which is wrapped in braces, so the persistence framework
        /// can recreate this class when it loads.
        /// </summary>
        public UID ID
        {
            get
            {
                // return the class id
                UID uid = new UIDClass();
                uid.Value = this.GetType().GUID.ToString("B");
                return uid;
            }
        }

        /// <summary>
        /// Reads the twenty values in exactly the order Save writes them. Any change to one method
        /// must be made at the same position in the other, or every value after that point is read
        /// into the wrong field.
        /// </summary>
        public void Load(IVariantStream Stream)
        {
            _columns = Convert.ToInt16(Stream.Read());
            _groupIndex = Convert.ToInt32(Stream.Read());
            _headingSymbol = Stream.Read() as ITextSymbol;
            _keepTogether = Convert.ToBoolean(Stream.Read());
            _internalLayer = Stream.Read() as ILayer;
            _layerNameSymbol = Stream.Read() as ITextSymbol;
            _legendClassFormat = Stream.Read() as ILegendClassFormat;
            _newColumn = Convert.ToBoolean(Stream.Read());
            _referenceScaleRatio = Convert.ToDouble(Stream.Read());
            _showDescriptions = Convert.ToBoolean(Stream.Read());
            _showHeading = Convert.ToBoolean(Stream.Read());
            _showLabels = Convert.ToBoolean(Stream.Read());
            _showLayerName = Convert.ToBoolean(Stream.Read());
            _leaderOverhang = Convert.ToDouble(Stream.Read());
            _leaderSymbol = Stream.Read() as ILineSymbol;
            _showLeaderlines = Convert.ToBoolean(Stream.Read());
            _alignedToAxis = Convert.ToBoolean(Stream.Read());
            _labelXAxis = Convert.ToString(Stream.Read());
            _labelYAxis = Convert.ToString(Stream.Read());
            _axisLabelTextSymbol = Stream.Read() as ITextSymbol;
        }

        /// <summary>
        /// The write order here defines the stream layout that Load expects.
        /// </summary>
        public void Save(IVariantStream Stream)
        {
            Stream.Write(_columns);
            Stream.Write(_groupIndex);
            Stream.Write(_headingSymbol);
            Stream.Write(_keepTogether);
            Stream.Write(_internalLayer);
            Stream.Write(_layerNameSymbol);
            Stream.Write(_legendClassFormat);
            Stream.Write(_newColumn);
            Stream.Write(_referenceScaleRatio);
            Stream.Write(_showDescriptions);
            Stream.Write(_showHeading);
            Stream.Write(_showLabels);
            Stream.Write(_showLayerName);
            Stream.Write(_leaderOverhang);
            Stream.Write(_leaderSymbol);
            Stream.Write(_showLeaderlines);
            Stream.Write(_alignedToAxis);
            Stream.Write(_labelXAxis);
            Stream.Write(_labelYAxis);
            Stream.Write(_axisLabelTextSymbol);
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// The state shared by the legend properties, Assign, IsEqual and both persistence pairs.
        /// </summary>
        private short _columns;
        private int _groupIndex;
        private ITextSymbol _headingSymbol;
        private bool _keepTogether;
        private ILayer _internalLayer;
        private ITextSymbol _layerNameSymbol;
        private ILegendClassFormat _legendClassFormat;
        private bool _newColumn;
        private double _referenceScaleRatio;
        private bool _showDescriptions;
        private bool _showHeading;
        /// <summary>
        /// Break labels are shown by default. The other flags start false.
        /// </summary>
        private bool _showLabels = true;
        private bool _showLayerName;
        #endregion

        #region IBiVariateLegendItem Members

        public double LeaderOverhang
        {
            get { return _leaderOverhang; }
            set { _leaderOverhang = value; }
        }

        public ILineSymbol LeaderSymbol
        {
            get { return _leaderSymbol; }
            set { _leaderSymbol = value; }
        }

        public bool ShowLeaderlines
        {
            get { return _showLeaderlines; }
            set { _showLeaderlines = value; }
        }

        public bool AlignedToAxis
        {
            get { return _alignedToAxis; }
            set { _alignedToAxis = value; }
        }

        public string LabelXAxis
        {
            get { return _labelXAxis; }
            set { _labelXAxis = value; }
        }

        public string LabelYAxis
        {
            get { return _labelYAxis; }
            set { _labelYAxis = value; }
        }

        /// <summary>
        /// Bivariate-specific settings. Leader ticks are off by default, X labels are rotated
        /// because _alignedToAxis starts false, and empty axis titles are skipped in layout.
        /// </summary>
        double _leaderOverhang;
        ILineSymbol _leaderSymbol;
        bool _showLeaderlines;
        bool _alignedToAxis = false;
        string _labelXAxis = string.Empty;
        string _labelYAxis = string.Empty;
        ITextSymbol _axisLabelTextSymbol;

        #endregion

        #region ILayerEffects Members

        /// <summary>
        /// The layer effects members report no support. Getters return 0 or false, and setters
        /// ignore the value.
        /// </summary>
        public short Brightness
        {
            get
            {
                return 0;
            }
            set
            {
                ;
            }
        }

        public short Contrast
        {
            get
            {
                return 0;
            }
            set
            {
                ;
            }
        }

        public bool SupportsBrightnessChange
        {
            get { return false; }
        }

        public bool SupportsContrastChange
        {
            get { return false; }
        }

        public bool SupportsInteractive
        {
            get
            {
                return false;
            }
            set
            {
                ;
            }
        }

        public bool SupportsTransparency
        {
            get { return false; }
        }

        public short Transparency
        {
            get
            {
                return 0;
            }
            set
            {
                ;
            }
        }

        #endregion

        #region IBiVariateLegendItem Members


        /// <summary>
        /// When this is null, CreateGraphics draws the axis titles with the layer-name symbol.
        /// </summary>
        public ITextSymbol AxisLabelSymbol
        {
            get
            {
                return _axisLabelTextSymbol;    
            }
            set
            {
                _axisLabelTextSymbol = value;
            }
        }

        #endregion

        #region IPersist Members
        /// <summary>
        /// Reports the same class GUID as ID.
        /// </summary>
        public void GetClassID(out Guid pClassID)
        {
            pClassID = this.GetType().GUID;
        }
        public void GetSizeMax(out _ULARGE_INTEGER pcbSize)
        {
            pcbSize.QuadPart = 0;
        }
        public void IsDirty()
        {

        }
        /// <summary>
        /// Reads one value written by saveData. It reads a two-byte length header with the low byte
        /// first, then reads exactly that many bytes and deserializes them. A null stream returns
        /// null.
        /// </summary>
        internal unsafe object loadData(ComStream _stream)
        {
            if (_stream == null)
            {
                return null;//should never happen
            }

            object ret = null;
            int ncount;
            byte[] head = new byte[2];
            unsafe
            {
                int* pcount = &ncount;
                // The bytes-read count written through pcount is overwritten on the next line,
                // because the length comes from the header.
                _stream.Read(head, 2, (System.IntPtr)(void*)pcount);
                // Rebuilds the length from the header. For example, head = {44, 1} gives 256*1 +
                // 44 = 300 bytes.
                ncount = 256 * head[1] + head[0];
                byte[] buffer = new byte[ncount];
                _stream.Read(buffer, ncount, (System.IntPtr)(void*)pcount);

                MemoryStream memoryStream = new MemoryStream(buffer);
                // Only the plain values that saveData writes are bound; any other type is refused.
                BinaryFormatter bf = new BinaryFormatter() { Binder = new PlainValueBinder() };
                // With the binder in place, the stream may contain only a short, int, bool, double
                // or string. Any other type name makes Deserialize throw a SerializationException.
                object obj = bf.Deserialize(memoryStream);

                if (obj != null)
                {
                    ret = obj;
                }
                memoryStream.Close();
            }
            return ret;
        }
        /// <summary>
        /// Maps a type name from the stream to one of five primitive or string types, matching on
        /// the full type name such as System.Int16, and ignores the assembly name.
        /// </summary>
        private sealed class PlainValueBinder : SerializationBinder
        {
            private static readonly Type[] _plainTypes = { typeof(short), typeof(int), typeof(bool), typeof(double), typeof(string) };

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type plainType = Array.Find(_plainTypes, type => type.FullName == typeName);
                if (plainType == null)
                    throw new SerializationException("Unexpected type in the stream: " + typeName);
                return plainType;
            }
        }
        /// <summary>
        /// Writes one value as a length-prefixed block of BinaryFormatter bytes, in the layout that
        /// loadData reads. A null stream writes nothing.
        /// </summary>
        internal unsafe void saveData(ComStream _stream, object data)
        {
            if (_stream == null)
                return;

            int ncount;

            unsafe
            {
                int* pcount = &ncount;
                byte[] head = new byte[2];

                MemoryStream memoryStream = new MemoryStream();
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(memoryStream, data);
                byte[] buffer = memoryStream.ToArray();
                memoryStream.Close();

                // Splits the length into a low byte and a high byte. For example, 300 bytes gives
                // head = {44, 1}.
                head[0] = (byte)(buffer.Length % 256);
                head[1] = (byte)(buffer.Length / 256);

                // The header must come immediately before the payload, because loadData reads
                // exactly two bytes and then that many bytes.
                _stream.Write(head, 2, (System.IntPtr)(void*)pcount);
                _stream.Write(buffer, buffer.Length, (System.IntPtr)(void*)pcount);
            }
        }

        /// <summary>
        /// Reads one block per field in the same order that Save below writes them. Each block is
        /// consumed in turn from the shared stream position.
        /// </summary>
        public void Load(ESRI.ArcGIS.esriSystem.IStream pstm)
        {
            // Convert turns a null result from loadData into 0, false or an empty string for the
            // value fields.
            _columns = Convert.ToInt16(loadData((ComStream)pstm));
            _groupIndex = Convert.ToInt32(loadData((ComStream)pstm));
            _headingSymbol = loadData((ComStream)pstm) as ITextSymbol;
            _keepTogether = Convert.ToBoolean(loadData((ComStream)pstm));
            _internalLayer = loadData((ComStream)pstm) as ILayer;
            _layerNameSymbol = loadData((ComStream)pstm) as ITextSymbol;
            _legendClassFormat = loadData((ComStream)pstm) as ILegendClassFormat;
            _newColumn = Convert.ToBoolean(loadData((ComStream)pstm));
            _referenceScaleRatio = Convert.ToDouble(loadData((ComStream)pstm));
            _showDescriptions = Convert.ToBoolean(loadData((ComStream)pstm));
            _showHeading = Convert.ToBoolean(loadData((ComStream)pstm));
            _showLabels = Convert.ToBoolean(loadData((ComStream)pstm));
            _showLayerName = Convert.ToBoolean(loadData((ComStream)pstm));
            _leaderOverhang = Convert.ToDouble(loadData((ComStream)pstm));
            _leaderSymbol = loadData((ComStream)pstm) as ILineSymbol;
            _showLeaderlines = Convert.ToBoolean(loadData((ComStream)pstm));
            _alignedToAxis = Convert.ToBoolean(loadData((ComStream)pstm));
            _labelXAxis = Convert.ToString(loadData((ComStream)pstm));
            _labelYAxis = Convert.ToString(loadData((ComStream)pstm));
            _axisLabelTextSymbol = loadData((ComStream)pstm) as ITextSymbol;
        }

        /// <summary>
        /// Writes each field as its own block in the fixed order Load expects. fClearDirty is not
        /// used.
        /// </summary>
        public void Save(ESRI.ArcGIS.esriSystem.IStream pstm, int fClearDirty)
        {
            saveData((ComStream)pstm, _columns);
            saveData((ComStream)pstm, _groupIndex);
            saveData((ComStream)pstm, _headingSymbol);
            saveData((ComStream)pstm, _keepTogether);
            saveData((ComStream)pstm, _internalLayer);
            saveData((ComStream)pstm, _layerNameSymbol);
            saveData((ComStream)pstm, _legendClassFormat);
            saveData((ComStream)pstm, _newColumn);
            saveData((ComStream)pstm, _referenceScaleRatio);
            saveData((ComStream)pstm, _showDescriptions);
            saveData((ComStream)pstm, _showHeading);
            saveData((ComStream)pstm, _showLabels);
            saveData((ComStream)pstm, _showLayerName);
            saveData((ComStream)pstm, _leaderOverhang);
            saveData((ComStream)pstm, _leaderSymbol);
            saveData((ComStream)pstm, _showLeaderlines);
            saveData((ComStream)pstm, _alignedToAxis);
            saveData((ComStream)pstm, _labelXAxis);
            saveData((ComStream)pstm, _labelYAxis);
            saveData((ComStream)pstm, _axisLabelTextSymbol);
        }
        #endregion
    }
}
