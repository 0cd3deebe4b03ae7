using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DisplayUI;
using ESRI.ArcGIS.ArcMapUI;

namespace BiVariateRenderer
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("d1f9b3af-99b7-4558-9e54-fa8ae7637936")]
    [ProgId("BiVariateRenderer.BiVariateLegendItemPropertyPage")]
    public partial class BiVariateLegendItemPropertyPage : UserControl, IComPropertyPage, IComPropertySheet
    {
        #region Class Factory Component Category Registration

        [ComRegisterFunction(), ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction(), ComVisible(false)]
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
            // The doubled braces yield literal braces around the GUID, e.g.
            // HKEY_CLASSES_ROOT\CLSID\{d1f9b3af-...}.
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            // Registered in the legend item property sheet category; the page is not a legend item.
            LegendItemPropSheets.Register(regKey);
        }
        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            LegendItemPropSheets.Unregister(regKey);
        }

        #endregion
        #endregion

        #region private members

        private string m_pageTitle;
        private Dictionary<string, object> m_objectBag;
        private bool m_dirtyFlag = false;
        private IComPropertyPageSite m_pageSite = null;

        private IGeoFeatureLayer _internalLayer = null;
        private IActiveView _activeView = null;
        private IBiVariateLegendItem _bivariateLegendItem = null;
        private IClone _savedLegendItem = null;

        #endregion

        #region constructor
        public BiVariateLegendItemPropertyPage()
        {
            InitializeComponent();
            this.BackColor = System.Drawing.SystemColors.Window;

            m_pageTitle = "Bivariate Properties";
        }
        #endregion

        #region private functions
        /// <summary>
        /// Notifies the site only when the flag actually changes, so repeated edits raise
        /// PageChanged once.
        /// </summary>
        private void SetPageDirty(bool dirty)
        {
            if (m_dirtyFlag != dirty)
            {
                m_dirtyFlag = dirty;
                if (m_pageSite != null)
                    m_pageSite.PageChanged();
            }
        }

        #endregion

        #region COM null declaration

        string IComPropertyPage.Title
        {
            get { return m_pageTitle; }
            set { }
        }

        // The width of the property page display.
        int IComPropertyPage.Width
        {
            get { return this.Width; }
        }

        // The height of the property page display.
        int IComPropertyPage.Height
        {
            get { return this.Height; }
        }
        #endregion

        #region COM Functions
        int IComPropertyPage.Activate()
        {
            // The host gets the window handle as a 32-bit int.
            return this.Handle.ToInt32();
        }
        void IComPropertyPage.Deactivate()
        {
            // The control disposes itself here, so it must not be reused after the host
            // deactivates it.
            m_objectBag = null;
            Dispose(true);
        }

        //property page will only work with objects of BiVariateLegendItems.
        bool IComPropertyPage.Applies(ISet objects)
        {
            // The page applies when any passed object is a bivariate legend item, or a feature
            // layer whose renderer is a bivariate renderer; the loop still visits every object
            // after a match.
            if ((objects == null) || (objects.Count == 0)) return false;
            bool blResult = false;
            object comObj;

            objects.Reset();
            while ((comObj = objects.Next()) != null)
            {
                if (comObj is IBiVariateLegendItem)
                    blResult = true;
                else if (comObj is IGeoFeatureLayer)
                {
                    IGeoFeatureLayer featureLayer = comObj as IGeoFeatureLayer;
                    if (featureLayer.Renderer is IBiVariateRenderer)
                        blResult = true;
                }
            }
            return blResult;
        }

        // Passes the page an array of objects to inspect. The page should talk to these 
        // objects directly.
        void IComPropertyPage.SetObjects(ISet objects)
        {
            if ((objects == null) || (objects.Count == 0)) return;

            if (m_objectBag == null)
                m_objectBag = new Dictionary<string, object>();
            else
                m_objectBag.Clear();

            //Get the object reference
            object comObj;
            objects.Reset();
            while ((comObj = objects.Next()) != null)
            {
                // Each object is matched by its first interface in this order, so an object that
                // is an ILayer is never tested as a view or legend item; a layer that is not a
                // feature layer leaves _internalLayer null.
                if (comObj is ILayer)
                    _internalLayer = comObj as IGeoFeatureLayer;
                else if (comObj is IActiveView)
                    _activeView = comObj as IActiveView;
                else if (comObj is IBiVariateLegendItem)
                    _bivariateLegendItem = comObj as IBiVariateLegendItem;
            }

            // The controls are filled only when a legend item came in; other handlers assume
            // _bivariateLegendItem is set. A copy of the item is kept for Cancel, and filling the
            // controls does not count as an edit.
            if (_bivariateLegendItem != null)
            {
                _savedLegendItem = ((IClone)_bivariateLegendItem).Clone();
                InitControls();
                SetPageDirty(false);
            }
        }
        private void InitControls()
        {
            if (_bivariateLegendItem == null) return;
            // Setting Checked here fires chkAlignTickLabels_CheckedChanged when the value differs,
            // which writes the same value back and marks the page dirty.
            chkAlignTickLabels.Checked = _bivariateLegendItem.AlignedToAxis;

            // Detaching the handler first keeps the programmatic Checked change from writing the
            // label back to the legend item and marking a freshly loaded page dirty.
            chkLabelXAxis.CheckedChanged -= chkLabelXAxis_CheckedChanged;
            // An empty or null label means the axis is unlabelled, so the box starts unchecked and
            // its text box disabled; the stored text is then left untouched.
            if (string.IsNullOrEmpty(_bivariateLegendItem.LabelXAxis))
            {
                chkLabelXAxis.Checked = false;
                txtLabelXAxis.Enabled = false;
            }
            else
            {
                chkLabelXAxis.Checked = true;
                txtLabelXAxis.Enabled = true;
                txtLabelXAxis.Text = _bivariateLegendItem.LabelXAxis;
            }
            chkLabelXAxis.CheckedChanged += chkLabelXAxis_CheckedChanged;

            // Detached for the same reason as the X-axis handler: loading the current label must
            // not count as a user edit.
            chkLabelYAxis.CheckedChanged -= chkLabelYAxis_CheckedChanged;
            if (string.IsNullOrEmpty(_bivariateLegendItem.LabelYAxis))
            {
                chkLabelYAxis.Checked = false;
                txtLabelYAxis.Enabled = false;
            }
            else
            {
                chkLabelYAxis.Checked = true;
                txtLabelYAxis.Enabled = true;
                txtLabelYAxis.Text = _bivariateLegendItem.LabelYAxis;
            }
            chkLabelYAxis.CheckedChanged += chkLabelYAxis_CheckedChanged;

            // The tick-mark checkbox handler stays attached, so a change here also marks the page
            // dirty; the two Enabled lines below repeat what that handler does so they hold even
            // when Checked does not change.
            chkShowTickMarks.Checked = _bivariateLegendItem.ShowLeaderlines;
            // Assigning the text fires txtOverhangLength_TextChanged, which parses it back into
            // LeaderOverhang and sets the dirty flag.
            txtOverhangLength.Text = _bivariateLegendItem.LeaderOverhang.ToString();
            txtOverhangLength.Enabled = chkShowTickMarks.Checked;
            btnTickMarkLineSymbol.Enabled = chkShowTickMarks.Checked;
        }
        // The property page needs a reference to a site through which it can communicate with 
        // the host application. For example, if the user changes a value on a property page, 
        // it needs a way of telling the host application that the values are now dirty and any 
        // editing that needs committing.
        IComPropertyPageSite IComPropertyPage.PageSite
        {
            set { m_pageSite = value; }
        }

        // Message from the host to indicate if the page is in a dirty state.
        bool IComPropertyPage.IsPageDirty
        {
            get { return m_dirtyFlag; }
        }

        // Message from the host to commit editing.
        void IComPropertyPage.Apply()
        {
            // Edits already went straight to the legend item, so applying only clears the dirty
            // flag.
            if (m_dirtyFlag)
            {
                SetPageDirty(false);
            }
        }

        // Cancel any editing of properties.
        void IComPropertyPage.Cancel()
        {
            // Edits went straight to the legend item, so cancelling puts back the copy kept in
            // SetObjects; the item keeps its own layer.
            if (_savedLegendItem != null)
            {
                ILayer layer = ((ILegendItem)_bivariateLegendItem).Layer;
                ((IClone)_bivariateLegendItem).Assign(_savedLegendItem);
                ((ILegendItem)_bivariateLegendItem).Layer = layer;
            }
            if (m_dirtyFlag)
            {
                SetPageDirty(false);
            }
        }

        // The host has activated the page.
        void IComPropertyPage.Show()
        {
        }

        // The host has deactivated the page.
        void IComPropertyPage.Hide()
        {
        }

        // Help file for the property page.
        string IComPropertyPage.HelpFile
        {
            get { return string.Empty; }
        }
        int IComPropertyPage.get_HelpContextID(int controlID)
        {
            return 0;
        }

        // The priority of this property page in relation to any others being displayed in 
        // the property sheet.
        int IComPropertyPage.Priority
        {
            get { return 0; }
            set { }
        }
        #endregion

        #region Control Events

        private void chkShowTickMarks_CheckedChanged(object sender, EventArgs e)
        {
            txtOverhangLength.Enabled = ((CheckBox)sender).Checked;
            btnTickMarkLineSymbol.Enabled = ((CheckBox)sender).Checked;
            _bivariateLegendItem.ShowLeaderlines = ((CheckBox)sender).Checked;
            SetPageDirty(true);
        }

        private void chkLabelYAxis_CheckedChanged(object sender, EventArgs e)
        {
            txtLabelYAxis.Enabled = ((CheckBox)sender).Checked;
            if (((CheckBox)sender).Checked)
            {
                // Re-checking the box restores whatever is in the text box, so the typed label
                // survives being switched off and on.
                _bivariateLegendItem.LabelYAxis = txtLabelYAxis.Text;
            }
            else
            {
                // An empty label is how the legend item is told not to label this axis;
                // InitControls reads it back the same way.
                _bivariateLegendItem.LabelYAxis = string.Empty;
            }
            SetPageDirty(true);
        }

        private void chkLabelXAxis_CheckedChanged(object sender, EventArgs e)
        {
            txtLabelXAxis.Enabled = ((CheckBox)sender).Checked;
            if (((CheckBox)sender).Checked)
            {
                _bivariateLegendItem.LabelXAxis = txtLabelXAxis.Text;
            }
            else
            {
                _bivariateLegendItem.LabelXAxis = string.Empty;
            }
            SetPageDirty(true);
        }

        private void btnAxisLabelSymbol_Click(object sender, EventArgs e)
        {
            ISymbolSelector symbolSelector = new SymbolSelector();
            ISymbol symbol;
            // Get the symbol to be edited, or create a new symbol if non exists.
            if (_bivariateLegendItem.AxisLabelSymbol == null)
            {
                symbol = new TextSymbol();
            }
            else
            {
                symbol = _bivariateLegendItem.AxisLabelSymbol as ISymbol;
            }

            // Add the symbol to the symbol selector
            symbolSelector.AddSymbol(symbol);
            // Check if the user modified properties and pressed OK.
            if (symbolSelector.SelectSymbol(0))
            {
                ITextSymbol textSym = symbolSelector.GetSymbolAt(0) as ITextSymbol;
                // The chosen text symbol is always forced to centre alignment, whatever the user
                // picked in the selector.
                textSym.HorizontalAlignment = esriTextHorizontalAlignment.esriTHACenter;
                _bivariateLegendItem.AxisLabelSymbol = textSym;
            }
            // The page is flagged as changed even when the selector is cancelled.
            SetPageDirty(true);
        }

        private void btnTickMarkLineSymbol_Click(object sender, EventArgs e)
        {
            ISymbolSelector symbolSelector = new SymbolSelector();
            ISymbol symbol;
            // Get the symbol to be edited, or create a new symbol if non exists.
            if (_bivariateLegendItem.LeaderSymbol == null)
            {
                symbol = new SimpleLineSymbol();
            }
            else
            {
                symbol = _bivariateLegendItem.LeaderSymbol as ISymbol;
            }

            // Add the symbol to the symbol selector
            symbolSelector.AddSymbol(symbol);
            // Check if the user modified properties and pressed OK.
            if (symbolSelector.SelectSymbol(0))
            {
                _bivariateLegendItem.LeaderSymbol = symbolSelector.GetSymbolAt(0) as ILineSymbol;
            }
            // As with the label symbol, cancelling the selector still flags the page as changed.
            SetPageDirty(true);
        }

        private void txtOverhangLength_TextChanged(object sender, EventArgs e)
        {
            double overhang;
            // Text that does not parse, such as an empty box or "1.5x", leaves the last valid
            // overhang in place; the page is still flagged as changed.
            if (double.TryParse(txtOverhangLength.Text, out overhang))
                _bivariateLegendItem.LeaderOverhang = overhang;
            SetPageDirty(true);
        }

        private void chkAlignTickLabels_CheckedChanged(object sender, EventArgs e)
        {
            _bivariateLegendItem.AlignedToAxis = ((CheckBox)sender).Checked;
            SetPageDirty(true);
        }

        #endregion

        #region IComPropertySheet
        ////IComPropertySheet Members
        public short ActivePage
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public void AddCategoryID(UID Category)
        {
        }

        public void AddPage(object Page)
        {
        }

        /// <summary>
        /// The sheet members are inert; this class acts only as a property page.
        /// </summary>
        public bool CanEdit(ISet objects)
        {
            return false;
        }

        public void ClearCategoryIDs()
        {
        }

        public bool DisableCancelButton
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool EditProperties(ISet objects, int hWnd)
        {
            return false;
        }

        public bool HideApplyButton
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool HideHelpButton
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        string IComPropertySheet.Title
        {
            get { return string.Empty; }
            set { }
        }
        #endregion

        private void txtLabelXAxis_TextChanged(object sender, EventArgs e)
        {
            // Typing writes straight to the legend item but does not mark the page dirty; this
            // also runs while the box is disabled and the axis checkbox is off.
            _bivariateLegendItem.LabelXAxis = ((TextBox)sender).Text;
        }

        private void txtLabelYAxis_TextChanged(object sender, EventArgs e)
        {
            _bivariateLegendItem.LabelYAxis = ((TextBox)sender).Text;
        }
    }
}
