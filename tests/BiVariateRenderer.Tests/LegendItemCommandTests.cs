/*
 * Tests the command that edits a bivariate legend item from the page layout. Each test builds a
 * map application whose page layout holds a legend frame, clicks the command, and works the modal
 * window it opens through handlers passed to Fixtures.Modal, which set controls and press a
 * button. The tests cover when the command is enabled, which item an edit reaches, that Cancel
 * leaves the item unchanged, the message shown when no bivariate item exists, and how each
 * property page control writes to the item. Item() gives an item taken from a two-class renderer
 * that was drawn over the eight-polygon fixture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using Xunit;

namespace BiVariateRenderer.Tests
{
    public class LegendItemCommandTests
    {
        /// <summary>
        /// A map application showing its page layout, whose legend holds the given items.
        /// </summary>
        private static MxApplication Application(out ILegend legend, params ILegendItem[] items)
        {
            MxApplication application = new MxApplication();
            MxDocument document = (MxDocument)application.Document;
            document.ActiveView = (IActiveView)document.PageLayout;
            legend = new Legend();
            foreach (ILegendItem item in items)
                legend.InsertItem(legend.ItemCount, item);
            ((IGraphicsContainer)document.PageLayout).AddElement(new MapSurroundFrame { MapSurround = legend }, 0);
            return application;
        }

        /// <summary>
        /// The renderer draws the features before its legend item is taken. get_CanDisplay is
        /// called with the layer for its effect on the item, and its result is not checked here.
        /// </summary>
        private static BiVariateLegendItem Item()
        {
            var featureClass = Fixtures.EightPolygons();
            BiVariateRenderer renderer = Fixtures.Renderer(featureClass, 2);
            Fixtures.Draw(renderer, featureClass);
            var item = (BiVariateLegendItem)((ILegendInfo)renderer).LegendItem;
            item.get_CanDisplay(Fixtures.Layer(featureClass, renderer));
            return item;
        }

        /// <summary>
        /// Collects the text of every TextElement in the item's graphics, so the tests can check
        /// whether an edited axis label reached the drawn legend.
        /// </summary>
        private static List<string> Texts(ILegendItem item)
        {
            return Fixtures.Elements(item.Graphics).OfType<TextElement>().Select(text => text.Text).ToList();
        }

        private static BVLegendItemCommand Command(object hook)
        {
            BVLegendItemCommand command = new BVLegendItemCommand();
            command.OnCreate(hook);
            return command;
        }

        [Fact]
        public void EnabledOnlyInTheMapApplicationShowingItsPageLayout()
        {
            ILegend legend;
            MxApplication application = Application(out legend);
            MxDocument document = (MxDocument)application.Document;
            BVLegendItemCommand command = Command(application);

            // A hook that is not a map application leaves the command disabled. The same command
            // becomes disabled once the active view moves from the page layout to the focus map.
            Assert.False(Command(new object()).Enabled);
            Assert.True(command.Enabled);
            document.ActiveView = (IActiveView)document.FocusMap;
            Assert.False(command.Enabled);
            // The icon is read as an embedded resource beside the command's type and must be 16 by
            // 16 pixels.
            using (Bitmap bitmap = new Bitmap(typeof(BVLegendItemCommand), "BVLegendItemCommand.bmp"))
                Assert.Equal(new Size(16, 16), bitmap.Size);
        }

        [Fact]
        public void ClickEditsTheBivariateItemAndRefreshesTheLegend()
        {
            ILegend legend;
            // Both items are bivariate. The assertions show the edit reaches the second one and
            // that neither item is replaced in the legend.
            BiVariateLegendItem first = Item(), item = Item();
            MxApplication application = Application(out legend, first, item);
            // A later legend without a bivariate item is not the one edited.
            ((IGraphicsContainer)((MxDocument)application.Document).PageLayout).AddElement(new MapSurroundFrame { MapSurround = new Legend() }, 0);
            BVLegendItemCommand command = Command(application);
            string[] tabs = null;

            // The click is wrapped in a lambda returning 0 to fit Fixtures.Modal. The handler
            // works the property sheet that the click opens.
            Fixtures.Modal(() => { command.OnClick(); return 0; }, form =>
            {
                tabs = Fixtures.All(form).OfType<TabPage>().Select(tab => tab.Text).ToArray();
                Fixtures.Find<CheckBox>(form, "chkLabelXAxis").Checked = true;
                Fixtures.Find<TextBox>(form, "txtLabelXAxis").Text = "Income";
                Fixtures.Press(form, "OK");
            });

            // Both tab captions are checked in order, so a third page that applies to the item, or
            // a different page order, fails the test.
            Assert.Equal(new[] { "General", "Bivariate Properties" }, tabs);
            Assert.Same(first, legend.get_Item(0));
            Assert.Same(item, legend.get_Item(1));
            Assert.Contains("Income", Texts(item));
        }

        [Fact]
        public void CancelLeavesTheLegendAsItWas()
        {
            ILegend legend;
            BiVariateLegendItem item = Item();
            BVLegendItemCommand command = Command(Application(out legend, item));
            legend.Refresh();

            Fixtures.Modal(() => { command.OnClick(); return 0; }, form =>
            {
                Fixtures.Find<CheckBox>(form, "chkLabelXAxis").Checked = true;
                Fixtures.Find<TextBox>(form, "txtLabelXAxis").Text = "Income";
                Fixtures.Press(form, "Cancel");
            });

            // Setting the check box and text in the form must not touch the item when Cancel is
            // pressed: LabelXAxis stays at its empty default.
            Assert.Equal(string.Empty, item.LabelXAxis);
            Assert.DoesNotContain("Income", Texts(item));
        }

        [Fact]
        public void ClickWithoutABivariateItemShowsTheMessage()
        {
            ILegend legend;
            MxApplication withEmptyLegend = Application(out legend);
            List<string> titles = new List<string>();

            // Two cases reach the message: an application whose page layout has no legend frame at
            // all, and one whose legend has no items. Each must show a box titled "Bivariate
            // Renderer", which the handler closes with OK.
            foreach (MxApplication application in new[] { new MxApplication(), withEmptyLegend })
            {
                MxDocument document = (MxDocument)application.Document;
                document.ActiveView = (IActiveView)document.PageLayout;
                Fixtures.Modal(() => { Command(application).OnClick(); return 0; }, form =>
                {
                    titles.Add(form.Text);
                    Fixtures.Press(form, "OK");
                });
            }

            Assert.Equal(new[] { "Bivariate Renderer", "Bivariate Renderer" }, titles);
            // The click must not add an item to the empty legend.
            Assert.Equal(0, legend.ItemCount);
        }
    
        [Fact]
        public void PageOpensWithTheItemsSettingsAndEachControlWritesToIt()
        {
            ILegend legend;
            BiVariateLegendItem item = Item();
            item.LabelYAxis = "Age";
            item.AlignedToAxis = true;
            BVLegendItemCommand command = Command(Application(out legend, item));
            object[] opened = null;
            double overhang = 0;
            bool dirty = false;
            IComPropertyPage page = null;

            // After the form handler, the next two handlers answer the colour dialogs in the order
            // the buttons are clicked: 0,0,255 for the tick-mark line, then 255,0,0 for the axis
            // labels.
            Fixtures.Modal(() => { command.OnClick(); return 0; },
                form =>
                {
                    // Switches to the second tab, the bivariate page, before its controls are read
                    // and changed.
                    Fixtures.All(form).OfType<TabControl>().Single().SelectedIndex = 1;
                    page = Fixtures.All(form).OfType<BiVariateLegendItemPropertyPage>().Single();
                    CheckBox ticks = Fixtures.Find<CheckBox>(form, "chkShowTickMarks"), labelX = Fixtures.Find<CheckBox>(form, "chkLabelXAxis"),
                        labelY = Fixtures.Find<CheckBox>(form, "chkLabelYAxis"), align = Fixtures.Find<CheckBox>(form, "chkAlignTickLabels");
                    TextBox overhangText = Fixtures.Find<TextBox>(form, "txtOverhangLength"), labelXText = Fixtures.Find<TextBox>(form, "txtLabelXAxis");
                    // Records the page as it opens, for comparison with the item's settings. These
                    // are the settings from Item() plus the Y label "Age" and the alignment set
                    // above.
                    opened = new object[] { ticks.Checked, overhangText.Text, labelX.Checked, labelXText.Enabled, labelY.Checked,
                        Fixtures.Find<TextBox>(form, "txtLabelYAxis").Text, align.Checked };

                    // "7.5" is written at once. The "7.5x" that follows does not parse and must
                    // leave LeaderOverhang at 7.5. The value is read before OK, which shows the
                    // page writes to the item as text changes and not only on Apply.
                    overhangText.Text = "7.5";
                    overhangText.Text = "7.5x";
                    overhang = item.LeaderOverhang;
                    Fixtures.Find<Button>(form, "btnTickMarkLineSymbol").PerformClick();
                    Fixtures.Find<Button>(form, "btnAxisLabelSymbol").PerformClick();
                    ticks.Checked = false;
                    labelY.Checked = false;
                    labelX.Checked = true;
                    labelXText.Text = "Income";
                    align.Checked = false;
                    // Captured after the edits and before OK; IsPageDirty must then read true, and
                    // false once OK has applied the page.
                    dirty = page.IsPageDirty;
                    Fixtures.Press(form, "OK");
                },
                dialog => Fixtures.ChooseColor(dialog, 0, 0, 255),
                dialog => Fixtures.ChooseColor(dialog, 255, 0, 0));

            Assert.Equal(new object[] { true, "5", false, false, true, "Age", true }, opened);
            Assert.Equal(7.5, overhang);
            Assert.False(item.ShowLeaderlines);
            Assert.Equal(string.Empty, item.LabelYAxis);
            Assert.Equal("Income", item.LabelXAxis);
            Assert.False(item.AlignedToAxis);
            // RGB keeps red in the low byte, as a Windows COLORREF does. The blue chosen for the
            // tick marks therefore reads 0xFF0000, and the red for the axis labels reads 255.
            Assert.Equal(0xFF0000, item.LeaderSymbol.Color.RGB);
            // Choosing a colour must change only the colour: the leader stays dotted and the axis
            // labels stay centred.
            Assert.Equal(esriSimpleLineStyle.esriSLSDot, ((ISimpleLineSymbol)item.LeaderSymbol).Style);
            Assert.Equal(255, item.AxisLabelSymbol.Color.RGB);
            Assert.Equal(esriTextHorizontalAlignment.esriTHACenter, item.AxisLabelSymbol.HorizontalAlignment);
            Assert.True(dirty);
            Assert.False(page.IsPageDirty);
        }

        [Fact]
        public void PageAppliesToABivariateItemOrLayer()
        {
            // Applies accepts a set holding a bivariate item, or a layer drawn by a
            // BiVariateRenderer, and refuses a layer with no renderer.
            IComPropertyPage page = new BiVariateLegendItemPropertyPage();
            var featureClass = Fixtures.EightPolygons();

            Assert.True(page.Applies(Fixtures.Set(new BiVariateLegendItem())));
            Assert.True(page.Applies(Fixtures.Set(Fixtures.Layer(featureClass, new BiVariateRenderer()))));
            Assert.False(page.Applies(Fixtures.Set(Fixtures.Layer(featureClass, null))));
        }
    }
}
