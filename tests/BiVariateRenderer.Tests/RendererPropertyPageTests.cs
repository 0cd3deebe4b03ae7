/*
 * Drives the bivariate renderer property page through a property sheet against test feature
 * layers, reading and setting its controls by name. Edit plays the host's part. It gets a renderer
 * from the page and shows the sheet modally with scripted steps for the sheet and for each colour
 * dialog that opens. On OK it queries the page into the renderer and sets the renderer on the
 * layer. Cell and Cells read the page's 4x4 colour table, whose visible block for smaller grids
 * sits in the bottom-left corner. The tests then check the fields, ranges, colours, template
 * symbol and renderer the page produces.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace BiVariateRenderer.Tests
{
    public class RendererPropertyPageTests
    {
        /// <summary>
        /// Opens the page in the sheet as the host's symbology dialog does and, on OK, queries the
        /// renderer and sets it on the layer.
        /// </summary>
        private static bool Edit(IGeoFeatureLayer layer, out IFeatureRenderer renderer, params Action<Form>[] steps)
        {
            IRendererPropertyPage page = new BivariateRendererPropertyPage();
            // For a layer with no renderer this yields a new bivariate renderer, and an existing
            // bivariate one is passed through, as PageStatesWhatItEdits shows.
            IFeatureRenderer edited = (IFeatureRenderer)page.CreateCompatibleObject(layer.Renderer);
            Assert.True(edited.CanRender(layer.FeatureClass, new ScreenDisplayClass()));
            // The layer is put in a map, and the map, layer and renderer are handed to the sheet
            // together as the objects the page edits.
            IMap map = new Map();
            map.AddLayer(layer);
            IComPropertySheet sheet = new ComPropertySheetClass();
            sheet.AddPage(page);
            // The out value is set before the sheet opens, so callers get the renderer even when
            // the sheet is cancelled.
            renderer = edited;
            // The first step gets the sheet's form, and the later ones, as the tests use them,
            // answer the colour dialogs in the order they open. A cancelled sheet returns false,
            // and this method then sets nothing on the layer.
            if (!Fixtures.Modal(() => sheet.EditProperties(Fixtures.Set(map, layer, edited), 0), steps))
                return false;
            // QueryObject writes the page's fields, dimension, colours and template into the
            // renderer, which only then goes on the layer.
            page.QueryObject(edited);
            layer.Renderer = edited;
            return true;
        }

        /// <summary>
        /// Cells are addressed by column, then row, in the page's 4x4 table, where row 3 is the
        /// bottom row.
        /// </summary>
        private static Control Cell(Form form, int column, int row)
        {
            return Fixtures.Find<TableLayoutPanel>(form, "tblLayoutPanel").GetControlFromPosition(column, row);
        }

        private static Color[] Cells(Form form, int dimension)
        {
            // Reads a dimension x dimension block from the bottom-left of the table, row by row
            // from its top. For dimension 3, i = 0 is column 0, row 1, and i = 8 is column 2, row
            // 3.
            return Enumerable.Range(0, dimension * dimension).Select(i => Cell(form, i % dimension, 4 - dimension + i / dimension).BackColor).ToArray();
        }

        [Fact]
        public void OpensForAFeatureLayerWithItsNumericFieldsAndTheirRanges()
        {
            IFeatureRenderer renderer;
            // A null renderer gives a layer with no renderer yet, so the page starts from a new
            // one.
            IGeoFeatureLayer layer = Fixtures.Layer(Fixtures.EightPolygons(), null);
            IComPropertyPage page = new BivariateRendererPropertyPage();
            // Applies needs a feature layer among the objects, and a renderer alone is not enough.
            Assert.True(page.Applies(Fixtures.Set(new Map(), layer, new BiVariateRenderer())));
            Assert.False(page.Applies(Fixtures.Set(new Map(), new BiVariateRenderer())));
            // Without a bivariate renderer among the objects, the page still opens and applies.
            page.SetObjects(Fixtures.Set(new Map(), layer));
            Fixtures.Find<RadioButton>((Control)page, "rdio2").Checked = true;
            page.Apply();
            object[] xFields = null, yFields = null;
            string[] ranges = null;
            bool dirty = true;

            // The sheet is only inspected and then cancelled, so the layer keeps no change.
            Edit(layer, out renderer, form =>
            {
                ComboBox x = Fixtures.Find<ComboBox>(form, "cboFieldXAxis"), y = Fixtures.Find<ComboBox>(form, "cboFieldYAxis");
                xFields = x.Items.Cast<object>().ToArray();
                yFields = y.Items.Cast<object>().ToArray();
                // The page is found among the form's controls, and filling it in on opening must
                // not mark it dirty.
                dirty = Fixtures.All(form).OfType<IComPropertyPage>().Single().IsPageDirty;
                x.SelectedItem = "X";
                y.SelectedItem = "COUNT";
                // The range boxes follow the chosen fields. Over the eight polygons, X runs from
                // 1.0 to 8.0 and COUNT from 0.0 to 7.0, each shown with one decimal.
                ranges = new[] { "txtMinX", "txtMaxX", "txtMinY", "txtMaxY" }.Select(name => Fixtures.Find<TextBox>(form, name).Text).ToArray();
                Fixtures.Press(form, "Cancel");
            });

            Assert.Equal(new object[] { "X", "Y", "COUNT", "SHARE", "RANK" }, xFields);
            Assert.Equal(xFields, yFields);
            Assert.False(dirty);
            Assert.Equal(new[] { "1.0", "8.0", "0.0", "7.0" }, ranges);
        }

        [Fact]
        public void QuantileCountShowsOnlyTheBottomLeftCells()
        {
            IFeatureRenderer renderer;
            Dictionary<int, bool[]> shown = new Dictionary<int, bool[]>();

            Edit(Fixtures.Layer(Fixtures.EightPolygons(), null), out renderer, form =>
            {
                foreach (int count in new[] { 2, 3, 4 })
                {
                    Fixtures.Find<RadioButton>(form, "rdio" + count).Checked = true;
                    // All 16 cells are read after each choice, row by row from the top, to see
                    // which stay visible.
                    shown[count] = Enumerable.Range(0, 16).Select(i => Cell(form, i % 4, i / 4).Visible).ToArray();
                }
                Fixtures.Press(form, "Cancel");
            });

            foreach (int count in new[] { 2, 3, 4 })
                Assert.Equal(Enumerable.Range(0, 16).Select(i => i % 4 < count && i / 4 >= 4 - count), shown[count]);
        }

        [Fact]
        public void CornerColoursFillTheGrid()
        {
            IFeatureRenderer renderer;
            Color[] cells = null;

            Edit(Fixtures.Layer(Fixtures.EightPolygons(), null), out renderer,
                form =>
                {
                    Fixtures.Find<RadioButton>(form, "rdio3").Checked = true;
                    // Clicks the top-left, bottom-left and bottom-right corners of the 3x3 block,
                    // and each opens a colour dialog answered by the next dialog step in turn.
                    Fixtures.Click(Cell(form, 0, 1));
                    Fixtures.Click(Cell(form, 0, 3));
                    Fixtures.Click(Cell(form, 2, 3));
                    // Other cells open no dialog: one would wait for an answer and fail the test.
                    Fixtures.Click(Cell(form, 1, 2));
                    Fixtures.Click(Cell(form, 0, 2));
                    // The top-right cell is derived, never chosen. The top-left (0, 200, 100)
                    // times the bottom-right (250, 40, 0) gives 200 x 40 / 255 = 31.4, cut to 31,
                    // so the cell is (0, 31, 0). The middle-left cell lies halfway between the two
                    // left corners.
                    cells = Cells(form, 3);
                    Fixtures.Press(form, "Cancel");
                },
                dialog => Fixtures.ChooseColor(dialog, 0, 200, 100),
                dialog => Fixtures.ChooseColor(dialog, 100, 100, 250),
                dialog => Fixtures.ChooseColor(dialog, 250, 40, 0));

            // Left column and bottom row step from the bottom-left corner; inner cells are left x bottom / 255.
            Assert.Equal(new[]
            {
                Color.FromArgb(0, 200, 100), Color.FromArgb(0, 54, 49), Color.FromArgb(0, 31, 0),
                Color.FromArgb(50, 150, 175), Color.FromArgb(34, 41, 85), Color.FromArgb(49, 23, 0),
                Color.FromArgb(100, 100, 250), Color.FromArgb(175, 70, 125), Color.FromArgb(250, 40, 0),
            }, cells);
        }

        [Fact]
        public void NewRendererStartsFromTheDefaultSymbolOfTheLayersGeometry()
        {
            Dictionary<esriGeometryType, ISymbol> templates = new Dictionary<esriGeometryType, ISymbol>();
            foreach (esriGeometryType shape in new[] { esriGeometryType.esriGeometryPoint, esriGeometryType.esriGeometryPolyline, esriGeometryType.esriGeometryPolygon })
            {
                IFeatureRenderer renderer;
                // Each pass uses a one-field feature class of a single geometry type, and pressing
                // OK at once keeps the page's starting template.
                Edit(Fixtures.Layer(new FeatureClass("c", shape, new Field("X", esriFieldType.esriFieldTypeDouble)), null), out renderer,
                    form => Fixtures.Press(form, "OK"));
                templates[shape] = ((IBiVariateRenderer)renderer).TemplateSymbol;
            }

            ISimpleMarkerSymbol marker = (ISimpleMarkerSymbol)templates[esriGeometryType.esriGeometryPoint];
            Assert.Equal(esriSimpleMarkerStyle.esriSMSCircle, marker.Style);
            Assert.Equal(8, marker.Size);
            Assert.Equal(0, marker.Color.RGB);
            ISimpleLineSymbol line = (ISimpleLineSymbol)templates[esriGeometryType.esriGeometryPolyline];
            Assert.Equal(esriSimpleLineStyle.esriSLSSolid, line.Style);
            Assert.Equal(1, line.Width);
            Assert.Equal(0, line.Color.RGB);
            ISimpleFillSymbol fill = (ISimpleFillSymbol)templates[esriGeometryType.esriGeometryPolygon];
            Assert.Equal(esriSimpleFillStyle.esriSFSSolid, fill.Style);
            // ToWin32 gives a colour as the integer the RGB property holds, with red in the low
            // byte.
            Assert.Equal(ColorTranslator.ToWin32(Color.Beige), fill.Color.RGB);
            Assert.Equal(1, fill.Outline.Width);
            Assert.Equal(0, fill.Outline.Color.RGB);
        }

        [Fact]
        public void SymbolButtonReplacesTheTemplate()
        {
            IFeatureRenderer renderer;

            Edit(Fixtures.Layer(Fixtures.EightPolygons(), null), out renderer,
                form =>
                {
                    // The template button opens a colour dialog answered with red, and the
                    // following cell click takes blue from the second dialog step.
                    Fixtures.Find<Button>(form, "btnTemplateSymbol").PerformClick();
                    Fixtures.Click(Cell(form, 0, 3));
                    Fixtures.Press(form, "OK");
                },
                dialog => Fixtures.ChooseColor(dialog, 255, 0, 0),
                dialog => Fixtures.ChooseColor(dialog, 0, 0, 255));

            ISimpleFillSymbol template = (ISimpleFillSymbol)((IBiVariateRenderer)renderer).TemplateSymbol;
            // 255 is pure red in the Win32 layout.
            Assert.Equal(255, template.Color.RGB);
            Assert.Equal(1, template.Outline.Width);
            // With the other corners unset, no partly filled matrix reaches the renderer.
            Assert.Null(((IBiVariateRenderer)renderer).BiVariateColors);
        }

        [Fact]
        public void OkWritesThePageIntoTheRendererThatThenDrawsWithIt()
        {
            IFeatureRenderer renderer;
            FeatureClass featureClass = Fixtures.EightPolygons();
            IGeoFeatureLayer layer = Fixtures.Layer(featureClass, null);

            Assert.True(Edit(layer, out renderer,
                form =>
                {
                    Fixtures.Find<ComboBox>(form, "cboFieldXAxis").SelectedItem = "X";
                    Fixtures.Find<ComboBox>(form, "cboFieldYAxis").SelectedItem = "Y";
                    // The corners are chosen on the 3x3 grid and move with it to the 2x2 one.
                    Fixtures.Find<RadioButton>(form, "rdio3").Checked = true;
                    Fixtures.Click(Cell(form, 0, 1));
                    Fixtures.Click(Cell(form, 0, 3));
                    Fixtures.Click(Cell(form, 2, 3));
                    // Going down to 2 keeps the chosen colours at the corners of the smaller
                    // block.
                    Fixtures.Find<RadioButton>(form, "rdio2").Checked = true;
                    Fixtures.Press(form, "OK");
                },
                dialog => Fixtures.ChooseColor(dialog, 0, 200, 100),
                dialog => Fixtures.ChooseColor(dialog, 100, 100, 250),
                dialog => Fixtures.ChooseColor(dialog, 250, 40, 0)));

            IBiVariateRenderer written = (IBiVariateRenderer)renderer;
            // OK puts the edited renderer itself on the layer.
            Assert.Same(renderer, layer.Renderer);
            Assert.Equal("X", written.FieldAlongXAxis.Name);
            Assert.Equal("Y", written.FieldAlongYAxis.Name);
            Assert.Equal(2, written.VariateDimension);
            Assert.IsType<SimpleFillSymbol>(written.TemplateSymbol);
            int topLeft = ColorTranslator.ToWin32(Color.FromArgb(0, 200, 100)), bottomRight = ColorTranslator.ToWin32(Color.FromArgb(250, 40, 0));
            // The 2x2 matrix enumerates row by row with row 0 at the bottom: bottom-left,
            // bottom-right, top-left, then the derived top-right (0, 31, 0). That last value is
            // the same product of the top-left and bottom-right corners that
            // CornerColoursFillTheGrid shows.
            Assert.Equal(new[] { ColorTranslator.ToWin32(Color.FromArgb(100, 100, 250)), bottomRight, topLeft, ColorTranslator.ToWin32(Color.FromArgb(0, 31, 0)) },
                written.BiVariateColors.Cast<IColor>().Select(color => color.RGB));
            // X rises and Y falls along the features: the first is in the top-left cell, the last in the bottom-right one.
            List<ISymbol> drawn = Fixtures.Draw(renderer, featureClass);
            Assert.Equal(topLeft, Fixtures.Rgb(drawn.First()));
            Assert.Equal(bottomRight, Fixtures.Rgb(drawn.Last()));
        }

        [Fact]
        public void CancelOnAChangedPagePutsTheCapturedRendererBack()
        {
            IFeatureRenderer renderer, untouched;
            IGeoFeatureLayer changed = Fixtures.Layer(Fixtures.EightPolygons(), null), unchanged = Fixtures.Layer(Fixtures.EightPolygons(), null);

            // Edit returns false on Cancel, but the renderer it hands back is still checked below.
            Assert.False(Edit(changed, out renderer, form =>
            {
                Fixtures.Find<RadioButton>(form, "rdio2").Checked = true;
                Fixtures.Press(form, "Cancel");
            }));
            Edit(unchanged, out untouched, form => Fixtures.Press(form, "Cancel"));

            // Edit sets no renderer on Cancel, so after a change the sheet itself has left the
            // captured renderer on the layer. Cancelling an untouched page leaves the layer's
            // missing renderer alone.
            Assert.Same(renderer, changed.Renderer);
            Assert.Null(unchanged.Renderer);
        }

        [Fact]
        public void PageStatesWhatItEdits()
        {
            IRendererPropertyPage page = new BivariateRendererPropertyPage();
            BiVariateRenderer bivariate = new BiVariateRenderer();

            // An existing bivariate renderer is edited in place, and null gets a fresh one, though
            // CanEdit refuses null.
            Assert.Same(bivariate, page.CreateCompatibleObject(bivariate));
            Assert.IsType<BiVariateRenderer>(page.CreateCompatibleObject(null));
            Assert.True(page.CanEdit(bivariate));
            Assert.False(page.CanEdit(null));
            Assert.Equal("Bivariate Renderer", page.Name);
            Assert.Equal("Displays features with the bivariate symbology", page.Description);
            Assert.Equal("Multiple Attributes", page.Type);
            // Class ids are compared in the braced "B" format of Guid.ToString.
            Assert.Equal(typeof(BivariateRendererPropertyPage).GUID.ToString("B"), page.ClassID.Value);
            Assert.Equal(typeof(BiVariateRenderer).GUID.ToString("B"), page.RendererClassID.Value);
            Assert.Equal(0, page.PreviewImage);
        }

        [Fact]
        public void SavedRendererOpensWithItsSettingsShown()
        {
            FeatureClass featureClass = Fixtures.EightPolygons();
            IVariantStream stream = new VariantStream();
            ((IPersistVariant)Fixtures.Renderer(featureClass, 3)).Save(stream);
            BiVariateRenderer loaded = new BiVariateRenderer();
            ((IPersistVariant)loaded).Load(stream);
            IFeatureRenderer renderer;
            string[] fields = null;
            bool three = false;
            Color[] cells = null;

            Edit(Fixtures.Layer(featureClass, loaded), out renderer, form =>
            {
                fields = new[] { "cboFieldXAxis", "cboFieldYAxis" }.Select(name => Fixtures.Find<ComboBox>(form, name).Text).ToArray();
                three = Fixtures.Find<RadioButton>(form, "rdio3").Checked;
                cells = Cells(form, 3);
                Fixtures.Press(form, "OK");
            });

            Assert.Same(loaded, renderer);
            Assert.Equal(new[] { "X", "Y" }, fields);
            Assert.True(three);
            IColor[,] colors = Fixtures.Colors(3);
            // The top grid row is matrix row 2, so grid index i maps to colors[2 - i / 3, i % 3].
            // For example, i = 0 is colors[2, 0], the top-left cell.
            Assert.Equal(Enumerable.Range(0, 9).Select(i => colors[2 - i / 3, i % 3].RGB), cells.Select(ColorTranslator.ToWin32));
            // The template survives the round trip and the OK without being replaced.
            Assert.True(((IClone)Fixtures.Template()).IsEqual((IClone)((IBiVariateRenderer)renderer).TemplateSymbol));
        }
    }
}
