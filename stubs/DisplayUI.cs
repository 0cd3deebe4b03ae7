// Stand-in for the host's ESRI.ArcGIS.DisplayUI: the colour and symbol selectors, answered
// through a Windows Forms ColorDialog.
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.DisplayUI
{
    public interface IColorSelector
    {
        IColor Color { get; set; }
        bool DoModal(int hWnd);
    }

    public interface ISymbolSelector
    {
        void AddSymbol(ISymbol Symbol);
        bool SelectSymbol(int hWnd);
        ISymbol GetSymbolAt(int Index);
    }

    /// <summary>
    /// DoModal opens a ColorDialog that starts at Color and, on OK, takes the colour chosen.
    /// </summary>
    public class ColorSelector : IColorSelector
    {
        public IColor Color { get; set; }

        public bool DoModal(int hWnd)
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                if (Color != null)
                    dialog.Color = ColorTranslator.FromWin32(Color.RGB);
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                Color = new RgbColorClass { RGB = ColorTranslator.ToWin32(dialog.Color) };
                return true;
            }
        }
    }

    /// <summary>
    /// SelectSymbol recolours a clone of the first symbol added with the colour chosen in a
    /// ColorDialog; the clone then takes its place.
    /// </summary>
    public class SymbolSelectorClass : ISymbolSelector
    {
        private readonly List<ISymbol> _symbols = new List<ISymbol>();

        public void AddSymbol(ISymbol Symbol)
        {
            _symbols.Add(Symbol);
        }

        public ISymbol GetSymbolAt(int Index)
        {
            return _symbols[Index];
        }

        public bool SelectSymbol(int hWnd)
        {
            if (_symbols.Count == 0 || _symbols[0] == null)
                return false;
            ISymbol symbol = (ISymbol)((IClone)_symbols[0]).Clone();
            PropertyInfo color = symbol.GetType().GetProperty("Color");
            IColorSelector selector = new ColorSelector { Color = (IColor)color.GetValue(symbol) };
            if (!selector.DoModal(hWnd))
                return false;
            color.SetValue(symbol, selector.Color);
            _symbols[0] = symbol;
            return true;
        }
    }

    public class SymbolSelector : SymbolSelectorClass { }
}
