/*
 * Colors each point, line or polygon feature by two numeric fields: the values of each field are
 * split into quantile classes, and the pair of class indexes picks one cell of a square color
 * matrix. GenerateRendererStats computes the breaks from table histograms, GenerateLegendGroup
 * clones the template symbol once per matrix cell and tints it, and GetFeatureSymbol maps a
 * feature to the legend class at row * dimension + column. Drawing, legend building and symbol
 * lookup share the field, break, color and legend-group state, and the legend group is built once
 * and then cached, so the feature class, fields, colors and template must be in place before the
 * legend is first requested. Save and Load use one fixed sequence: dimension, feature class name,
 * the two field names, the colors row by row, then the template symbol.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.Connection.Local;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;

namespace BiVariateRenderer
{
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("BiVariateRenderer.BiVariateRenderer")]
    [Guid("fc05e195-3ebd-4ac4-a65a-68a316956a9e")]
    public class BiVariateRenderer: IFeatureRenderer, ILegendInfo, IPersistVariant, ITransparencyRenderer, IBiVariateRenderer, IExportSupport
    {
        /// <summary>
        /// The generator stored here is used only by DrawSymbols, and only when the symbology
        /// environment asks for feature or hyperlink GDI comments.
        /// </summary>
        public IFeatureExportInfoGenerator ExportInfo { set { _featureExportInfoGenerator = value; } }
        /// <summary>
        /// Built on the first get_LegendGroup call and then reused; its classes are in row-major
        /// order, with the row following the Y class and the column following the X class.
        /// </summary>
        private ILegendGroup _legendGroup = null;
        /// <summary>
        /// A dimension of N gives N*N colors and legend classes, and it is also the class count
        /// requested from the quantile classifier on each axis.
        /// </summary>
        private Int32 _matrixDimension = 4; //initialize to 4x4 matrix
        private IFeatureClass _internalFeatureClass = null;
        private IField _fieldAlongX = null;
        private IField _fieldAlongY = null;
        /// <summary>
        /// Field positions in the feature class, found when a field is set or loaded; they stay -1
        /// until then.
        /// </summary>
        private Int32 _fieldAlongXIndex = -1;
        private Int32 _fieldAlongYIndex = -1;
        /// <summary>
        /// Indexed [row, column]. GenerateLegendGroup labels rows with Y breaks and columns with X
        /// breaks.
        /// </summary>
        private IColor[,] _colors = null;
        private ISymbol _templateSymbol = null;
        /// <summary>
        /// Replaced each time GenerateRendererStats runs, which is on every draw and on the first
        /// legend build.
        /// </summary>
        private double[] _classBreaksInX = null;
        private double[] _classBreaksInY = null;
        
        private ILegendItem _biVariateLegendItem = null;

        private IFeatureExportInfoGenerator _featureExportInfoGenerator = null;
        
        public BiVariateRenderer()
            : base()
        {
        }

        #region IFeatureRenderer Members

        /// <summary>
        /// Storing the feature class here is a side effect that the field setters and
        /// GenerateRendererStats depend on; besides Load, this is where the class gets set.
        /// </summary>
        public bool CanRender(IFeatureClass featClass, IDisplay Display)
        {
            //verify that FeatureLayer's ShapeField is a point, polyline or polygon geometry type
            _internalFeatureClass = featClass;
            return featClass.ShapeType == esriGeometryType.esriGeometryPoint ||
                featClass.ShapeType == esriGeometryType.esriGeometryPolyline ||
                featClass.ShapeType == esriGeometryType.esriGeometryPolygon;
        }

        /// <summary>
        /// The catch-all swallows any failure during drawing, so a failing draw shows nothing and
        /// raises no error to the caller.
        /// </summary>
        public void Draw(IFeatureCursor Cursor, esriDrawPhase DrawPhase, IDisplay Display, ITrackCancel TrackCancel)
        {
            try
            {
                if (Display == null)
                    return;

                // Only the geography phase draws. Any other phase passes the custom code to
                // ThrowExceptionForHR, which throws only for a failure code, so nothing is drawn.
                if (DrawPhase != esriDrawPhase.esriDPGeography)
                {
                    Marshal.ThrowExceptionForHR(147500037);
                    //this is a custom error code
                }
                else
                    DrawSymbols(Cursor, DrawPhase, Display, TrackCancel);
            }
            catch { }
        }

        /// <summary>
        /// Excluded feature IDs are accepted and discarded; every feature from the cursor is drawn.
        /// </summary>
        public IFeatureIDSet ExclusionSet { set { } }

        /// <summary>
        /// Adds the OID and both variate fields so that cursor rows carry the values
        /// GetFeatureSymbol reads. Both fields must already be set, because their names are read
        /// before the lookup.
        /// </summary>
        public void PrepareFilter(IFeatureClass fc, IQueryFilter queryFilter)
        {
            if (fc.HasOID)
                queryFilter.AddField(fc.OIDFieldName);

            Int32 index = fc.Fields.FindField(_fieldAlongX.Name);
            if (index > -1)
                queryFilter.AddField(_fieldAlongX.Name);

            index = fc.Fields.FindField(_fieldAlongY.Name);
            if (index > -1)
                queryFilter.AddField(_fieldAlongY.Name);
        }

        /// <summary>
        /// The annotation phase is reported as supported, but Draw only draws in the geography
        /// phase.
        /// </summary>
        public bool get_RenderPhase(esriDrawPhase DrawPhase)
        {
            return DrawPhase == esriDrawPhase.esriDPGeography || DrawPhase == esriDrawPhase.esriDPAnnotation;
        }

        /// <summary>
        /// Yields null when either field value is DBNull or when the lookup throws.
        /// </summary>
        public ISymbol get_SymbolByFeature(IFeature Feature)
        {
            return GetFeatureSymbol(Feature);
        }


        #endregion

        #region ILegendInfo Members

        public Int32 LegendGroupCount
        {
            get
            {
                //only one legend group needed to show matrix sclasses

                return 1;
            }
        }

        /// <summary>
        /// Created with defaults on first access and cached, so later changes to the returned item
        /// are kept.
        /// </summary>
        public ILegendItem LegendItem
        {
            get
            {
                if (_biVariateLegendItem == null)
                {
                    _biVariateLegendItem = new BiVariateLegendItem();
                    _biVariateLegendItem.ShowLayerName = true;
                    _biVariateLegendItem.ShowDescriptions = false;

                    ILegendClassFormat formatter = new LegendClassFormatClass();

                    _biVariateLegendItem.LegendClassFormat = formatter;
                    _biVariateLegendItem.LayerNameSymbol = formatter.LabelSymbol;
                    _biVariateLegendItem.HeadingSymbol = formatter.LabelSymbol;
                    ((IBiVariateLegendItem)_biVariateLegendItem).LeaderOverhang = 5.0;

                    //initialize leaderline symbol to Black, 2 pt. dotted line
                    ISimpleLineSymbol leaderline = new SimpleLineSymbolClass();
                    leaderline.Color = Converter.ToRGBColor(Color.Black);
                    leaderline.Style = esriSimpleLineStyle.esriSLSDot;
                    leaderline.Width = 2.0;

                    ((IBiVariateLegendItem)_biVariateLegendItem).LeaderSymbol = leaderline;

                    ((IBiVariateLegendItem)_biVariateLegendItem).ShowLeaderlines = true;
                }

                return _biVariateLegendItem;
            }
        }


        public bool SymbolsAreGraduated
        {
            get
            {
                //non-graduated

                return false;
            }
            set { }
        }



        /// <summary>
        /// Any index above 0 throws. The group is built on the first call and reused, so changing
        /// fields, colors or the template afterward does not change it.
        /// </summary>
        public ILegendGroup get_LegendGroup(Int32 Index)
        {
            if (Index > LegendGroupCount - 1)
                throw new ArgumentOutOfRangeException();

            if (_legendGroup == null)
                GenerateLegendGroup();

            return _legendGroup;
        }

        #endregion

        #region IPersistVariant Members

        /// <summary>
        /// Returns the same GUID as the class attribute so that a saved document can recreate this
        /// renderer.
        /// </summary>
        UID IPersistVariant.ID
        {
            get
            {
                UID classID = null;
                try
                {
                    classID = new UIDClass();
                    classID.Value = "{fc05e195-3ebd-4ac4-a65a-68a316956a9e}";
                }
                catch { }
                return classID;
            }
        }

        /// <summary>
        /// Reads in the order Save writes. The dimension comes first because it sizes the color
        /// loop, and any exception ends loading silently, leaving the remaining fields unchanged.
        /// </summary>
        void IPersistVariant.Load(IVariantStream Stream)
        {
            try
            {
                //load
                _matrixDimension = Convert.ToInt32(Stream.Read());

                IName featureClassName = Stream.Read() as IName;
                // The field names are always saved, so they are read even when the feature class
                // cannot be opened.
                string alongX = Stream.Read() as string;
                string alongY = Stream.Read() as string;
                if (featureClassName != null)
                {
                    _internalFeatureClass = featureClassName.Open() as IFeatureClass;
                    if (_internalFeatureClass != null)
                    {
                        //restore fields
                        _fieldAlongX = BivariateRendererPropertyPage.getField(alongX, _internalFeatureClass);
                        if (_fieldAlongX != null)
                            _fieldAlongXIndex = _internalFeatureClass.FindField(_fieldAlongX.Name);

                        _fieldAlongY = BivariateRendererPropertyPage.getField(alongY, _internalFeatureClass);
                        if (_fieldAlongY != null)
                            _fieldAlongYIndex = _internalFeatureClass.FindField(_fieldAlongY.Name);
                    }
                }




                //load colors

                _colors = new RgbColorClass[_matrixDimension, _matrixDimension];

                for (Int32 i = 0; i < _matrixDimension; i++)
                {

                    for (Int32 j = 0; j < _matrixDimension; j++)
                    {

                        IRgbColor color = Stream.Read() as IRgbColor;
 
                        // Only the red, green and blue components are copied into a fresh color.
                        // With dimension 4, sixteen colors are read, with i as the outer row loop,
                        // which matches the row-outer order of Save.
                        _colors[i, j] = new RgbColorClass() { Blue = color.Blue, Green = color.Green, Red = color.Red };
                    }

                }

                _templateSymbol = Stream.Read() as ISymbol;
            }
            catch { }

        }

        void IPersistVariant.Save(IVariantStream Stream)
        {
            try
            {
                //save
                Stream.Write(_matrixDimension);
                Stream.Write(((IDataset)_internalFeatureClass).FullName);
                Stream.Write(_fieldAlongX.Name);
                Stream.Write(_fieldAlongY.Name);

                //save colors

                Int32 rows = _colors.GetLength(0);
                Int32 columns = _colors.GetLength(1);
                for (Int32 i = 0; i < rows; i++)
                {
                    for (Int32 j = 0; j < columns; j++)
                    {
                        Stream.Write(_colors[i, j]);
                    }
                }
                //save symbol template
                Stream.Write(_templateSymbol);
            }
            catch { }
        }

        #endregion

        #region ITransparencyRenderer Members

        /// <summary>
        /// The getter returns an empty string and assigned values are discarded.
        /// </summary>
        public string TransparencyField
        {
            //not implemented
        get { return String.Empty; }
        set { }
        }

        #endregion

        #region Renderer functions

        /// <summary>
        /// Breaks hold one more entry than there are classes, and class i covers the half-open
        /// range [breaks[i], breaks[i+1]); the last class also holds a value equal to the last
        /// break, the maximum. A value inside no range yields 0. Example: breaks
        /// {0, 10, 20, 30, 40} give 15 -&gt; 1 and 40 -&gt; 3.
        /// </summary>
        private Int32 DetermineColorIndex(double[] classBreaks, double testValue)
        {
            Int32 result = 0;

            for (Int32 i = 0; i < classBreaks.Length-1; i++)
            {
                // The i == Length - 2 test drops the upper limit for the last class. With breaks
                // {0, 10, 20, 30, 40}, 45 gives 3, while -5 matches no i and keeps the default 0.
                if (classBreaks[i] <= testValue && (testValue < classBreaks[i + 1] || i == classBreaks.Length - 2))
                {
                    result = i;
                    break;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Depends on the breaks and the legend group, so GenerateRendererStats must have produced
        /// breaks before a symbol can be found.
        /// </summary>
        private ISymbol GetFeatureSymbol(IFeature feature)
        {
            //Determine the symbol for rendering a feature based on the value of
            //fieldAlongX and fieldAlongY
            try
            {
                //get letter designation from X
                double testValueX = _classBreaksInX[0];
                object valueX = feature.get_Value(_fieldAlongXIndex);
                if (valueX != DBNull.Value)
                    testValueX = Convert.ToDouble(valueX);
                else
                    return null;
                // The X class selects the matrix column.
                Int32 indexX = DetermineColorIndex(_classBreaksInX, testValueX);

                 //get number designation from Y
                double testValueY = _classBreaksInY[0];
                object valueY = feature.get_Value(_fieldAlongYIndex);
                if (valueY != DBNull.Value)
                    testValueY = Convert.ToDouble(valueY);
                else
                    return null;
                // The Y class selects the matrix row.
                Int32 indexY = DetermineColorIndex(_classBreaksInY, testValueY);

                //combine the index for symbol lookup in the symbol matrix
                return get_LegendGroup(0).get_Class((indexY * _matrixDimension) + indexX).Symbol;
            }
            catch (Exception ex)
            {
                // Failures such as missing breaks or a class index past the group's count are
                // logged, and the method falls through to return null.
                Debug.WriteLine(ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Builds the shared legend group that GetFeatureSymbol indexes into; it recomputes the
        /// breaks first so that labels and symbol lookup use the same classes.
        /// </summary>
        private void GenerateLegendGroup()
        {
            //Create a legend group with one class for each cell of the color matrix,
            //labelled with the X and Y class ranges of that cell

            _legendGroup = new LegendGroupClass();

            try
            {
                // A missing field throws here, and the catch leaves the group cached with no
                // classes.
                _legendGroup.Heading = this._fieldAlongX.Name + "; " + this._fieldAlongY.Name;
                _legendGroup.Editable = true;

                GenerateRendererStats();
                
                ILegendClassFormat formatter = new LegendClassFormatClass();
                
                // Rows are the outer loop, so classes are added row by row, which gives the class
                // index row * dimension + column.
                for (Int32 rows = _colors.GetLowerBound(0); rows <= _colors.GetUpperBound(0); rows++)
                {
                    for (Int32 columns = _colors.GetLowerBound(1); columns <= _colors.GetUpperBound(1); columns++)
                    {
                        ILegendClass lClass = new LegendClassClass();

                        // Cloning gives each cell its own symbol so tinting one does not affect
                        // the template or the other cells; the template must support IClone.
                        ISymbol symbol = ((IClone)_templateSymbol).Clone() as ISymbol;

                        // Only marker, line and fill symbols are tinted. Other symbol types, and
                        // cells whose color is null, keep the template's color.
                        if (symbol is IMarkerSymbol)
                        {
                            if (_colors[rows, columns] != null)
                                (symbol as IMarkerSymbol).Color = _colors[rows, columns];
                        }
                        else if (symbol is ILineSymbol)
                        {
                            if (_colors[rows, columns] != null)
                                (symbol as ILineSymbol).Color = _colors[rows, columns];
                        }
                        else if (symbol is IFillSymbol)
                        {
                            if (_colors[rows, columns] != null)
                                (symbol as IFillSymbol).Color = _colors[rows, columns];
                        }
                        
                        lClass.Symbol = symbol;

                        //Format: X_LowerLimit - X_UpperLimit and 
                        //              Y_LowerLimit - Y_UpperLimit
                        // A cell past the last break of an axis holds no features and gets no label.
                        if (columns + 1 < _classBreaksInX.Length && rows + 1 < _classBreaksInY.Length)
                            lClass.Label = _classBreaksInX[columns].ToString() + 
                            " - " + _classBreaksInX[columns + 1].ToString() + 
                            " and " + _classBreaksInY[rows].ToString() + 
                            " - " + _classBreaksInY[rows + 1].ToString();

                        lClass.Format = formatter;

                         // The order of addition fixes each class's index, which GetFeatureSymbol
                         // relies on.
                         _legendGroup.AddClass(lClass);

                    }
                }
                    

                
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }
        
        /// <summary>
        /// Leaves the previous breaks untouched if the feature class or either field is missing.
        /// </summary>
        private void GenerateRendererStats()
        {
            if (_internalFeatureClass == null)
                return;
            if (_fieldAlongX == null)
                return;
            if (_fieldAlongY == null)
            {
                return;
            }
            try
            {

                // The histogram is taken over the table it is given, so the breaks do not depend
                // on which features a draw cursor returns.
                ITableHistogram hstGramX = new TableHistogramClass();
                hstGramX.Table = _internalFeatureClass as ITable;
                hstGramX.Field = _fieldAlongX.Name;
                IHistogram iHstGramX = hstGramX as IHistogram;

                object obsArrayX;
                object frequenciesX;

                iHstGramX.GetHistogram(out obsArrayX, out frequenciesX);

                IClassifyGEN pQuant = new QuantileClass();
                // The classifier may write back fewer classes than asked for, so it gets a copy of
                // _matrixDimension, which stays the size of the color matrix, the legend and the
                // symbol index; an axis then simply has fewer breaks.
                Int32 classCount = _matrixDimension;
                pQuant.Classify(obsArrayX, frequenciesX, ref classCount);

                // The quantile breaks start with the lowest value, so four classes give five
                // breaks, the layout DetermineColorIndex and the legend labels expect.
                _classBreaksInX = (double[])pQuant.ClassBreaks;

                ITableHistogram hstGramY = new TableHistogramClass();
                hstGramY.Table = _internalFeatureClass as ITable;
                hstGramY.Field = _fieldAlongY.Name;
                IHistogram iHstGramY = hstGramY as IHistogram;

                object obsArrayY;
                object frequenciesY;

                iHstGramY.GetHistogram(out obsArrayY, out frequenciesY);

                IClassifyGEN pQuantY = new QuantileClass();
                classCount = _matrixDimension;
                pQuantY.Classify(obsArrayY, frequenciesY, ref classCount);

                _classBreaksInY = (double[])pQuantY.ClassBreaks;


            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }

        }


        /// <summary>
        /// Draws each cursor feature with its bivariate symbol until the cursor runs out or the
        /// cancel tracker says stop.
        /// </summary>
        private void DrawSymbols(IFeatureCursor Cursor, esriDrawPhase drawPhase, IDisplay Display, ITrackCancel trackCancel)
        {
            if (Cursor == null)
                return;

            if (Display == null)
                return;

            IFeature feature = null;
            IFeatureDraw featDraw = null;
            bool continueToDraw = true;
            ISymbol featureSymbol = null;
            
            // Breaks are recomputed on every draw so classification follows the current data,
            // while the cached legend keeps the labels from its first build.
            GenerateRendererStats();
    
            feature = Cursor.NextFeature();

            while ((feature != null) && continueToDraw)
            {
                featureSymbol = GetFeatureSymbol(feature);

                featDraw = feature as IFeatureDraw;

                // The symbol can be null for a feature with a DBNull field value, and it is passed
                // on unchanged.
                Display.SetSymbol(featureSymbol);

                // Export information is produced only when the environment flag is on and an
                // ExportInfo generator has been set.
                ISymbologyEnvironment2 environment = new SymbologyEnvironmentClass();
                if (environment.OutputGDICommentForFeatureAttributes && _featureExportInfoGenerator != null)
                    _featureExportInfoGenerator.GenerateFeatureInfo(feature, Display);

                if (environment.OutputGDICommentForHyperlinks && _featureExportInfoGenerator != null)
                    _featureExportInfoGenerator.GenerateHyperlinkInfo(feature, Display);

                featDraw.Draw(drawPhase, Display, featureSymbol, true, null, esriDrawStyle.esriDSSymbol); 
                
                feature = Cursor.NextFeature();

                // Cancellation is checked after each feature is drawn, so the feature in progress
                // is always finished.
                if (trackCancel != null)
                    continueToDraw = trackCancel.Continue();
            }

        }

        #endregion

        //IBiVariateRenderer Members
        public int VariateDimension
        {
            // Changing the dimension does not resize the color matrix; a matrix of the new size
            // must be assigned before the legend is built or the renderer is saved.
            get { return _matrixDimension; }
            set { _matrixDimension = value; }
        }


        public IColor[,] BiVariateColors
        {
            // The caller receives the array itself, so edits to it reach later legend builds and
            // saves.
            get { return _colors; }
            set { _colors = value; }
        }


        public IField FieldAlongYAxis
        {
            get { return _fieldAlongY; }
            // Finding the index needs the feature class, so CanRender or Load must have run first.
            set
            {
                _fieldAlongY = value;

                if (_fieldAlongY != null)
                    _fieldAlongYIndex = _internalFeatureClass.FindField(_fieldAlongY.Name);
            }
        }



        public IField FieldAlongXAxis
        {
            get { return _fieldAlongX; }
            // Like the Y setter, this needs the feature class already set by CanRender or Load.
            set
            {
                _fieldAlongX = value;

                if (_fieldAlongX != null)
                    _fieldAlongXIndex = _internalFeatureClass.FindField(_fieldAlongX.Name);
            }
        }
        
        /// <summary>
        /// Used as the base for every matrix cell; it must support cloning and should be a marker,
        /// line or fill symbol to receive cell colors.
        /// </summary>
        public ISymbol TemplateSymbol
        {
            get { return _templateSymbol; }
            set { _templateSymbol = value; }
        }

        /// <summary>
        /// Zero until breaks are computed, then one more than the number of X classes.
        /// </summary>
        public int BreakCountInX
        {
            get { 
                Int32 breakCount = 0;
                if (_classBreaksInX != null)
                { breakCount = _classBreaksInX.Length; }

                return breakCount;}
        }

        /// <summary>
        /// Valid indexes run from 0 to BreakCountInX - 1; before any breaks exist, the call throws
        /// ArgumentNullException.
        /// </summary>
        public double BreakInX(int index)
        {
            if (_classBreaksInX == null)
                throw new ArgumentNullException();

            if (index < 0 | index > (_classBreaksInX.Length - 1))
                throw new ArgumentOutOfRangeException();

            return _classBreaksInX[index];
        }

        /// <summary>
        /// Zero until breaks are computed, then one more than the number of Y classes.
        /// </summary>
        public int BreakCountInY
        {
            get
            {
                Int32 breakCount = 0;
                if (_classBreaksInY != null)
                { breakCount = _classBreaksInY.Length; }

                return breakCount;
            }
        }

        /// <summary>
        /// Follows the same rules as BreakInX, applied to the Y breaks.
        /// </summary>
        public double BreakInY(int index)
        {
            if (_classBreaksInY == null)
                throw new ArgumentNullException();

            if (index < 0 | index > (_classBreaksInY.Length - 1))
                throw new ArgumentOutOfRangeException();

            return _classBreaksInY[index];
        }

    }
}
