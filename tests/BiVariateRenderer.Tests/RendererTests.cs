/*
 * Exercises the bivariate renderer directly on small test feature classes with X and Y fields.
 * Most cases build a renderer, draw through Fixtures.Draw and compare each symbol's colour with
 * the cell of Fixtures.Colors picked by the feature's quantile classes. Rows in that matrix follow
 * the Y class and columns follow the X class. Other cases check the draw phase and cancelling, the
 * legend group and legend item, and the break lists. They also cover saving and loading through a
 * variant stream and a field with fewer distinct values than classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace BiVariateRenderer.Tests
{
    public class RendererTests
    {
        [Fact]
        public void DrawsEachFeatureWithItsCellColour()
        {
            double[] xs = { 1, 2, 3, 4, 5, 6, 7, 8 }, ys = { 8, 6, 4, 2, 1, 3, 5, 7 };
            FeatureClass featureClass = Fixtures.Polygons(xs.Select((x, i) => new double?[] { x, ys[i] })
                .Concat(new[] { new double?[] { null, 1 }, new double?[] { 4, null } }).ToArray());
            BiVariateRenderer renderer = Fixtures.Renderer(featureClass, 4);
            Assert.True(renderer.CanRender(featureClass, new ScreenDisplayClass()));

            IQueryFilter filter = new QueryFilterClass();
            renderer.PrepareFilter(featureClass, filter);
            // The filter asks only for the object id and the two axis fields.
            Assert.Equal("OBJECTID,X,Y", filter.SubFields);

            List<ISymbol> drawn = Fixtures.Draw(renderer, featureClass);

            // A value's class is the last break at or below it; the maximum, 8, is in the top class.
            IBiVariateRenderer breaks = renderer;
            // Picks the last of the first four breaks at or below the value. With breaks 1, 3, 5,
            // 7, a value of 6 gives class 2 and 8 gives class 3.
            Func<double, Func<int, double>, int> classOf = (value, breakAt) => Enumerable.Range(0, 4).Last(i => breakAt(i) <= value);
            IColor[,] colors = Fixtures.Colors(4);
            // All ten features are drawn: the eight valued ones in their cell colour and the last
            // two with a null symbol.
            Assert.Equal(10, drawn.Count);
            for (int i = 0; i < 8; i++)
                Assert.Equal(colors[classOf(ys[i], breaks.BreakInY), classOf(xs[i], breaks.BreakInX)].RGB, Fixtures.Rgb(drawn[i]));
            Assert.Equal(8, breaks.BreakInX(4));
            // drawn[7] has X = 8, the maximum, which equals BreakInX(4) and still falls in the top
            // column 3.
            Assert.Equal(colors[classOf(7, breaks.BreakInY), 3].RGB, Fixtures.Rgb(drawn[7]));
            Assert.Null(drawn[8]);
            Assert.Null(drawn[9]);
        }

        [Fact]
        public void CanRenderOnlyPointLineAndPolygonClasses()
        {
            BiVariateRenderer renderer = new BiVariateRenderer();
            foreach (esriGeometryType shape in new[] { esriGeometryType.esriGeometryPoint, esriGeometryType.esriGeometryPolyline, esriGeometryType.esriGeometryPolygon })
                Assert.True(renderer.CanRender(new FeatureClass("c", shape), null));
            // Multipatch classes are refused.
            Assert.False(renderer.CanRender(new FeatureClass("c", esriGeometryType.esriGeometryMultiPatch), null));
        }

        [Fact]
        public void DrawsNothingOutsideTheGeographyPhaseAndStopsWhenCancelled()
        {
            FeatureClass featureClass = Fixtures.EightPolygons();
            BiVariateRenderer renderer = Fixtures.Renderer(featureClass, 4);
            ((ILegendInfo)renderer).get_LegendGroup(0);
            ScreenDisplayClass display = new ScreenDisplayClass();

            // Drawing in the annotation phase draws no feature.
            renderer.Draw(featureClass.Search(null, false), esriDrawPhase.esriDPAnnotation, display, null);
            Assert.Empty(display.Drawn);

            renderer.Draw(featureClass.Search(null, false), esriDrawPhase.esriDPGeography, display, new Cancelled());
            // With Continue always false, exactly one feature is drawn before the draw stops.
            Assert.Single(display.Drawn);
        }

        private class Cancelled : ITrackCancel
        {
            /// <summary>
            /// Always answers false, which asks the draw to stop.
            /// </summary>
            public bool Continue()
            {
                return false;
            }
        }

        [Fact]
        public void LegendGroupHoldsOneClassPerCellLabelledWithItsBreaks()
        {
            FeatureClass featureClass = Fixtures.EightPolygons();
            BiVariateRenderer renderer = Fixtures.Renderer(featureClass, 4);
            ISimpleFillSymbol template = (ISimpleFillSymbol)((IBiVariateRenderer)renderer).TemplateSymbol;

            ILegendGroup group = renderer.get_LegendGroup(0);

            // The heading joins the two field names with "; ".
            Assert.Equal("X; Y", group.Heading);
            Assert.Equal(16, group.ClassCount);
            // For the eight polygons, four classes split both X and Y at these five values.
            double[] breaks = { 1, 3, 5, 7, 8 };
            IColor[,] colors = Fixtures.Colors(4);
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    ILegendClass legendClass = group.get_Class(row * 4 + column);
                    // Class row * 4 + column is labelled with its X range, then its Y range. For
                    // example, class 6 (row 1, column 2) reads "5 - 7 and 3 - 5".
                    Assert.Equal(breaks[column] + " - " + breaks[column + 1] + " and " + breaks[row] + " - " + breaks[row + 1], legendClass.Label);
                    Assert.Equal(colors[row, column].RGB, Fixtures.Rgb(legendClass.Symbol));
                    // Each class gets its own copy of the template in its cell colour, keeping the
                    // outline width of 1.
                    Assert.NotSame(template, legendClass.Symbol);
                    Assert.Equal(1, ((IFillSymbol)legendClass.Symbol).Outline.Width);
                }
            }
            // The template itself keeps its beige fill (245, 245, 220) after the class symbols are
            // made.
            Assert.Equal(new RgbColor { Red = 245, Green = 245, Blue = 220 }.RGB, template.Color.RGB);
            // Only group 0 exists.
            Assert.Throws<ArgumentOutOfRangeException>(() => renderer.get_LegendGroup(1));
        }

        [Fact]
        public void BreaksFollowTheQuantilesAndRejectIndexesOutOfRange()
        {
            FeatureClass featureClass = Fixtures.EightPolygons();
            IBiVariateRenderer renderer = Fixtures.Renderer(featureClass, 2);
            // Breaks stay empty until features are drawn, and BreakInY throws
            // ArgumentNullException while they are unset.
            Assert.Equal(0, renderer.BreakCountInX);
            Assert.Throws<ArgumentNullException>(() => renderer.BreakInY(0));

            Fixtures.Draw((IFeatureRenderer)renderer, featureClass);

            // Two classes need three breaks, the minimum, a middle value and the maximum, which
            // give 1, 5, 8 on both axes here.
            Assert.Equal(3, renderer.BreakCountInX);
            Assert.Equal(new double[] { 1, 5, 8 }, Enumerable.Range(0, 3).Select(renderer.BreakInX));
            Assert.Equal(new double[] { 1, 5, 8 }, Enumerable.Range(0, renderer.BreakCountInY).Select(renderer.BreakInY));
            // Valid indexes run from 0 to BreakCount - 1, so 3 and -1 are refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => renderer.BreakInX(3));
            Assert.Throws<ArgumentOutOfRangeException>(() => renderer.BreakInY(-1));
        }

        [Fact]
        public void LegendItemStartsWithItsDefaults()
        {
            ILegendInfo renderer = new BiVariateRenderer();

            // LegendItem is created on the first read, and the same item comes back afterwards.
            BiVariateLegendItem item = Assert.IsType<BiVariateLegendItem>(renderer.LegendItem);

            Assert.Same(item, renderer.LegendItem);
            Assert.True(item.ShowLayerName);
            Assert.False(item.ShowDescriptions);
            Assert.True(item.ShowLabels);
            // The layer name and the heading share the class format's label symbol object.
            Assert.Same(item.LegendClassFormat.LabelSymbol, item.LayerNameSymbol);
            Assert.Same(item.LegendClassFormat.LabelSymbol, item.HeadingSymbol);
            Assert.Equal(5.0, item.LeaderOverhang);
            Assert.True(item.ShowLeaderlines);
            ISimpleLineSymbol leader = (ISimpleLineSymbol)item.LeaderSymbol;
            Assert.Equal(esriSimpleLineStyle.esriSLSDot, leader.Style);
            Assert.Equal(2.0, leader.Width);
            Assert.Equal(0, leader.Color.RGB);
        }

        [Fact]
        public void SavedRendererLoadsIntoANewOneThatDrawsTheSame()
        {
            FeatureClass featureClass = Fixtures.EightPolygons();
            BiVariateRenderer renderer = Fixtures.Renderer(featureClass, 3);
            IVariantStream stream = new VariantStream();
            ((IPersistVariant)renderer).Save(stream);

            IBiVariateRenderer loaded = new BiVariateRenderer();
            ((IPersistVariant)loaded).Load(stream);

            Assert.Equal(3, loaded.VariateDimension);
            Assert.Equal("X", loaded.FieldAlongXAxis.Name);
            Assert.Equal("Y", loaded.FieldAlongYAxis.Name);
            Assert.True(((IClone)loaded.TemplateSymbol).IsEqual((IClone)Fixtures.Template()));
            IColor[,] colors = Fixtures.Colors(3);
            for (int row = 0; row < 3; row++)
                for (int column = 0; column < 3; column++)
                    Assert.Equal(colors[row, column].RGB, loaded.BiVariateColors[row, column].RGB);
            // The loaded renderer draws every feature in the same colour as the saved one.
            Assert.Equal(Fixtures.Draw(renderer, featureClass).Select(Fixtures.Rgb), Fixtures.Draw((IFeatureRenderer)loaded, featureClass).Select(Fixtures.Rgb));

            // A feature class that cannot be opened still leaves the colours and the template in place.
            stream = new VariantStream();
            // The stream is written by hand in this order: dimension, a null feature class, the X
            // and Y field names, the four colours of the 2x2 matrix row by row, then the template.
            foreach (object value in new object[] { 2, null, "X", "Y" }.Concat(Fixtures.Colors(2).Cast<object>()).Concat(new object[] { Fixtures.Template() }))
                stream.Write(value);
            loaded = new BiVariateRenderer();
            ((IPersistVariant)loaded).Load(stream);
            // The colours load even though no feature class could be opened.
            Assert.Equal(Fixtures.Colors(2)[1, 0].RGB, loaded.BiVariateColors[1, 0].RGB);
            Assert.True(((IClone)loaded.TemplateSymbol).IsEqual((IClone)Fixtures.Template()));
        }

        [Fact]
        public void FieldWithFewerValuesThanClassesKeepsTheMatrixSize()
        {
            double[] xs = { 1, 0, 1, 0, 1, 0, 1, 0 };
            // Y runs from 8 down to 1 while X alternates 1 and 0, so X has only two distinct
            // values.
            FeatureClass featureClass = Fixtures.Polygons(xs.Select((x, i) => new double?[] { x, 8 - i }).ToArray());
            BiVariateRenderer renderer = Fixtures.Renderer(featureClass, 3);

            List<ISymbol> drawn = Fixtures.Draw(renderer, featureClass);

            IBiVariateRenderer breaks = renderer;
            Assert.Equal(3, breaks.VariateDimension);
            // X gets only three breaks, 0, 1, 1, against Y's four, yet the dimension stays 3.
            Assert.Equal(new double[] { 0, 1, 1 }, Enumerable.Range(0, breaks.BreakCountInX).Select(breaks.BreakInX));
            Assert.Equal(new double[] { 1, 4, 6, 8 }, Enumerable.Range(0, breaks.BreakCountInY).Select(breaks.BreakInY));
            Assert.Equal(9, renderer.get_LegendGroup(0).ClassCount);
            IColor[,] colors = Fixtures.Colors(3);
            // With Y breaks 1, 4, 6, 8, the Y values 8, 7 and 6 fall in class 2, 5 and 4 in class
            // 1, and 3, 2 and 1 in class 0. The X class is the 0 or 1 value itself.
            int[] yClasses = { 2, 2, 2, 1, 1, 0, 0, 0 };
            for (int i = 0; i < 8; i++)
                Assert.Equal(colors[yClasses[i], (int)xs[i]].RGB, Fixtures.Rgb(drawn[i]));

            IVariantStream stream = new VariantStream();
            ((IPersistVariant)renderer).Save(stream);
            IPersistVariant loaded = new BiVariateRenderer();
            loaded.Load(stream);
            // Saving and loading keeps the short X break list drawing the same colours.
            Assert.Equal(drawn.Select(Fixtures.Rgb), Fixtures.Draw((IFeatureRenderer)loaded, featureClass).Select(Fixtures.Rgb));

            BiVariateLegendItem item = (BiVariateLegendItem)renderer.LegendItem;
            // get_CanDisplay is called before CreateGraphics, and its result is not used.
            item.get_CanDisplay(Fixtures.Layer(featureClass, renderer));
            item.CreateGraphics(new ScreenDisplayClass(), new LegendFormatClass());
            // The legend graphic holds one rectangle per cell of the 3x3 matrix.
            Assert.Equal(9, Fixtures.Elements(item.Graphics).OfType<RectangleElement>().Count());
        }
    }
}
