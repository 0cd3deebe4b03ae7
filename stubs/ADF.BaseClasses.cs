// Stand-in for the host's ESRI.ArcGIS.ADF.BaseClasses: the base of a command, with the fields a
// command sets and the members the host calls.
using System.Drawing;

namespace ESRI.ArcGIS.ADF.BaseClasses
{
    public abstract class BaseCommand
    {
        protected string m_category;
        protected string m_caption;
        protected string m_message;
        protected string m_toolTip;
        protected string m_name;
        protected Bitmap m_bitmap;
        protected bool m_enabled = true;

        public virtual void OnCreate(object hook) { }

        public virtual bool Enabled
        {
            get { return m_enabled; }
        }

        public abstract void OnClick();
    }
}
