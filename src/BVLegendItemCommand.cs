using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;

namespace BiVariateRenderer
{
    [Guid("5b95472b-6f93-41ac-88f0-4d581a85c585")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("BiVariateRenderer.BVLegendItemCommand")]
    public sealed class BVLegendItemCommand : BaseCommand
    {
        private IApplication m_application;

        #region COM Registration Function(s)
        [ComRegisterFunction(), ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComVisible(false), ComUnregisterFunction()]
        static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryUnregistration(registerType);
        }

        private static void ArcGISCategoryRegistration(Type registerType)
        {
            // Doubled braces are literal, so the key reads like
            // HKEY_CLASSES_ROOT\CLSID\{5b95472b-...}, the class GUID in braces.
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKey);
        }

        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKey);
        }
        #endregion

        public BVLegendItemCommand()
        {
            //Supply category for each command to group menus correctly in help documentation
            m_category = ".NET Samples";
            //Define the command's caption
            m_caption = "Edit Bivariate Legend Items"; 
			//Define the command's message in the status bar (for requested help)
			m_message = "Display the legend item property sheet.";
            //Define the command's text displayed in a tooltip
			m_toolTip = "Display the legend item property sheet.";
            //Define a unique command name for this command
			m_name = "DOTNETSamples_BVLegendItemCommand"; 

 			try
			{
				//Get the bitmap associated with this command
				string bitmapResourceName = GetType().Name + ".bmp";
				// The bitmap is an embedded resource named after the class,
				// "BVLegendItemCommand.bmp". A missing resource is only traced, and the command is
				// then built without an icon.
				m_bitmap = new Bitmap(GetType(), bitmapResourceName);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message, "Invalid Bitmap");
			}
        }

        #region Overridden Class Methods.

        /// <summary>
        /// Occurs when this command is created.
        /// </summary>
        /// <param name="hook">Instance of the application.</param>
        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            // This is null when the hook is not an IApplication. Enabled then keeps the value set
            // here.
            m_application = hook as IApplication;

            // Disable the command if hook is not ArcMap.
            if (hook is IMxApplication)
            {
                m_enabled = true;
            }
            else
                m_enabled = false;
        }

        public override bool Enabled
        {
            get
            {
                // The state is recomputed on every query, so the command follows the view the user
                // has open. base.Enabled reports m_enabled.
                if (m_application != null)
                {
                    IBasicDocument pBasicDoc = m_application.Document as IBasicDocument;
                    //Disable the command if we are not currently looking at the page layout
                    if (pBasicDoc.ActiveView is IPageLayout)
                    {
                        m_enabled = true;
                    }
                    else
                        m_enabled = false;
                }

                return base.Enabled;
            }
        }

        /// <summary>
        /// Occurs when this command is clicked.
        /// </summary>
        public override void OnClick()
        {
            //get the legend item
            IComPropertySheet cps = new ComPropertySheetClass();
            cps.Title = "Bivariate Legend Item Properties";
            cps.HideHelpButton = true;

            // With the registered categories cleared, the sheet shows only the two pages added
            // below.
            cps.ClearCategoryIDs();
            cps.AddCategoryID(new UIDClass());

            cps.AddPage(new GeneralLegendItemPropertyPageClass());
            cps.AddPage(new BiVariateLegendItemPropertyPage());

            IBasicDocument bdoc = m_application.Document as IBasicDocument;

            ISet set = new SetClass();
            IGraphicsContainer pGraphicsContainer = bdoc.ActiveView as IGraphicsContainer;
            // Reset is needed so that Next starts from the first element of the layout.
            pGraphicsContainer.Reset();
            IElement pElement;
            ILegend theLegend = null;
            int theIndex = -1;
            ILegendItem theItem = null;
            while ((pElement = pGraphicsContainer.Next()) != null)
            {
                if (pElement is IMapSurroundFrame)
                {
                    IMapSurround pMapSurround = ((IMapSurroundFrame)pElement).MapSurround;
                    if (pMapSurround is ILegend)
                    {
                        // With several legends, the last one holding a bivariate item is the one that
                        // gets edited.
                        ILegend legend = pMapSurround as ILegend;
                        for (int i = 0; i < legend.ItemCount; i++)
                        {
                            IBiVariateLegendItem legendItem = legend.get_Item(i) as IBiVariateLegendItem;
                            if (legendItem != null)
                            {
                                // Only the last bivariate item found and its legend and position are
                                // kept, and that is the slot rewritten after editing. The set gathers
                                // every match.
                                theLegend = legend;
                                theIndex = i;
                                theItem = legend.get_Item(i);
                                set.Add(theItem);
                            }
                        }
                    }
                }
            }

            // theIndex is still -1 when there is no legend or the legend holds no bivariate item.
            if (theIndex == -1)
            {
                IMessageDialog messageDialog = new MessageDialogClass();
                messageDialog.DoModal("Bivariate Renderer", "Unable to find bivariate legend item.", "OK", "Cancel", m_application.hWnd);
                return;
            }


            // If no page accepts the set, nothing is shown or changed.
            if (!cps.CanEdit(set))
                return;

            // A false result here means the dialog was cancelled, so the legend is left as it was.
            if (!cps.EditProperties(set, m_application.hWnd))
                return;

            // Reset rewinds the set after the pages have read it.
            set.Reset();
            // Removing and then inserting the item at the same index keeps the edited item in its
            // original place in the legend.
            theLegend.RemoveItem(theIndex);
            theLegend.InsertItem(theIndex, theItem);
            // Refresh redraws the legend so the edited item appears.
            theLegend.Refresh();
        }
        

        #endregion
    }
}
