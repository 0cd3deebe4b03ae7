// Stand-in for the host's ESRI.ArcGIS.ADF.Connection.Local: converts between System.Drawing
// colours and the host's RGB colours.
using System.Drawing;
using ESRI.ArcGIS.Display;

namespace ESRI.ArcGIS.ADF.Connection.Local
{
    public static class Converter
    {
        public static IRgbColor ToRGBColor(Color color)
        {
            return new RgbColorClass { Red = color.R, Green = color.G, Blue = color.B };
        }

        public static Color FromRGBColor(IRgbColor rgbColor)
        {
            return Color.FromArgb(rgbColor.Red, rgbColor.Green, rgbColor.Blue);
        }
    }
}
