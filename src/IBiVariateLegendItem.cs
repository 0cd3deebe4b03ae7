/*
 * Declares leader line and axis label settings for a bivariate legend item; the legend command
 * finds editable legend items by casting to this interface.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;

namespace BiVariateRenderer
{
    public interface IBiVariateLegendItem
    {
        double LeaderOverhang { get; set; }
        ILineSymbol LeaderSymbol { get; set; }
        bool ShowLeaderlines { get; set; }
        bool AlignedToAxis { get; set; }
        string LabelXAxis { get; set; }
        string LabelYAxis { get; set; }
        ITextSymbol AxisLabelSymbol { get; set; }
    }
}
