using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BiVariateRenderer.Tests
{
    /// <summary>
    /// Builds the data and the renderer as the host joins them, and answers modal dialogs.
    /// </summary>
    internal static class Fixtures
    {
        /// <summary>
        /// A polygon class with the fields X, Y (doubles), COUNT (integer), SHARE (single), RANK
        /// (small integer) and NAME (text); each pair gives one unit square with its X and Y
        /// values, null where empty.
        /// </summary>
        public static FeatureClass Polygons(params double?[][] values)
        {
            FeatureClass featureClass = new FeatureClass("parcels", esriGeometryType.esriGeometryPolygon,
                new Field("X", esriFieldType.esriFieldTypeDouble), new Field("Y", esriFieldType.esriFieldTypeDouble),
                new Field("COUNT", esriFieldType.esriFieldTypeInteger), new Field("SHARE", esriFieldType.esriFieldTypeSingle),
                new Field("RANK", esriFieldType.esriFieldTypeSmallInteger), new Field("NAME", esriFieldType.esriFieldTypeString));
            for (int i = 0; i < values.Length; i++)
                featureClass.AddFeature(Square(i), values[i][0], values[i][1], i, i / 10f, (short)i, "p" + i);
            return featureClass;
        }

        /// <summary>
        /// Eight features: X runs 1 to 8 and Y runs 8 to 1, so 4 quantiles break at 1, 3, 5, 7, 8.
        /// </summary>
        public static FeatureClass EightPolygons()
        {
            return Polygons(Enumerable.Range(1, 8).Select(i => new double?[] { i, 9 - i }).ToArray());
        }

        public static IPolygon Square(int offset)
        {
            PolygonClass polygon = new PolygonClass();
            object missing = Type.Missing;
            foreach (double[] xy in new[] { new[] { 0d, 0d }, new[] { 0d, 1d }, new[] { 1d, 1d }, new[] { 1d, 0d } })
                polygon.AddPoint(new Point { X = offset + xy[0], Y = xy[1] }, ref missing, ref missing);
            polygon.Close();
            return polygon;
        }

        public static IColor[,] Colors(int dimension)
        {
            IColor[,] colors = new IColor[dimension, dimension];
            for (int row = 0; row < dimension; row++)
                for (int column = 0; column < dimension; column++)
                    colors[row, column] = new RgbColor { Red = 10 * row, Green = 10 * column, Blue = 200 };
            return colors;
        }

        public static ISimpleFillSymbol Template()
        {
            return new SimpleFillSymbol { Color = new RgbColor { Red = 245, Green = 245, Blue = 220 }, Outline = new SimpleLineSymbol { Width = 1 } };
        }

        /// <summary>
        /// A renderer set up on the class as the page applies it, after the host's CanRender.
        /// </summary>
        public static BiVariateRenderer Renderer(IFeatureClass featureClass, int dimension)
        {
            BiVariateRenderer renderer = new BiVariateRenderer();
            IBiVariateRenderer settings = renderer;
            renderer.CanRender(featureClass, new ScreenDisplayClass());
            settings.FieldAlongXAxis = featureClass.Fields.get_Field(featureClass.FindField("X"));
            settings.FieldAlongYAxis = featureClass.Fields.get_Field(featureClass.FindField("Y"));
            settings.TemplateSymbol = Template();
            settings.VariateDimension = dimension;
            settings.BiVariateColors = Colors(dimension);
            return renderer;
        }

        public static ISet Set(params object[] items)
        {
            ISet set = new SetClass();
            foreach (object item in items)
                set.Add(item);
            return set;
        }

        public static IGeoFeatureLayer Layer(IFeatureClass featureClass, IFeatureRenderer renderer)
        {
            return new FeatureLayer { Name = "parcels", FeatureClass = featureClass, Renderer = renderer };
        }

        /// <summary>
        /// Draws the class as the host does, whether or not it has read the legend yet, and gives
        /// the symbol each feature was drawn with, in feature order.
        /// </summary>
        public static List<ISymbol> Draw(IFeatureRenderer renderer, IFeatureClass featureClass)
        {
            IQueryFilter filter = new QueryFilterClass();
            renderer.PrepareFilter(featureClass, filter);
            ScreenDisplayClass display = new ScreenDisplayClass();
            renderer.Draw(featureClass.Search(filter, false), esriDrawPhase.esriDPGeography, display, null);
            return display.Drawn.Select(drawn => drawn.Key).ToList();
        }

        public static int Rgb(object symbol)
        {
            return ((IFillSymbol)symbol).Color.RGB;
        }

        public static List<IElement> Elements(IEnumElement elements)
        {
            List<IElement> list = new List<IElement>();
            elements.Reset();
            for (IElement element = elements.Next(); element != null; element = elements.Next())
                list.Add(element);
            return list;
        }

        private static Exception _failure;

        static Fixtures()
        {
            Application.ThreadException += (sender, e) => Fail(e.Exception);
        }

        /// <summary>
        /// Keeps the first failure and closes the open forms, so that the modal call returns.
        /// </summary>
        private static void Fail(Exception failure)
        {
            _failure = _failure ?? failure;
            foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToList())
                form.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Calls show, which opens a modal form, and answers the forms as they open: each step gets
        /// the newest form that no step got before, so a step that opens a dialog waits in it while
        /// the next step answers it, and the form it returns to between dialogs is not answered
        /// again. A failed step, or ten seconds without a form to answer, closes the forms and
        /// fails the call.
        /// </summary>
        public static T Modal<T>(Func<T> show, params Action<Form>[] steps)
        {
            Queue<Action<Form>> queue = new Queue<Action<Form>>(steps);
            List<Form> answered = new List<Form>();
            DateTime deadline = DateTime.Now.AddSeconds(10);
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
                if (DateTime.Now > deadline)
                    Fail(new TimeoutException("No answer for " + (top == null ? "no form" : top.Text)));
                if (top == null || answered.Contains(top) || queue.Count == 0)
                    return;
                answered.Add(top);
                deadline = DateTime.Now.AddSeconds(10);
                Action<Form> step = queue.Dequeue();
                // Posted, so that the timer goes on ticking while the step waits in a dialog.
                top.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        step(top);
                    }
                    catch (Exception failure)
                    {
                        Fail(failure);
                    }
                }));
            };
            _failure = null;
            timer.Start();
            try
            {
                return show();
            }
            finally
            {
                timer.Stop();
                if (_failure != null)
                    throw new InvalidOperationException("A dialog step failed", _failure);
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static void Send(Control control, int message, int wParam, int lParam)
        {
            Message sent = Message.Create(control.Handle, message, (IntPtr)wParam, (IntPtr)lParam);
            control.WindowTarget.OnMessage(ref sent);
        }

        /// <summary>
        /// Presses and releases the left mouse button inside the control.
        /// </summary>
        public static void Click(Control control)
        {
            Send(control, 0x0201, 1, 5 << 16 | 5);
            Send(control, 0x0202, 0, 5 << 16 | 5);
        }

        /// <summary>
        /// Types the colour into a colour dialog's Red, Green and Blue boxes, then presses OK.
        /// </summary>
        public static void ChooseColor(Form dialog, int red, int green, int blue)
        {
            List<TextBox> boxes = dialog.Controls.OfType<TextBox>().OrderBy(box => box.Left).ThenBy(box => box.Top).Skip(3).ToList();
            int[] channels = { red, green, blue };
            for (int i = 0; i < 3; i++)
            {
                boxes[i].SelectAll();
                foreach (char key in channels[i].ToString())
                    Send(boxes[i], 0x0102, key, 0);
            }
            Press(dialog, "OK");
        }

        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
        }

        public static void Press(Control parent, string text)
        {
            All(parent).OfType<Button>().First(button => button.Text == text).PerformClick();
        }
    }
}
