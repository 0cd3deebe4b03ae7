// A short example program that plays the host's part: it opens a CSV file as a polygon layer,
// edits its symbology with the renderer page, prints the legend and the drawing, builds the
// page layout's legend, runs the legend item command, and reloads what it saved.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BiVariateRenderer;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace Host
{
    internal static class Program
    {
        /// <summary>
        /// args[0] must name the CSV file. Each numbered step works on objects that earlier steps
        /// built, so the steps cannot be reordered.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // 1. The data: xmin, ymin, xmax and ymax give each feature's rectangle, and each
            // further column is a double field; an empty cell is a null value.
            string[] lines = File.ReadAllLines(args[0]);
            // The first four header names are the rectangle columns and are skipped. Every later
            // name becomes a double field, in column order.
            string[] columns = lines[0].Split(',');
            FeatureClass featureClass = new FeatureClass(Path.GetFileNameWithoutExtension(args[0]), esriGeometryType.esriGeometryPolygon,
                columns.Skip(4).Select(name => (IField)new Field(name, esriFieldType.esriFieldTypeDouble)).ToArray());
            // Blank lines are skipped, so a trailing empty line in the file adds no feature.
            foreach (string line in lines.Skip(1).Where(line => line.Trim().Length > 0))
            {
                // Numbers are parsed with the invariant culture, so 3.5 reads the same on any
                // machine. Text that is not a number throws a FormatException.
                double?[] cells = line.Split(',').Select(cell => cell.Trim().Length == 0 ? (double?)null : double.Parse(cell, CultureInfo.InvariantCulture)).ToArray();
                // The four coordinates must be present, because an empty one leaves a null whose
                // Value throws. The row 0,0,10,5,3.5, gives the rectangle from (0, 0) to (10, 5)
                // with attribute values 3.5 and null.
                featureClass.AddFeature(Rectangle(cells[0].Value, cells[1].Value, cells[2].Value, cells[3].Value), cells.Skip(4).Cast<object>().ToArray());
            }
            IGeoFeatureLayer layer = new FeatureLayer { Name = featureClass.Name, FeatureClass = featureClass };
            IMap map = new Map();
            map.AddLayer(layer);

            // 2. Symbology, in the order of the host's symbology dialog.
            BivariateRendererPropertyPage page = new BivariateRendererPropertyPage();
            // The new layer has no renderer yet, so the page is handed null. Its result, cast to a
            // feature renderer, is the object the dialog edits.
            IFeatureRenderer renderer = (IFeatureRenderer)((IRendererPropertyPage)page).CreateCompatibleObject(layer.Renderer);
            // The answer is not checked, and the call runs before the sheet opens.
            renderer.CanRender(featureClass, new ScreenDisplayClass());
            IComPropertySheet sheet = new ComPropertySheetClass { Title = "Layer Properties" };
            sheet.AddPage(page);
            // The set hands the page the map, the layer and the renderer, and 0 is the parent
            // window handle. A false result means the user cancelled, and the program stops before
            // the layer gets a renderer.
            if (!sheet.EditProperties(Set(map, layer, renderer), 0))
            {
                Console.WriteLine("Cancelled.");
                return;
            }
            // Only after the sheet returns true does the page write its settings into the
            // renderer, which then becomes the layer's renderer.
            page.QueryObject(renderer);
            layer.Renderer = renderer;

            // 3. The legend classes and the drawing.
            ILegendGroup group = ((ILegendInfo)renderer).get_LegendGroup(0);
            Console.WriteLine("Legend classes of " + group.Heading + ":");
            for (int i = 0; i < group.ClassCount; i++)
                Console.WriteLine("  " + group.get_Class(i).Label + ": " + Rgb(group.get_Class(i).Symbol));
            PrintDrawing(renderer, featureClass);

            // 4. The page layout's legend.
            ILegendItem item = (ILegendItem)((IClone)((ILegendInfo)renderer).LegendItem).Clone();
            Console.WriteLine("Legend item can display the layer: " + item.get_CanDisplay(layer));
            ILegend legend = new Legend();
            legend.InsertItem(0, item);
            PageLayout pageLayout = new PageLayout();
            pageLayout.AddElement(new MapSurroundFrame { MapSurround = legend }, 0);
            // Refresh is what makes the item build its graphics with the legend's format, so it
            // must come before the item's graphics are printed.
            legend.Refresh();
            PrintGraphics(legend.get_Item(0));

            // 5. The "Edit Bivariate Legend Items" command, with the page layout shown.
            MxApplication application = new MxApplication { Document = new MxDocument { FocusMap = map, PageLayout = pageLayout, ActiveView = pageLayout } };
            BVLegendItemCommand command = new BVLegendItemCommand();
            // OnCreate receives the application before Enabled or OnClick is asked for. The item
            // is printed again afterwards to show what the click changed.
            command.OnCreate(application);
            Console.WriteLine("Command enabled: " + command.Enabled);
            if (command.Enabled)
                command.OnClick();
            PrintGraphics(legend.get_Item(0));

            // 6. Save the renderer and the legend item, and load them into new instances.
            IVariantStream stream = new VariantStream();
            ((IPersistVariant)layer.Renderer).Save(stream);
            ((IPersistVariant)legend.get_Item(0)).Save(stream);
            IPersistVariant reloaded = new BiVariateRenderer.BiVariateRenderer(), reloadedItem = new BiVariateLegendItem();
            reloaded.Load(stream);
            reloadedItem.Load(stream);
            Console.WriteLine("Reloaded legend item equals the saved one: " + ((IClone)reloadedItem).IsEqual((IClone)legend.get_Item(0)));
            ((ILegendInfo)reloaded).get_LegendGroup(0);
            PrintDrawing((IFeatureRenderer)reloaded, featureClass);
        }

        private static IPolygon Rectangle(double xmin, double ymin, double xmax, double ymax)
        {
            PolygonClass polygon = new PolygonClass();
            object missing = Type.Missing;
            // The corners run clockwise, as ArcGIS expects of an outer ring: Rectangle(0, 0, 10,
            // 5) gives (0, 0), (0, 5), (10, 5), (10, 0). Type.Missing in both positions appends
            // each point, and Close joins the last point back to the first.
            foreach (double[] xy in new[] { new[] { xmin, ymin }, new[] { xmin, ymax }, new[] { xmax, ymax }, new[] { xmax, ymin } })
                polygon.AddPoint(new Point { X = xy[0], Y = xy[1] }, ref missing, ref missing);
            polygon.Close();
            return polygon;
        }

        private static ISet Set(params object[] objects)
        {
            ISet set = new SetClass();
            foreach (object item in objects)
                set.Add(item);
            return set;
        }

        private static string Rgb(object symbol)
        {
            // Fill, marker and line symbols give their colour. Any other symbol, a null symbol or
            // a null colour prints none. The colour is copied through its packed RGB value to read
            // its parts, so RGB 255 prints RGB(255, 0, 0).
            IColor color = symbol is IFillSymbol ? ((IFillSymbol)symbol).Color : symbol is IMarkerSymbol ? ((IMarkerSymbol)symbol).Color
                : symbol is ILineSymbol ? ((ILineSymbol)symbol).Color : null;
            IRgbColor rgb = color == null ? null : new RgbColorClass { RGB = color.RGB };
            return rgb == null ? "none" : string.Format("RGB({0}, {1}, {2})", rgb.Red, rgb.Green, rgb.Blue);
        }

        /// <summary>
        /// Draws the layer's features through the renderer, as the host does after reading the
        /// legend, and prints each feature with the colour it was drawn with.
        /// </summary>
        private static void PrintDrawing(IFeatureRenderer renderer, IFeatureClass featureClass)
        {
            // The cast throws unless the renderer is a bivariate one. Its two fields name the
            // values printed for each feature.
            IBiVariateRenderer fields = (IBiVariateRenderer)renderer;
            IQueryFilter filter = new QueryFilterClass();
            // The renderer fills in the filter before both searches, so the drawing and the
            // printed features come from the same query.
            renderer.PrepareFilter(featureClass, filter);
            ScreenDisplayClass display = new ScreenDisplayClass();
            renderer.Draw(featureClass.Search(filter, false), esriDrawPhase.esriDPGeography, display, null);
            Console.WriteLine("Drawing (" + filter.SubFields + "):");
            // A second, identical search pairs the i-th recorded draw with the i-th feature. This
            // holds only while the renderer draws each feature once, in cursor order.
            IFeatureCursor cursor = featureClass.Search(filter, false);
            int x = featureClass.FindField(fields.FieldAlongXAxis.Name), y = featureClass.FindField(fields.FieldAlongYAxis.Name);
            for (int i = 0; i < display.Drawn.Count; i++)
            {
                IFeature feature = cursor.NextFeature();
                Console.WriteLine("  " + feature.OID + ": " + feature.get_Value(x) + ", " + feature.get_Value(y) + " -> " + Rgb(display.Drawn[i].Key));
            }
        }

        private static void PrintGraphics(ILegendItem item)
        {
            Console.WriteLine("Legend item graphics:");
            IEnumElement elements = item.Graphics;
            elements.Reset();
            for (IElement element = elements.Next(); element != null; element = elements.Next())
            {
                IEnvelope place = element.Geometry.Envelope;
                // Text elements print their text and fill elements their fill colour. Every other
                // element is read as a line element for its line colour, and the extent comes from
                // the element's geometry.
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} ({1:F1}, {2:F1})-({3:F1}, {4:F1}) {5}", element.GetType().Name,
                    place.XMin, place.YMin, place.XMax, place.YMax, element is ITextElement ? "'" + ((ITextElement)element).Text + "'"
                    : Rgb(element is IFillShapeElement ? (object)((IFillShapeElement)element).Symbol : ((ILineElement)element).Symbol)));
            }
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Width {0:F1}, height {1:F1}", item.Width, item.Height));
        }
    }
}
