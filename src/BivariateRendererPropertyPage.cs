/*
 * Edits a bivariate feature renderer inside an ArcGIS renderer property sheet: two numeric fields,
 * a template symbol, a quantile count and a square colour matrix. The host passes the map, layer
 * and renderer to SetObjects, and InitControls loads them into the field lists, radio buttons,
 * colour cells and symbol button. Edits mark the page dirty through SetPageDirty, which notifies
 * the page site. Apply or QueryObject then copies the page's values into a renderer through
 * UpdateRenderer. The colour cells fill a fixed 4x4 table whose bottom-left block is active, and
 * InterpolateColors derives them from three chosen corner colours.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Converter = ESRI.ArcGIS.ADF.Connection.Local.Converter;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DisplayUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Diagnostics;

namespace BiVariateRenderer
{
    /// <summary>
    /// Property page for the bivariate renderer.
    /// </summary>
    [Guid("d4a5f3c7-2b42-47ad-aecb-d490888fe40b")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("BiVariateRenderer.BivariateRendererPropertyPage")]
    public class BivariateRendererPropertyPage : UserControl, IComPropertyPage, 
        IRendererPropertyPage,IComEmbeddedPropertyPage
    {
        /// <summary>
        /// The colour table is fixed at 4 rows and 4 columns, and this value must match the
        /// table's size.
        /// </summary>
        private const int MAXDIMENSION = 4;
        /// <summary>
        /// Title given to the host through IComPropertyPage.Title; it is set once in the
        /// constructor and never changed afterwards.
        /// </summary>
        private string m_pageTitle;
        /// <summary>
        /// Bitmap handle returned as PreviewImage; the finalizer frees it with DeleteObject when it
        /// is nonzero.
        /// </summary>
        private IntPtr _hBitmap;
        /// <summary>
        /// Holds whatever the host assigns through Priority and hands it back unchanged.
        /// </summary>
        private int _pagePriority;
        private System.Windows.Forms.Label labelPlaceholder;
        /// <summary>
        /// Four-by-four grid of colour cells filled in the constructor; cells are found by column
        /// and row, and grid row 3 holds the bottom row of the colour matrix.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tblLayoutPanel;
        private System.Windows.Forms.ComboBox cboFieldYAxis;
        private System.Windows.Forms.ComboBox cboFieldXAxis;
        /// <summary>
        /// The four min and max boxes are disabled in the designer and only display statistics of
        /// the chosen fields.
        /// </summary>
        private System.Windows.Forms.TextBox txtMinY;
        private System.Windows.Forms.TextBox txtMaxY;
        private System.Windows.Forms.TextBox txtMaxX;
        private System.Windows.Forms.TextBox txtMinX;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnTemplateSymbol;
        private System.Windows.Forms.GroupBox groupBox3;
        /// <summary>
        /// The three radio buttons carry their quantile count as Tag text, which quantilesModified
        /// and InitControls read back with Convert.ToInt32.
        /// </summary>
        private System.Windows.Forms.RadioButton rdio4;
        private System.Windows.Forms.RadioButton rdio3;
        private System.Windows.Forms.RadioButton rdio2;

        #region Registration

        [ComRegisterFunction, ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Runs when the assembly is registered for COM, so that the page is entered in the
            // ArcGIS renderer property page category.
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction, ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            // Runs at COM unregistration and undoes what RegisterFunction did.
            ArcGISCategoryUnregistration(registerType);
        }

        private static void ArcGISCategoryRegistration(Type registerType)
        {
            // The doubled braces in the format string are literal braces, so the key reads
            // HKEY_CLASSES_ROOT\CLSID\ followed by the class GUID wrapped in braces.
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            RendererPropertyPages.Register(regKey);

        }
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            // Builds the same key as registration, so the matching category entry is removed.
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            RendererPropertyPages.Unregister(regKey);
        }

        #endregion

        #region constructor
        public BivariateRendererPropertyPage()
        {
            // The designer controls, tblLayoutPanel among them, must exist before the loop below
            // adds cells to the table.
            InitializeComponent();
            m_pageTitle = "Bivariate Renderer";

            // One colour cell for each position of the 4x4 table; the cells are looked up by
            // position, and a click on one goes to ColorChangeEvent.
            for (int rowIndex = 0; rowIndex < MAXDIMENSION; rowIndex++)
            {
                for (int colIndex = 0; colIndex < MAXDIMENSION; colIndex++)
                {
                    PictureBox cell = new PictureBox();
                    cell.Dock = DockStyle.Fill;
                    cell.BorderStyle = BorderStyle.FixedSingle;
                    cell.MouseClick += ColorChangeEvent;
                    // Add takes the column first and then the row, so each cell lands where
                    // GetControlFromPosition later looks for it.
                    tblLayoutPanel.Controls.Add(cell, colIndex, rowIndex);
                }
            }

            // The template preview is drawn through this display.
            _currentScreenDisplay = new ScreenDisplayClass();

            // rdio4 starts checked, so the page starts with 4 quantiles.
            _dimension = MAXDIMENSION;
            // With _dimension at 4, every cell is shown and enabled.
            UpdateColorMatrixSize();
        }
        #endregion

        ~BivariateRendererPropertyPage()
        {
            // A zero handle means no bitmap was ever held, so nothing is released.
            if (_hBitmap.ToInt32() != 0)
                DeleteObject(_hBitmap);
        }

        /// <summary>
        /// GDI call that releases the bitmap handle kept in _hBitmap.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        #region IComPropertyPage Members

        /// <summary>
        /// True once the user has changed something since the last load, Apply or Cancel; only
        /// SetPageDirty writes it, so that the page site hears of each change.
        /// </summary>
        private bool m_dirtyFlag;
        /// <summary>
        /// Set by the host through PageSite; it may be null, which SetPageDirty allows for.
        /// </summary>
        private IComPropertyPageSite m_pageSite;
        /// <summary>
        /// The layer, map and renderer come from SetObjects and are cleared again by Deactivate.
        /// </summary>
        private IGeoFeatureLayer _targetLayer;
        private IMap _map;
        /// <summary>
        /// Renderer handed over by the host. Apply writes to it only when it is a bivariate
        /// renderer, and Cancel puts it back on the layer.
        /// </summary>
        private IFeatureRenderer _featureRenderer;
        /// <summary>
        /// Side length of the active colour block. It is 2 to 4 when set from the radio buttons, or
        /// the renderer's VariateDimension when loaded.
        /// </summary>
        private int _dimension;
        /// <summary>
        /// The three corner colours the user picks, from which every other matrix colour is
        /// derived. Each stays null until chosen or loaded, and a null corner makes
        /// InterpolateColors give up.
        /// </summary>
        private IColor _topLeftColor;
        private IColor _bottomLeftColor;
        private IColor _bottomRightColor;
        /// <summary>
        /// Fields chosen in the combo boxes or loaded from the renderer; each is null when the name
        /// is not found.
        /// </summary>
        private IField _fieldAlongY;
        private IField _fieldAlongX;
        /// <summary>
        /// Symbol copied into the renderer as TemplateSymbol and drawn on btnTemplateSymbol as a
        /// preview.
        /// </summary>
        private ISymbol _templateSymbol;
        /// <summary>
        /// Screen display reused by the button's Paint handler to draw the symbol preview.
        /// </summary>
        private IScreenDisplay _currentScreenDisplay;
        /// <summary>
        /// Colour matrix written to the renderer, indexed [row, column] with row 0 at the bottom of
        /// the grid, so [dimension - 1, 0] is the top-left corner. It is null after a failed
        /// interpolation.
        /// </summary>
        private IColor[,] _colorMatrix;
        /// <summary>
        /// Designer container released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only a change of state reaches the site, so a run of edits calls PageChanged once until
        /// the flag is cleared again.
        /// </summary>
        private void SetPageDirty(bool dirty) {
            if (m_dirtyFlag != dirty)
            {
                m_dirtyFlag = dirty;
                if (m_pageSite != null)
                    m_pageSite.PageChanged();
            }
        }

        /// <summary>
        /// The setter ignores the value, so the title stays the constructor's text.
        /// </summary>
        string IComPropertyPage.Title
        {
            get { return m_pageTitle; }
            set {}
        }
        /// <summary>
        /// The size reported to the host is the control's current size.
        /// </summary>
        int IComPropertyPage.Width
        {
            get { return this.Width; }
        }
        int IComPropertyPage.Height
        {
            get { return this.Height; }
        }
        /// <summary>
        /// Write-only; the host supplies the site that SetPageDirty notifies.
        /// </summary>
        IComPropertyPageSite IComPropertyPage.PageSite
        {
            set { m_pageSite = value; }
        }

        /// <summary>
        /// Accepts a selection set when any of its objects is a feature layer; a null or empty set
        /// is refused.
        /// </summary>
        bool IComPropertyPage.Applies(ISet objects)
        {
            if (objects == null || objects.Count == 0)
                return false;
            
            // Reset moves the enumerator to the start, so the first Next returns the first object.
            objects.Reset();

            // Look for a feature-layer in the selection-set of layers; once found, leave the loop
            object obj;
            // The loop ends either on the first feature layer or at the end of the set, where Next
            // returns null.
            for (obj = objects.Next(); obj != null && !(obj is IFeatureLayer); obj = objects.Next()) { }

            // report whether a feature layer was found; CreateCompatibleObject makes a bivariate
            // renderer for a layer drawn by any other renderer
            return obj is IFeatureLayer;
        }

        /// <summary>
        /// Loads the page from the host's set of objects, then clears the dirty flag that loading
        /// may have set.
        /// </summary>
        void IComPropertyPage.SetObjects(ISet objects)
        {
            // exit if there are no objects
            if (objects == null || objects.Count == 0) 
                return;

            // get current map and layer
            _map = null;
            // _featureRenderer is not reset here, so a set without a renderer keeps the one from
            // an earlier call.
            _targetLayer = null;
            objects.Reset();
            for (object obj = objects.Next(); obj != null; obj = objects.Next())
            {
                // Because of the else, an object that is a feature layer is not also tested as a
                // renderer.
                if (obj is IMap) _map = obj as IMap;
                if (obj is IGeoFeatureLayer) _targetLayer = obj as IGeoFeatureLayer;
                else if (obj is IFeatureRenderer) _featureRenderer = obj as IFeatureRenderer;
            }
            // The renderer is cast with as, so a renderer of another kind reaches InitControls as
            // null and the page shows only the layer's fields with a default symbol.
            InitControls(_featureRenderer as IBiVariateRenderer, _map, _targetLayer);

            // InitControls can check a radio button whose handler marks the page dirty; this
            // resets the flag, so a fresh load is not reported as an edit.
            SetPageDirty(false);
        }

        bool IComPropertyPage.IsPageDirty
        {
            get { return m_dirtyFlag; }
        }

        /// <summary>
        /// Returns the control's window handle so the host can embed the page, and starts the page
        /// clean.
        /// </summary>
        int IComPropertyPage.Activate()
        {
            SetPageDirty(false);
            return Handle.ToInt32();
        }

        void IComPropertyPage.Deactivate()
        {
            // Drops the references to the host's objects; only SetObjects sets them again.
            _targetLayer = null;
            _map = null;
            _featureRenderer = null;
        }

        void IComPropertyPage.Apply()
        {
            // The renderer is written only when something changed and it is a bivariate one. The
            // flag is then cleared so a second Apply does nothing.
            if (m_dirtyFlag)
            {
                if (_featureRenderer is IBiVariateRenderer)
                    UpdateRenderer(_featureRenderer as IBiVariateRenderer);
                SetPageDirty(false);
            }
        }

        /// <summary>
        /// Puts the renderer kept from SetObjects back on the layer, but only when there are
        /// unapplied edits.
        /// </summary>
        void IComPropertyPage.Cancel()
        {
            if (m_dirtyFlag)
            {
                // we want to be able to revert back to the original renderer state
                _targetLayer.Renderer = _featureRenderer;
                SetPageDirty(false);
            }
        }

        void IComPropertyPage.Show()
        {
            this.Visible = true;
        }

        void IComPropertyPage.Hide()
        {
            this.Visible = false;
        }

        /// <summary>
        /// There is no help file, and every control gets help context 0.
        /// </summary>
        string IComPropertyPage.HelpFile
        {
            get { return string.Empty; }
        }

        int IComPropertyPage.get_HelpContextID(int controlID)
        {
            return 0;
        }

        int IComPropertyPage.Priority
        {
            get
            {
                return _pagePriority;
            }
            set
            {
                _pagePriority = value;
            }
        }
        #endregion
       
        #region Private methods
        /// <summary>
        /// Parses the combo text as the quantile count; non-numeric text makes Convert.ToInt32
        /// throw a FormatException. The grid is resized and the page marked dirty, but the colours
        /// are not recomputed here.
        /// </summary>
        private void cboDimension_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cbo = (ComboBox)sender;
            string selectedText = cbo.Text;
            _dimension = Convert.ToInt32(selectedText);

            UpdateColorMatrixSize();
            SetPageDirty(true);
        }
        /// <summary>
        /// Shows and enables only the bottom-left _dimension by _dimension block. A cell is kept
        /// when its column is below _dimension and its row is at least MAXDIMENSION - _dimension;
        /// for _dimension 2 that is columns 0 and 1 of rows 2 and 3.
        /// </summary>
        private void UpdateColorMatrixSize()
        {
            for (int rowIndex = 0; rowIndex < MAXDIMENSION; rowIndex++)
            {
                for (int colIndex = 0; colIndex < MAXDIMENSION; colIndex++)
                {
                    // find the cell control
                    PictureBox cell = tblLayoutPanel.GetControlFromPosition(colIndex, rowIndex) as PictureBox;
                    // GetControlFromPosition returns null for an empty position, and such a
                    // position is skipped.
                    if (cell != null)
                    {
                        if (colIndex < _dimension && 
                            MAXDIMENSION - (rowIndex+1) < _dimension)
                        {
                            cell.Visible = true;
                            cell.Enabled = true ;
                        }
                        else
                        {
                            cell.Visible = false;
                            cell.Enabled = false ;
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Only the three corner cells of the active block open the colour dialog; a click on any
        /// other cell does nothing.
        /// </summary>
        private void ColorChangeEvent(object sender, MouseEventArgs e)
        {
            PictureBox pb = sender as PictureBox;
            if (pb == null) return;

            IColorSelector selector = new ColorSelector();

            TableLayoutPanelCellPosition pos = tblLayoutPanel.GetPositionFromControl(pb);
            // The corner positions move with the grid size. For _dimension 3 the top-left is row
            // 1, column 0; the bottom-left is row 3, column 0; and the bottom-right is row 3,
            // column 2.
            bool isTopLeft = pos.Column == 0 && pos.Row == (MAXDIMENSION - _dimension);
            bool isBottomLeft = pos.Column == 0 && pos.Row == (MAXDIMENSION - 1);
            bool isBottomRight = pos.Column == (_dimension - 1) && pos.Row == (MAXDIMENSION - 1);

            if (isTopLeft || isBottomLeft || isBottomRight)
            {
                // The dialog opens on the cell's current colour.
                selector.Color = Converter.ToRGBColor(pb.BackColor);
                // DoModal returns true only when the user confirms a colour.
                if (selector.DoModal(Handle.ToInt32()))
                {
                    // A fresh RgbColor takes just the RGB value, so the stored corner is a
                    // separate object from the dialog's colour.
                    IRgbColor newColor = new RgbColor();
                    newColor.RGB = selector.Color.RGB;

                    if (isTopLeft)
                    {
                        _topLeftColor = newColor;
                    }
                    else if (isBottomLeft)
                    {
                        _bottomLeftColor = newColor;
                    }
                    else if (isBottomRight)
                    {
                        _bottomRightColor = newColor;
                    }

                    // The picture shows the chosen colour even when InterpolateColors stops early
                    // on a corner that is not set yet.
                    pb.BackColor = Converter.FromRGBColor(newColor);
                    // The flag must be set before InterpolateColors runs, because that method does
                    // nothing on a clean page.
                    SetPageDirty(true);
                    InterpolateColors();
                }
            }
        }
        /// <summary>
        /// Rebuilds _colorMatrix in two passes over the grid. The first pass fills the left column
        /// and the bottom row: corners come straight from the chosen colours, and the other cells
        /// step linearly between them. The second pass fills each interior cell by multiplying,
        /// channel by channel, the colours already shown in its row's left cell and its column's
        /// bottom cell. Nothing happens unless the page is dirty.
        /// </summary>
        private void InterpolateColors()
        {
            if (m_dirtyFlag)
            {
                // A new matrix is built each time, so a size change never leaves colours from a
                // larger grid behind.
                _colorMatrix = new IColor[_dimension, _dimension];
                try
                {
                    // Walks upward from grid row 3, the bottom row, to the top row of the active
                    // block.
                    for (int rowIndex = MAXDIMENSION - 1; rowIndex >= MAXDIMENSION - _dimension; rowIndex--)
                    {
                        for (int colIndex = 0; colIndex < _dimension; colIndex++)
                        {
                            // find the cell control
                            PictureBox cell = tblLayoutPanel.GetControlFromPosition(colIndex, rowIndex) as PictureBox;

                            // Corner cells are matched first, so they only copy the user's colour
                            // into the matrix and their picture, which moves with the grid size.
                            // Only non-corner cells reach the interpolation below.
                            if (rowIndex == MAXDIMENSION - _dimension && colIndex == 0)
                            {
                                _colorMatrix[_dimension - 1, 0] = _topLeftColor;
                                cell.BackColor = Converter.FromRGBColor((IRgbColor)_topLeftColor);
                            }
                            else
                                if (rowIndex == MAXDIMENSION - 1 && colIndex == 0)
                                {
                                    _colorMatrix[0, 0] = _bottomLeftColor;
                                    cell.BackColor = Converter.FromRGBColor((IRgbColor)_bottomLeftColor);
                                }
                                else
                                    if (rowIndex == MAXDIMENSION - 1 && colIndex == _dimension - 1)
                                    {
                                        _colorMatrix[0, _dimension - 1] = _bottomRightColor;
                                        cell.BackColor = Converter.FromRGBColor((IRgbColor)_bottomRightColor);
                                    }
                                    else
                                    {
                                        // Left column, stepping linearly up from the bottom-left
                                        // colour. Integer division truncates the step: a
                                        // bottom-left red of 0, a top-left red of 255 and
                                        // _dimension 4 give a step of 85, so rows 2 and 1 get 85
                                        // and 170. Math.Min caps each channel at 255.
                                        if (colIndex == 0)
                                        {
                                            // compute gradient from top-left to bottom-left
                                            int deltaRed = (((IRgbColor)_topLeftColor).Red - ((IRgbColor)_bottomLeftColor).Red) / (_dimension - 1);
                                            int newRed = Math.Min(((IRgbColor)_bottomLeftColor).Red + (deltaRed * (MAXDIMENSION - 1 - rowIndex)), 255);
                                            int deltaGreen = (((IRgbColor)_topLeftColor).Green - ((IRgbColor)_bottomLeftColor).Green) /
                                                             (_dimension - 1);
                                            int newGreen = Math.Min(((IRgbColor)_bottomLeftColor).Green + (deltaGreen * (MAXDIMENSION - 1 - rowIndex)),
                                                                    255);
                                            int deltaBlue = (((IRgbColor)_topLeftColor).Blue - ((IRgbColor)_bottomLeftColor).Blue) /
                                                            (_dimension - 1);
                                            int newBlue = Math.Min(((IRgbColor)_bottomLeftColor).Blue + (deltaBlue * (MAXDIMENSION - 1 - rowIndex)),
                                                                   255);
                                            // The picture gets the same colour as the matrix
                                            // entry, and the second pass reads it back from the
                                            // picture.
                                            cell.BackColor = System.Drawing.Color.FromArgb(newRed, newGreen,
                                                                                           newBlue);

                                            IRgbColor color = new RgbColor();
                                            color.Red = newRed;
                                            color.Green = newGreen;
                                            color.Blue = newBlue;
                                            // The matrix row is the distance from the bottom grid
                                            // row, so grid row 2 becomes matrix row 1.
                                            _colorMatrix[(MAXDIMENSION - 1) - rowIndex, colIndex] = color;

                                        }
                                        // Bottom row, stepping linearly right from the bottom-left
                                        // colour by column. For example, a bottom-left green of
                                        // 30, a bottom-right green of 200 and _dimension 3 give a
                                        // step of 85, so column 1 gets 115.
                                        if (rowIndex == MAXDIMENSION - 1)
                                        {
                                            // compute gradient from bottom-left to bottom-right 
                                            int deltaRed = (((IRgbColor)_bottomRightColor).Red - ((IRgbColor)_bottomLeftColor).Red) /
                                                           (_dimension - 1);
                                            int newRed = Math.Min(((IRgbColor)_bottomLeftColor).Red + (deltaRed * (colIndex)), 255);
                                            int deltaGreen = (((IRgbColor)_bottomRightColor).Green - ((IRgbColor)_bottomLeftColor).Green) /
                                                             (_dimension - 1);
                                            int newGreen = Math.Min(((IRgbColor)_bottomLeftColor).Green + (deltaGreen * (colIndex)),
                                                                    255);
                                            int deltaBlue = (((IRgbColor)_bottomRightColor).Blue - ((IRgbColor)_bottomLeftColor).Blue) /
                                                            (_dimension - 1);
                                            int newBlue = Math.Min(((IRgbColor)_bottomLeftColor).Blue + (deltaBlue * (colIndex)),
                                                                   255);
                                            cell.BackColor = System.Drawing.Color.FromArgb(newRed, newGreen,
                                                                                           newBlue);

                                            IRgbColor color = new RgbColor();
                                            color.Red = newRed;
                                            color.Green = newGreen;
                                            color.Blue = newBlue;
                                            _colorMatrix[0, colIndex] = color;
                                        }
                                    }
                        }
                    }


                    // assume that the left and bottom sides of the matrix are filled in
                    for (int rowIndex = MAXDIMENSION - 2; rowIndex >= MAXDIMENSION - _dimension; rowIndex--)
                    {
                        for (int colIndex = 1; colIndex < _dimension; colIndex++)
                        {
                            // find the cell control
                            PictureBox cell =
                                tblLayoutPanel.GetControlFromPosition(colIndex, rowIndex) as PictureBox;
                            // Interior cells read their colours back from the pictures set in the
                            // first pass, which is why that pass must run first.
                            PictureBox controlLeft = tblLayoutPanel.GetControlFromPosition(0, rowIndex) as PictureBox;
                            PictureBox controlBtm = tblLayoutPanel.GetControlFromPosition(colIndex, MAXDIMENSION - 1) as PictureBox;
                            // Multiply blend: each channel is left times bottom over 255. For
                            // example, a left red of 170 and a bottom red of 128 give 21760 / 255,
                            // truncated to 85. Results stay within 0 to 255, so no cap is needed.
                            int newRed = controlLeft.BackColor.R*controlBtm.BackColor.R/255;
                            int newGreen = controlLeft.BackColor.G*controlBtm.BackColor.G/255;
                            int newBlue = controlLeft.BackColor.B*controlBtm.BackColor.B/255;
                            cell.BackColor = System.Drawing.Color.FromArgb(newRed, newGreen, newBlue);

                            IRgbColor color = new RgbColor();
                            color.Red = newRed;
                            color.Green = newGreen;
                            color.Blue = newBlue;
                            // Same row mapping as the first pass: grid row 3 - r is matrix row r.
                            _colorMatrix[(MAXDIMENSION - 1) - rowIndex, colIndex] = color;
                        }
                    }
                }
                catch (Exception unhandledException)
                {
                    // Any exception, such as a corner colour that has not been set yet, ends the
                    // pass. It is only written to debug output, and the partly filled matrix is
                    // dropped so that it never reaches the renderer.
                    System.Diagnostics.Debug.WriteLine(unhandledException.Message);
                    _colorMatrix = null;
                }
            }
        }

        /// <summary>
        /// Clears both field lists and refills them with the layer's numeric fields (double,
        /// integer, single and small integer). Then it shows the renderer's fields, quantile count,
        /// colours and template symbol. Without a bivariate renderer, only the field lists and a
        /// default symbol load, and _dimension keeps its previous value.
        /// </summary>
        private void InitControls(IBiVariateRenderer currentRenderer,IMap currentMap,IGeoFeatureLayer currentGeoLayer)
        {
            cboFieldXAxis.Items.Clear();
            cboFieldYAxis.Items.Clear();

            if (currentGeoLayer != null)
            {
                if (currentGeoLayer.FeatureClass != null)
                {
                    // go through fields and add to combo boxes
                    for (int idx = 0; idx < currentGeoLayer.FeatureClass.Fields.FieldCount; idx++)
                    {
                        // Both axes get the same list of fields, and nothing here stops the same
                        // field from being picked for X and Y.
                        if (currentGeoLayer.FeatureClass.Fields.get_Field(idx).Type == esriFieldType.esriFieldTypeDouble ||
                            currentGeoLayer.FeatureClass.Fields.get_Field(idx).Type == esriFieldType.esriFieldTypeInteger ||
                            currentGeoLayer.FeatureClass.Fields.get_Field(idx).Type == esriFieldType.esriFieldTypeSingle ||
                            currentGeoLayer.FeatureClass.Fields.get_Field(idx).Type == esriFieldType.esriFieldTypeSmallInteger)
                        {
                            cboFieldYAxis.Items.Add(currentGeoLayer.FeatureClass.Fields.get_Field(idx).Name);
                            cboFieldXAxis.Items.Add(currentGeoLayer.FeatureClass.Fields.get_Field(idx).Name);
                        }
                    }
                }
            }

            if (currentRenderer != null)
            {
                // display the current field along the X Axis
                if (currentRenderer.FieldAlongXAxis != null)
                {
                    _fieldAlongX = currentRenderer.FieldAlongXAxis;
                    // Writing the field name into the combo text shows it even when the list holds
                    // no matching item.
                    cboFieldXAxis.Text = _fieldAlongX.Name;
                }
                if (currentRenderer.FieldAlongYAxis != null)
                {
                    _fieldAlongY = currentRenderer.FieldAlongYAxis;
                    cboFieldYAxis.Text = _fieldAlongY.Name;
                }

                // display the dimension of the biVariateColors array
                _dimension = 1;
                // Length of a two-dimensional array counts all of its elements, so a 3x3 matrix
                // gives 9 and a square root of 3.
                if (currentRenderer.BiVariateColors != null && Math.Pow(_dimension,2) != currentRenderer.BiVariateColors.Length)
                    _dimension = Convert.ToInt32(Math.Sqrt(currentRenderer.BiVariateColors.Length));

                // VariateDimension is assigned last, so it is the value the page goes on to use.
                _dimension = currentRenderer.VariateDimension;
            }

           
            // set the radio buttons, color matrix colors accordingly
            foreach (RadioButton rdio in groupBox2.Controls)
            {
                // Tag text is "2", "3" or "4". Checking a different button raises
                // quantilesModified through CheckedChanged, which resizes the grid and recomputes
                // colours from the corners held so far. A dimension with no matching button leaves
                // the current choice checked.
                int radioButtonVal = Convert.ToInt32(rdio.Tag);
                if (radioButtonVal == _dimension)
                    rdio.Checked = true;
            }

            if (currentRenderer != null && currentRenderer.BiVariateColors != null)
            {
                // Matrix row r goes to grid row 3 - r, so row 0 fills the bottom of the grid and
                // the block stays anchored at the bottom-left.
                for (int rowIndex = 0; rowIndex < _dimension; rowIndex++)
                {
                    for (int colIndex = 0; colIndex < _dimension; colIndex++)
                    {
                        // find the cell control
                        PictureBox cell = tblLayoutPanel.GetControlFromPosition(colIndex, MAXDIMENSION - (rowIndex + 1)) as PictureBox;
                        // Each renderer colour is cast to IRgbColor and converted to a
                        // System.Drawing colour for the picture.
                        cell.BackColor = Converter.FromRGBColor((IRgbColor)currentRenderer.BiVariateColors[rowIndex, colIndex]);
                        // Corners are recognised from VariateDimension and cloned through IClone,
                        // so later picks on the page replace copies rather than the renderer's own
                        // colour objects.
                        if (colIndex == 0 && rowIndex == currentRenderer.VariateDimension - 1)
                            _topLeftColor = ((IClone)currentRenderer.BiVariateColors[rowIndex, colIndex]).Clone() as IColor;
                        else
                            if (colIndex == 0 && rowIndex == 0)
                                _bottomLeftColor = ((IClone) currentRenderer.BiVariateColors[rowIndex, colIndex]).Clone() as IColor;
                            else
                                if (colIndex == currentRenderer.VariateDimension - 1 && rowIndex == 0)
                                    _bottomRightColor = ((IClone) currentRenderer.BiVariateColors[rowIndex, colIndex]).Clone() as IColor;
                    }
                }
                // The loaded matrix is the one Apply writes until an interpolation replaces it.
                _colorMatrix = currentRenderer.BiVariateColors;
            }

            // Uses the renderer's symbol if it has one, otherwise a default built from the layer's
            // geometry type; Refresh repaints the preview button in either case.
            if (currentRenderer != null && currentRenderer.TemplateSymbol != null)
            {
                _templateSymbol = currentRenderer.TemplateSymbol;
                btnTemplateSymbol.Refresh();
            }
            else {
                // Reads the _targetLayer field set by SetObjects, not the currentGeoLayer
                // parameter.
                _templateSymbol = GenerateDefaultSymbol(_targetLayer.FeatureClass.ShapeType);
                btnTemplateSymbol.Refresh();
            }
        }
        /// <summary>
        /// Returns a simple default symbol for points (a black circle of size 8), polygons (a solid
        /// beige fill with a black outline of width 1) and polylines (a solid black line of width
        /// 1). Every other geometry type gives null. Any exception is swallowed, and the symbol
        /// built so far is returned.
        /// </summary>
        private ISymbol GenerateDefaultSymbol(esriGeometryType symbolGeometryType)
        {

            ISymbol symbol = null;
            try
            {
                switch (symbolGeometryType)
                {
                    case esriGeometryType.esriGeometryAny:
                        break;
                    case esriGeometryType.esriGeometryBag:
                        break;
                    case esriGeometryType.esriGeometryBezier3Curve:
                        break;
                    case esriGeometryType.esriGeometryCircularArc:
                        break;
                    case esriGeometryType.esriGeometryEllipticArc:
                        break;
                    case esriGeometryType.esriGeometryEnvelope:
                        break;
                    case esriGeometryType.esriGeometryLine:
                        break;
                    case esriGeometryType.esriGeometryMultipoint:
                        break;
                    case esriGeometryType.esriGeometryMultiPatch:
                        break;
                    case esriGeometryType.esriGeometryNull:
                        break;
                    case esriGeometryType.esriGeometryPath:
                        break;
                    case esriGeometryType.esriGeometryPoint:
                        symbol = new ESRI.ArcGIS.Display.SimpleMarkerSymbol();
                        ((ISimpleMarkerSymbol)symbol).Style = ESRI.ArcGIS.Display.esriSimpleMarkerStyle.esriSMSCircle;
                        ((ISimpleMarkerSymbol)symbol).Color = Converter.ToRGBColor(System.Drawing.Color.Black);
                        ((ISimpleMarkerSymbol)symbol).Size = 8;
                        break;
                    case esriGeometryType.esriGeometryPolygon:
                        symbol = new ESRI.ArcGIS.Display.SimpleFillSymbol();
                        ((ISimpleFillSymbol)symbol).Color = Converter.ToRGBColor(System.Drawing.Color.Beige);
                        ((ISimpleFillSymbol)symbol).Style = ESRI.ArcGIS.Display.esriSimpleFillStyle.esriSFSSolid;
                        ISimpleLineSymbol lineSymbol = new ESRI.ArcGIS.Display.SimpleLineSymbol();
                        lineSymbol.Color = Converter.ToRGBColor(System.Drawing.Color.Black);
                        lineSymbol.Style = ESRI.ArcGIS.Display.esriSimpleLineStyle.esriSLSSolid;
                        lineSymbol.Width = 1;
                        ((ISimpleFillSymbol)symbol).Outline = lineSymbol;
                        break;
                    case esriGeometryType.esriGeometryPolyline:
                        symbol = new ESRI.ArcGIS.Display.SimpleLineSymbol();
                        ((ISimpleLineSymbol)symbol).Color = Converter.ToRGBColor(System.Drawing.Color.Black);
                        ((ISimpleLineSymbol)symbol).Style = ESRI.ArcGIS.Display.esriSimpleLineStyle.esriSLSSolid;
                        ((ISimpleLineSymbol)symbol).Width = 1;
                        break;
                    case esriGeometryType.esriGeometryRay:
                        break;
                    case esriGeometryType.esriGeometryRing:
                        break;
                    case esriGeometryType.esriGeometrySphere:
                        break;
                    case esriGeometryType.esriGeometryTriangleFan:
                        break;
                    case esriGeometryType.esriGeometryTriangles:
                        break;
                    case esriGeometryType.esriGeometryTriangleStrip:
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }
            return symbol;
        }
        /// <summary>
        /// Looks up the chosen field and shows its maximum and minimum, formatted with one decimal
        /// (12.345 shows as 12.3), through a table histogram over the layer's feature class.
        /// </summary>
        private void cboFieldYAxis_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cboTypes = sender as ComboBox;
            _fieldAlongY = getField(cboTypes.Text, _targetLayer.FeatureClass);

            ITableHistogram thm = new TableHistogramClass();
            // The feature class is used as an ITable so that the histogram can read the field's
            // values.
            thm.Table = (ITable) _targetLayer.FeatureClass;
            thm.Field = _fieldAlongY.Name;

            // The statistics are read by casting the histogram to IStatisticsResults.
            IStatisticsResults stats = (IStatisticsResults) thm;
            txtMaxY.Text = stats.Maximum.ToString("F1");
            txtMinY.Text = stats.Minimum.ToString("F1");

            SetPageDirty(true);
        }
        /// <summary>
        /// Returns the named field of the feature class, or null when the class is null, when
        /// FindField returns -1 or when the lookup throws.
        /// </summary>
        internal static IField getField(string fieldName, IFeatureClass currentFeatureClass)
        {
            IField field = null;

            // make sure a featureclass is in use
            if (null == currentFeatureClass)
                return field;
            
            try
            {
                int fieldIndex = currentFeatureClass.FindField(fieldName);

                // find the index of the field
                if (fieldIndex > -1)
                    field = currentFeatureClass.Fields.get_Field(fieldIndex);
            }
            catch
            {
            }
            return field;
        }
        /// <summary>
        /// Works like the Y handler, for the X field and its min and max boxes.
        /// </summary>
        private void cboFieldXAxis_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cboTypes = sender as ComboBox;
            _fieldAlongX = getField(cboTypes.Text, _targetLayer.FeatureClass);

            // get min/max values for the field selected
            ITableHistogram thm = new TableHistogram();
            thm.Table = (ITable)_targetLayer.FeatureClass;
            thm.Field = _fieldAlongX.Name;

            IStatisticsResults stats = (IStatisticsResults)thm;
            txtMaxX.Text = stats.Maximum.ToString("F1");
            txtMinX.Text = stats.Minimum.ToString("F1");
            SetPageDirty(true);
        }
        /// <summary>
        /// Opens the symbol selector seeded with the current template or, when there is none, a
        /// blank simple symbol of the layer's geometry type. Other geometry types pass a null hint.
        /// </summary>
        private void selectSymbolTemplateClick(object sender, EventArgs e)
        {
            // create the dialog for selecting a symbol
           ISymbolSelector pSymbolSelector = new SymbolSelectorClass();

            // if a symbol currently exists
            ISymbol hintTreeSymbol = null;

            switch (_targetLayer.FeatureClass.ShapeType)
            {
                case esriGeometryType.esriGeometryAny:
                    break;
                case esriGeometryType.esriGeometryBag:
                    break;
                case esriGeometryType.esriGeometryBezier3Curve:
                    break;
                case esriGeometryType.esriGeometryCircularArc:
                    break;
                case esriGeometryType.esriGeometryEllipticArc:
                    break;
                case esriGeometryType.esriGeometryEnvelope:
                    break;
                case esriGeometryType.esriGeometryLine:
                    break;
                case esriGeometryType.esriGeometryMultipoint:
                    break;
                case esriGeometryType.esriGeometryMultiPatch:
                    break;
                case esriGeometryType.esriGeometryNull:
                    break;
                case esriGeometryType.esriGeometryPath:
                    break;
                case esriGeometryType.esriGeometryPoint:
                    if (_templateSymbol == null)
                    hintTreeSymbol = new SimpleMarkerSymbol();   
                    else
                        hintTreeSymbol = _templateSymbol;
                    break;
                case esriGeometryType.esriGeometryPolygon:
                    if (_templateSymbol == null)
                    hintTreeSymbol = new SimpleFillSymbol();
                    else
                        hintTreeSymbol = _templateSymbol;
                    break;
                case esriGeometryType.esriGeometryPolyline:
                    if (_templateSymbol == null)
                        hintTreeSymbol = new SimpleLineSymbol();
                    else
                        hintTreeSymbol = _templateSymbol;
                    break;
                case esriGeometryType.esriGeometryRay:
                    break;
                case esriGeometryType.esriGeometryRing:
                    break;
                case esriGeometryType.esriGeometrySphere:
                    break;
                case esriGeometryType.esriGeometryTriangleFan:
                    break;
                case esriGeometryType.esriGeometryTriangles:
                    break;
                case esriGeometryType.esriGeometryTriangleStrip:
                    break;
                default:
                    break;
            }

            // pass the symbol to the selector to determine which tab to show
            pSymbolSelector.AddSymbol(hintTreeSymbol);
            
            // SelectSymbol is modal and returns true only on confirmation; the chosen symbol is
            // then the first one the selector holds.
            if (pSymbolSelector.SelectSymbol(Handle.ToInt32()))
            {
                _templateSymbol = pSymbolSelector.GetSymbolAt(0);
                btnTemplateSymbol.Refresh();
            }
            // The page is marked dirty whether or not a new symbol was chosen.
            SetPageDirty(true);
        }
        /// <summary>
        /// Copies all five page values into the renderer; a null _colorMatrix left by a failed
        /// interpolation is copied as null too.
        /// </summary>
        private void UpdateRenderer(IBiVariateRenderer bivariateRenderer)
        {
            bivariateRenderer.FieldAlongXAxis = _fieldAlongX;
            bivariateRenderer.FieldAlongYAxis = _fieldAlongY;
            bivariateRenderer.TemplateSymbol = _templateSymbol;
            bivariateRenderer.VariateDimension = _dimension;
            bivariateRenderer.BiVariateColors = _colorMatrix;
        }
        /// <summary>
        /// Draws the template symbol onto the button's own device context through the ArcObjects
        /// screen display.
        /// </summary>
        private void btnTemplateSymbol_Paint(object sender, PaintEventArgs e)
        {
            // render a scaled down preview of the symbol currently in use
            if (_templateSymbol == null)
                return;
            // GetHdc locks the Graphics until ReleaseHdc at the end, so nothing in between may
            // draw through e.Graphics.
            _currentScreenDisplay.StartDrawing(e.Graphics.GetHdc().ToInt32(), 0);

            _currentScreenDisplay.SetSymbol(_templateSymbol);
            IGeometry symbolGeometry = null;
            if (_templateSymbol is IMarkerSymbol)
            {
                // A marker symbol is drawn once, at the centroid of the display's fitted bounds.
                symbolGeometry = ((IArea)_currentScreenDisplay.DisplayTransformation.FittedBounds).Centroid;
                _currentScreenDisplay.DrawPoint(symbolGeometry);
            }
            else if (!(_templateSymbol is ILineSymbol) && _templateSymbol is IFillSymbol)
            {
                // A fill symbol is drawn in a rectangle shrunk to 60 percent of the fitted bounds
                // about their centre and built as a closed four-point polygon. A line symbol
                // matches neither branch and draws nothing.
                IEnvelope env = _currentScreenDisplay.DisplayTransformation.FittedBounds;
                env.Expand(.6, .6, true);
                IPolygon pPolygon = new PolygonClass();
                IPointCollection pointCollection = (IPointCollection)pPolygon;
                object missing = Type.Missing;
                pointCollection.AddPoint(env.LowerLeft, ref missing, ref missing);
                pointCollection.AddPoint(env.UpperLeft, ref missing, ref missing);
                pointCollection.AddPoint(env.UpperRight, ref missing, ref missing);
                pointCollection.AddPoint(env.LowerRight, ref missing, ref missing);
                pPolygon.Close();
                _currentScreenDisplay.DrawPolygon(pPolygon);
            }
            // FinishDrawing comes before ReleaseHdc, since the display draws on that handle.
            _currentScreenDisplay.FinishDrawing();
            e.Graphics.ReleaseHdc();
        }

        #region IRendererPropertyPage Members

        /// <summary>
        /// Keeps the given object when it is already a bivariate renderer; otherwise it returns a
        /// new BiVariateRenderer for the page to edit.
        /// </summary>
        public object CreateCompatibleObject(object kind)
        {
            IFeatureRenderer newRenderer = null;
            if (kind != null && kind is IBiVariateRenderer)
            {
                newRenderer = kind as IFeatureRenderer;
            }
            else
                newRenderer = new BiVariateRenderer();
            return newRenderer;
        }

        /// <summary>
        /// Writes the page's current values into the given renderer; an object that is not a
        /// bivariate renderer is ignored.
        /// </summary>
        public void QueryObject(object theObject)
        {
            if (theObject != null && theObject is IBiVariateRenderer)
            {
                UpdateRenderer(theObject as IBiVariateRenderer);
            }
        }

        /// <summary>
        /// Only bivariate renderers can be edited by this page.
        /// </summary>
        bool IRendererPropertyPage.CanEdit(IFeatureRenderer obj)
        {
            return (obj is IBiVariateRenderer);
        }

        UID IRendererPropertyPage.ClassID
        {
            get
            {
                // This is the same GUID as the class's Guid attribute, written in braces.
                UID uId = new UIDClass();
                uId.Value = "{d4a5f3c7-2b42-47ad-aecb-d490888fe40b}";
                return uId;
            }
        }

        string IRendererPropertyPage.Description
        {
            get { return "Displays features with the bivariate symbology"; }
        }

        string IRendererPropertyPage.Name
        {
            get { return "Bivariate Renderer"; }
        }
        int IRendererPropertyPage.PreviewImage
        {
            get
            {
                return _hBitmap.ToInt32();
            }
        }

        UID IRendererPropertyPage.RendererClassID
        {
            get
            {
                // The value stays null if creating or filling the UID throws.
                UID uId = null;
                try
                {
                    uId = new UIDClass();
                    uId.Value = "{fc05e195-3ebd-4ac4-a65a-68a316956a9e}";
                }
                catch
                {
                }
                return uId;
            }
        }
        /// <summary>
        /// Group text reported to the host alongside Name and Description.
        /// </summary>
        string IRendererPropertyPage.Type
        {
            get { return "Multiple Attributes"; }
        }
        /// <summary>
        /// CheckedChanged fires both on the button losing its check and on the one gaining it, and
        /// only the checked one acts.
        /// </summary>
        private void quantilesModified(object sender, EventArgs e)
        {
            RadioButton rdio = sender as RadioButton;
            if (rdio.Checked)
            {
                // for each of the controls that represent a bivariate box
                // invert the index and use that as a quantile projection
                _dimension = Convert.ToInt32(rdio.Tag);

                // each iteration will expose more of the color matrix
                UpdateColorMatrixSize();

                // The flag must be set first, or InterpolateColors returns without doing any work.
                SetPageDirty(true);
                // the corners move with the grid size, so the matrix is filled again at that size
                InterpolateColors();
            }
        }
        #endregion

        /// <summary>
        /// Releases the designer components only when disposing. Dispose does not free _hBitmap;
        /// only the finalizer does.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelPlaceholder = new System.Windows.Forms.Label();
            this.tblLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.cboFieldYAxis = new System.Windows.Forms.ComboBox();
            this.cboFieldXAxis = new System.Windows.Forms.ComboBox();
            this.txtMinY = new System.Windows.Forms.TextBox();
            this.txtMaxY = new System.Windows.Forms.TextBox();
            this.txtMaxX = new System.Windows.Forms.TextBox();
            this.txtMinX = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rdio4 = new System.Windows.Forms.RadioButton();
            this.rdio3 = new System.Windows.Forms.RadioButton();
            this.rdio2 = new System.Windows.Forms.RadioButton();
            this.btnTemplateSymbol = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPlaceholder
            // 
            this.labelPlaceholder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelPlaceholder.Location = new System.Drawing.Point(0, 0);
            this.labelPlaceholder.Name = "labelPlaceholder";
            this.labelPlaceholder.Size = new System.Drawing.Size(581, 463);
            this.labelPlaceholder.TabIndex = 1;
            this.labelPlaceholder.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tblLayoutPanel
            // 
            this.tblLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblLayoutPanel.ColumnCount = 4;
            this.tblLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblLayoutPanel.Location = new System.Drawing.Point(142, 19);
            this.tblLayoutPanel.Name = "tblLayoutPanel";
            this.tblLayoutPanel.RowCount = 4;
            this.tblLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblLayoutPanel.Size = new System.Drawing.Size(150, 150);
            this.tblLayoutPanel.TabIndex = 5;
            // 
            // cboFieldYAxis
            // 
            this.cboFieldYAxis.FormattingEnabled = true;
            this.cboFieldYAxis.Location = new System.Drawing.Point(15, 84);
            this.cboFieldYAxis.Name = "cboFieldYAxis";
            this.cboFieldYAxis.Size = new System.Drawing.Size(121, 21);
            this.cboFieldYAxis.TabIndex = 7;
            this.cboFieldYAxis.SelectedIndexChanged += new System.EventHandler(this.cboFieldYAxis_SelectedIndexChanged);
            // 
            // cboFieldXAxis
            // 
            this.cboFieldXAxis.FormattingEnabled = true;
            this.cboFieldXAxis.Location = new System.Drawing.Point(154, 202);
            this.cboFieldXAxis.Name = "cboFieldXAxis";
            this.cboFieldXAxis.Size = new System.Drawing.Size(121, 21);
            this.cboFieldXAxis.TabIndex = 8;
            this.cboFieldXAxis.SelectedIndexChanged += new System.EventHandler(this.cboFieldXAxis_SelectedIndexChanged);
            // 
            // txtMinY
            // 
            this.txtMinY.Enabled = false;
            this.txtMinY.Location = new System.Drawing.Point(66, 149);
            this.txtMinY.Name = "txtMinY";
            this.txtMinY.Size = new System.Drawing.Size(70, 20);
            this.txtMinY.TabIndex = 9;
            // 
            // txtMaxY
            // 
            this.txtMaxY.Enabled = false;
            this.txtMaxY.Location = new System.Drawing.Point(66, 19);
            this.txtMaxY.Name = "txtMaxY";
            this.txtMaxY.Size = new System.Drawing.Size(70, 20);
            this.txtMaxY.TabIndex = 10;
            // 
            // txtMaxX
            // 
            this.txtMaxX.Enabled = false;
            this.txtMaxX.Location = new System.Drawing.Point(222, 175);
            this.txtMaxX.Name = "txtMaxX";
            this.txtMaxX.Size = new System.Drawing.Size(70, 20);
            this.txtMaxX.TabIndex = 11;
            // 
            // txtMinX
            // 
            this.txtMinX.Enabled = false;
            this.txtMinX.Location = new System.Drawing.Point(142, 176);
            this.txtMinX.Name = "txtMinX";
            this.txtMinX.Size = new System.Drawing.Size(70, 20);
            this.txtMinX.TabIndex = 12;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tblLayoutPanel);
            this.groupBox1.Controls.Add(this.txtMinX);
            this.groupBox1.Controls.Add(this.cboFieldYAxis);
            this.groupBox1.Controls.Add(this.txtMaxX);
            this.groupBox1.Controls.Add(this.cboFieldXAxis);
            this.groupBox1.Controls.Add(this.txtMaxY);
            this.groupBox1.Controls.Add(this.txtMinY);
            this.groupBox1.Location = new System.Drawing.Point(3, 46);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(314, 232);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Bivariate Color Matrix";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rdio4);
            this.groupBox2.Controls.Add(this.rdio3);
            this.groupBox2.Controls.Add(this.rdio2);
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(156, 41);
            this.groupBox2.TabIndex = 14;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Number of quantiles";
            // 
            // rdio4
            // 
            this.rdio4.AutoSize = true;
            this.rdio4.Checked = true;
            this.rdio4.Location = new System.Drawing.Point(104, 17);
            this.rdio4.Name = "rdio4";
            this.rdio4.Size = new System.Drawing.Size(31, 17);
            this.rdio4.TabIndex = 2;
            this.rdio4.TabStop = true;
            this.rdio4.Tag = "4";
            this.rdio4.Text = "4";
            this.rdio4.UseVisualStyleBackColor = true;
            this.rdio4.CheckedChanged += new System.EventHandler(this.quantilesModified);
            // 
            // rdio3
            // 
            this.rdio3.AutoSize = true;
            this.rdio3.Location = new System.Drawing.Point(66, 17);
            this.rdio3.Name = "rdio3";
            this.rdio3.Size = new System.Drawing.Size(31, 17);
            this.rdio3.TabIndex = 1;
            this.rdio3.Tag = "3";
            this.rdio3.Text = "3";
            this.rdio3.UseVisualStyleBackColor = true;
            this.rdio3.CheckedChanged += new System.EventHandler(this.quantilesModified);
            // 
            // rdio2
            // 
            this.rdio2.AutoSize = true;
            this.rdio2.Location = new System.Drawing.Point(28, 17);
            this.rdio2.Name = "rdio2";
            this.rdio2.Size = new System.Drawing.Size(31, 17);
            this.rdio2.TabIndex = 0;
            this.rdio2.Tag = "2";
            this.rdio2.Text = "2";
            this.rdio2.UseVisualStyleBackColor = true;
            this.rdio2.CheckedChanged += new System.EventHandler(this.quantilesModified);
            // 
            // btnTemplateSymbol
            // 
            this.btnTemplateSymbol.Location = new System.Drawing.Point(98, 13);
            this.btnTemplateSymbol.Name = "btnTemplateSymbol";
            this.btnTemplateSymbol.Size = new System.Drawing.Size(47, 23);
            this.btnTemplateSymbol.TabIndex = 15;
            this.btnTemplateSymbol.UseVisualStyleBackColor = true;
            this.btnTemplateSymbol.Click += new System.EventHandler(this.selectSymbolTemplateClick);
            this.btnTemplateSymbol.Paint += new System.Windows.Forms.PaintEventHandler(this.btnTemplateSymbol_Paint);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnTemplateSymbol);
            this.groupBox3.Location = new System.Drawing.Point(166, 4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(151, 40);
            this.groupBox3.TabIndex = 16;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Symbol Template";
            // 
            // BivariateRendererPropertyPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.labelPlaceholder);
            this.Name = "BivariateRendererPropertyPage";
            this.Size = new System.Drawing.Size(581, 463);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

    }
}
