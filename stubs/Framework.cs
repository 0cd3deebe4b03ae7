// Stand-in for the host's ESRI.ArcGIS.Framework: the application, the property sheet and its
// pages, and the message dialog, shown with Windows Forms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public interface IDocument { }

    public interface IApplication
    {
        IDocument Document { get; }
        int hWnd { get; }
    }

    public interface IComPropertyPageSite
    {
        void PageChanged();
    }

    public interface IComPropertyPage
    {
        string Title { get; set; }
        int Width { get; }
        int Height { get; }
        int Activate();
        void Deactivate();
        bool Applies(ISet objects);
        void SetObjects(ISet objects);
        IComPropertyPageSite PageSite { set; }
        bool IsPageDirty { get; }
        void Apply();
        void Cancel();
        void Show();
        void Hide();
        string HelpFile { get; }
        int get_HelpContextID(int controlID);
        int Priority { get; set; }
    }

    public interface IComEmbeddedPropertyPage { }

    public interface IComPropertySheet
    {
        string Title { get; set; }
        bool HideHelpButton { get; set; }
        void ClearCategoryIDs();
        void AddCategoryID(UID Category);
        void AddPage(object Page);
        bool CanEdit(ISet objects);
        bool EditProperties(ISet objects, int hWnd);
    }

    public interface IMessageDialog
    {
        bool DoModal(string Title, string Message, string YesButton, string NoButton, int hWnd);
    }

    /// <summary>
    /// Shows the pages that apply to a set as the tabs of a modal form. OK applies each page and
    /// Cancel cancels it; either way the pages are then deactivated. The category ids load no
    /// pages here: only added pages are shown.
    /// </summary>
    public class ComPropertySheetClass : IComPropertySheet, IComPropertyPageSite
    {
        private readonly List<IComPropertyPage> _pages = new List<IComPropertyPage>();
        private readonly List<UID> _categoryIDs = new List<UID>();

        public string Title { get; set; }
        public bool HideHelpButton { get; set; }

        public void ClearCategoryIDs()
        {
            _categoryIDs.Clear();
        }

        public void AddCategoryID(UID Category)
        {
            _categoryIDs.Add(Category);
        }

        public void AddPage(object Page)
        {
            _pages.Add((IComPropertyPage)Page);
        }

        public bool CanEdit(ISet objects)
        {
            return _pages.Any(page => page.Applies(objects));
        }

        /// <summary>
        /// The sheet has no Apply button to enable, so a changed page needs nothing more here.
        /// </summary>
        public void PageChanged()
        {
        }

        public bool EditProperties(ISet objects, int hWnd)
        {
            List<IComPropertyPage> pages = _pages.Where(page => page.Applies(objects)).ToList();
            using (Form form = new Form { Text = Title, Width = 640, Height = 560 })
            {
                TabControl tabs = new TabControl { Dock = DockStyle.Fill };
                foreach (IComPropertyPage page in pages)
                {
                    page.PageSite = this;
                    page.SetObjects(objects);
                    TabPage tab = new TabPage(page.Title);
                    tab.Controls.Add(Control.FromHandle(new IntPtr(page.Activate())));
                    tabs.TabPages.Add(tab);
                }
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
                Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
                buttons.Controls.AddRange(new Control[] { ok, cancel });
                form.Controls.AddRange(new Control[] { tabs, buttons });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                // The form is shown without an owner window, so the hWnd argument is ignored here;
                // the ArcObjects sheet uses it as the parent window.
                bool applied = form.ShowDialog() == DialogResult.OK;
                foreach (IComPropertyPage page in pages)
                {
                    if (applied)
                        page.Apply();
                    else
                        page.Cancel();
                    page.Deactivate();
                }
                return applied;
            }
        }
    }

    public class MessageDialogClass : IMessageDialog
    {
        public bool DoModal(string Title, string Message, string YesButton, string NoButton, int hWnd)
        {
            // YesButton, NoButton and hWnd are ignored in this stub: the box always shows OK and
            // Cancel, unlike ArcObjects, which shows the given button captions.
            return MessageBox.Show(Message, Title, MessageBoxButtons.OKCancel) == DialogResult.OK;
        }
    }
}
