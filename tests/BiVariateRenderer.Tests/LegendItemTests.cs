/*
 * Tests BiVariateLegendItem: the graphics it builds for a drawn renderer (the patch grid, break
 * and axis labels, leader lines and overall size), what switching options off removes, and which
 * layers it can display. They also cover cloning and comparison, argument checks in Assign,
 * IsEqual and IsIdentical, and loading and saving through both a COM stream and a variant stream.
 * ItemFor and Edited give the items under test, drawn over the eight-polygon fixture with a
 * renderer of the given dimension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using Xunit;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace BiVariateRenderer.Tests
{
    public class LegendItemTests
    {
        /// <summary>
        /// The assertion guarantees every test starts from an item that accepted its layer.
        /// </summary>
        private static BiVariateLegendItem ItemFor(int dimension, out BiVariateRenderer renderer, out ILayer layer)
        {
            var featureClass = Fixtures.EightPolygons();
            renderer = Fixtures.Renderer(featureClass, dimension);
            layer = Fixtures.Layer(featureClass, renderer);
            Fixtures.Draw(renderer, featureClass);
            var item = (BiVariateLegendItem)((ILegendInfo)renderer).LegendItem;
            Assert.True(item.get_CanDisplay(layer));
            return item;
        }

        /// <summary>
        /// The expected break labels use the "n" format in the current UI culture: group separators
        /// and two decimals, so 1234.5 gives "1,234.50" in en-US. The expected texts therefore
        /// follow the machine's culture, as the item's own labels must.
        /// </summary>
        private static string Label(double value)
        {
            return string.Format(Thread.CurrentThread.CurrentUICulture, "{0:n}", value);
        }

        [Fact]
        public void GraphicsShowTheMatrixWithTicksLeadersAndLabels()
        {
            BiVariateRenderer renderer;
            ILayer layer;
            BiVariateLegendItem item = ItemFor(3, out renderer, out layer);
            item.LabelXAxis = "Income";
            item.LabelYAxis = "Age";
            ScreenDisplayClass display = new ScreenDisplayClass();

            item.CreateGraphics(display, new LegendFormatClass());

            List<IElement> elements = Fixtures.Elements(item.Graphics);
            ILegendGroup group = renderer.get_LegendGroup(0);
            List<RectangleElement> patches = elements.OfType<RectangleElement>().ToList();
            // A dimension of 3 gives a 3 by 3 grid of patches.
            Assert.Equal(9, patches.Count);
            // Patches run row by row from the top Y class, left to right along X.
            for (int i = 0; i < 9; i++)
            {
                // Class index is row * 3 + column. i = 0 gives row 2, column 0 (class 6) at the
                // top left; i = 4 gives class 4 in the middle; i = 8 gives row 0, column 2 (class
                // 2). Columns step 24 units to the right, and each lower row's YMax sits 24 units
                // lower.
                int row = 2 - i / 3, column = i % 3;
                Assert.Same(group.get_Class(row * 3 + column).Symbol, patches[i].Symbol);
                Assert.Equal(patches[0].Geometry.Envelope.XMin + column * 24, patches[i].Geometry.Envelope.XMin, 6);
                Assert.Equal(patches[0].Geometry.Envelope.YMax - (2 - row) * 24, patches[i].Geometry.Envelope.YMax, 6);
            }
            List<string> texts = elements.OfType<TextElement>().Select(text => text.Text).ToList();
            IBiVariateRenderer breaks = renderer;
            // The expected order is the layer name, the Y-axis title, the Y breaks from 3 down to
            // 1, the X breaks from 1 up to 3, and the X-axis title last.
            Assert.Equal(new[] { "parcels", "Age" }
                .Concat(new[] { 3, 2, 1 }.Select(i => Label(breaks.BreakInY(i))))
                .Concat(new[] { 1, 2, 3 }.Select(i => Label(breaks.BreakInX(i))))
                .Concat(new[] { "Income" }), texts);
            // The Y-axis title is turned 90 degrees to run up the side of the grid.
            Assert.Equal(90, elements.OfType<TextElement>().Single(text => text.Text == "Age").Angle, 6);
            // Six leader lines, as many as the three X and three Y break labels, each drawn with
            // the item's own LeaderSymbol.
            Assert.Equal(6, elements.OfType<LineElement>().Count());
            Assert.All(elements.OfType<LineElement>(), line => Assert.Same(item.LeaderSymbol, line.Symbol));

            // Width and Height must equal the bounds of all the elements grouped together, so the
            // space the item reports matches what it draws.
            IEnvelope bounds = new Envelope();
            GroupElement all = new GroupElement();
            elements.ForEach(all.AddElement);
            all.QueryBounds(display, bounds);
            Assert.Equal(bounds.Width, item.Width, 6);
            Assert.Equal(bounds.Height, item.Height, 6);
        }

        [Fact]
        public void GraphicsLeaveOutWhatIsSwitchedOff()
        {
            BiVariateRenderer renderer;
            ILayer layer;
            BiVariateLegendItem item = ItemFor(2, out renderer, out layer);
            item.ShowLayerName = false;
            item.ShowLeaderlines = false;
            item.ShowHeading = true;

            item.CreateGraphics(new ScreenDisplayClass(), new LegendFormatClass());

            List<IElement> elements = Fixtures.Elements(item.Graphics);
            // With leader lines and the layer name switched off, no LineElement and no "parcels"
            // text remain. The heading, once switched on, comes first as "X; Y". Dimension 2 gives
            // 4 patches.
            Assert.Empty(elements.OfType<LineElement>());
            Assert.Equal("X; Y", elements.OfType<TextElement>().First().Text);
            Assert.DoesNotContain("parcels", elements.OfType<TextElement>().Select(text => text.Text));
            Assert.Equal(4, elements.OfType<RectangleElement>().Count());
        }

        [Fact]
        public void CanDisplayOnlyALayerDrawnByTheBivariateRenderer()
        {
            BiVariateLegendItem item = new BiVariateLegendItem();
            Assert.False(item.get_CanDisplay(Fixtures.Layer(Fixtures.EightPolygons(), null)));
            Assert.True(item.get_CanDisplay(Fixtures.Layer(Fixtures.EightPolygons(), new BiVariateRenderer())));
        }

        /// <summary>
        /// Gives every setting a value, so a setting that Clone, Save or Load drops shows up in the
        /// comparisons.
        /// </summary>
        private static BiVariateLegendItem Edited()
        {
            BiVariateRenderer renderer;
            ILayer layer;
            BiVariateLegendItem item = ItemFor(2, out renderer, out layer);
            item.Columns = 2;
            item.GroupIndex = 1;
            item.KeepTogether = true;
            item.NewColumn = true;
            item.ReferenceScaleRatio = 0.5;
            item.ShowHeading = true;
            item.ShowLabels = false;
            item.LeaderOverhang = 7.5;
            item.AlignedToAxis = true;
            item.LabelXAxis = "Income";
            item.LabelYAxis = "Age";
            item.AxisLabelSymbol = new TextSymbol { Size = 12 };
            return item;
        }

        [Fact]
        public void CloneCopiesEverySetting()
        {
            BiVariateLegendItem item = Edited();

            BiVariateLegendItem copy = (BiVariateLegendItem)item.Clone();

            Assert.True(item.IsEqual(copy));
            Assert.False(item.IsIdentical(copy));
            Assert.Equal("parcels", copy.Layer.Name);
            Assert.Equal(7.5, copy.LeaderOverhang);
            Assert.Equal("Income", copy.LabelXAxis);
            Assert.Equal(12, copy.AxisLabelSymbol.Size);
            // Clone gives the copy its own axis label symbol, and IsEqual compares symbol
            // contents. Resizing the copy's symbol to 9 therefore breaks equality with the
            // original, which stays at 12.
            Assert.NotSame(item.AxisLabelSymbol, copy.AxisLabelSymbol);
            copy.LabelYAxis = "Height";
            Assert.False(item.IsEqual(copy));
            copy = (BiVariateLegendItem)item.Clone();
            copy.AxisLabelSymbol.Size = 9;
            Assert.False(item.IsEqual(copy));
        }

        [Fact]
        public void AssignAndCompareRefuseNullAndOtherTypes()
        {
            BiVariateLegendItem item = new BiVariateLegendItem();
            // null throws ArgumentNullException and an object of another type throws COMException.
            // Clone on a fresh, unbound item still gives a BiVariateLegendItem.
            Assert.Throws<ArgumentNullException>(() => item.Assign(null));
            Assert.Throws<COMException>(() => item.Assign(new RgbColor()));
            Assert.Throws<ArgumentNullException>(() => item.IsEqual(null));
            Assert.Throws<COMException>(() => item.IsIdentical(new RgbColor()));
            Assert.IsType<BiVariateLegendItem>(item.Clone());
        }

        /// <summary>
        /// The host's stream, over memory.
        /// </summary>
        private class HostStream : ESRI.ArcGIS.esriSystem.IStream, ComTypes.IStream
        {
            public readonly MemoryStream Memory = new MemoryStream();

            public void Read(byte[] pv, int cb, IntPtr pcbRead)
            {
                Marshal.WriteInt32(pcbRead, Memory.Read(pv, 0, cb));
            }

            public void Write(byte[] pv, int cb, IntPtr pcbWritten)
            {
                Memory.Write(pv, 0, cb);
            }

            public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) { }
            public void SetSize(long libNewSize) { }
            public void CopyTo(ComTypes.IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { }
            public void Commit(int grfCommitFlags) { }
            public void Revert() { }
            public void LockRegion(long libOffset, long cb, int dwLockType) { }
            public void UnlockRegion(long libOffset, long cb, int dwLockType) { }
            public void Stat(out ComTypes.STATSTG pstatstg, int grfStatFlag) { pstatstg = new ComTypes.STATSTG(); }
            public void Clone(out ComTypes.IStream ppstm) { ppstm = null; }
        }

        [Fact]
        public void StreamLoadTakesPlainValuesAndRefusesOtherTypes()
        {
            HostStream stream = new HostStream();
            // The short 2 is a plain value and the Version is not. Load must take the first into
            // Columns and then throw SerializationException on the second.
            foreach (object value in new object[] { (short)2, new Version(1, 0) })
            {
                MemoryStream entry = new MemoryStream();
                new BinaryFormatter().Serialize(entry, value);
                // Each BinaryFormatter entry is preceded by its length in two bytes, low byte
                // first: a 300-byte entry writes 44 then 1.
                stream.Memory.Write(new[] { (byte)(entry.Length % 256), (byte)(entry.Length / 256) }, 0, 2);
                entry.WriteTo(stream.Memory);
            }
            // The position must be rewound by hand, since HostStream's Seek does nothing.
            stream.Memory.Position = 0;
            BiVariateLegendItem item = new BiVariateLegendItem();

            Assert.Throws<SerializationException>(() => item.Load(stream));
            // Columns holds 2 even though Load threw, which shows the entry read before the
            // refused one was already applied.
            Assert.Equal(2, item.Columns);
        }

        [Fact]
        public void SavedItemLoadsWithEverySetting()
        {
            BiVariateLegendItem item = Edited();
            IVariantStream stream = new VariantStream();
            ((IPersistVariant)item).Save(stream);

            BiVariateLegendItem loaded = new BiVariateLegendItem();
            ((IPersistVariant)loaded).Load(stream);

            // Saving into a variant stream and loading a fresh item from that same stream must
            // reproduce every setting: IsEqual checks them all, and the asserts after it check a
            // few values directly.
            Assert.True(item.IsEqual(loaded));
            Assert.Equal(2, loaded.Columns);
            Assert.Equal(0.5, loaded.ReferenceScaleRatio);
            Assert.True(loaded.AlignedToAxis);
            Assert.Equal("Age", loaded.LabelYAxis);
        }
    }
}
