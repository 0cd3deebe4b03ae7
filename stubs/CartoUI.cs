// Stand-in for the host's ESRI.ArcGIS.CartoUI: the renderer property page interface and the
// host's own general legend item page.
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace ESRI.ArcGIS.CartoUI
{
    public interface IRendererPropertyPage
    {
        object CreateCompatibleObject(object kind);
        void QueryObject(object theObject);
        bool CanEdit(IFeatureRenderer obj);
        UID ClassID { get; }
        string Description { get; }
        string Name { get; }
        int PreviewImage { get; }
        UID RendererClassID { get; }
        string Type { get; }
    }

    /// <summary>
    /// The host's general legend item page: blank here, titled General, for a set holding a
    /// legend item.
    /// </summary>
    public class GeneralLegendItemPropertyPageClass : UserControl, IComPropertyPage
    {
        public string Title { get { return "General"; } set { } }
        public IComPropertyPageSite PageSite { set { } }
        public bool IsPageDirty { get { return false; } }
        public string HelpFile { get { return string.Empty; } }
        public int Priority { get; set; }

        public bool Applies(ISet objects)
        {
            objects.Reset();
            for (object item = objects.Next(); item != null; item = objects.Next())
                if (item is ILegendItem)
                    return true;
            return false;
        }

        public int Activate()
        {
            return Handle.ToInt32();
        }

        public void Deactivate() { }
        public void SetObjects(ISet objects) { }
        public void Apply() { }
        public void Cancel() { }
        void IComPropertyPage.Show() { }
        void IComPropertyPage.Hide() { }

        public int get_HelpContextID(int controlID)
        {
            return 0;
        }
    }
}
