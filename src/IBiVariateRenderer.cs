/*
 * Declares a renderer driven by two fields, one per axis, with a two-dimensional color array and
 * class breaks counted and read by index separately along X and Y.
 */
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;

namespace BiVariateRenderer
{
    public interface IBiVariateRenderer
    {
        int VariateDimension { get; set; }

        IColor[,] BiVariateColors { get; set; }

        IField FieldAlongYAxis { get; set; }

        IField FieldAlongXAxis { get; set; }

        ISymbol TemplateSymbol { get; set; }

        int BreakCountInX { get; }

        double BreakInX(int index);

        int BreakCountInY { get; }

        double BreakInY(int index);

    }
}
