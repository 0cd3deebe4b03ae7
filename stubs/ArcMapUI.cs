// Stand-in for the host's ESRI.ArcGIS.ArcMapUI: the map application and its document, holding
// a map and a page layout, one of which is the active view.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IMxApplication { }

    public class MxDocument : IDocument, IBasicDocument
    {
        public IMap FocusMap { get; set; } = new Map();
        public IPageLayout PageLayout { get; set; } = new PageLayout();
        public IActiveView ActiveView { get; set; }
    }

    public class MxApplication : IApplication, IMxApplication
    {
        public IDocument Document { get; set; } = new MxDocument();
        public int hWnd { get; set; }
    }
}
