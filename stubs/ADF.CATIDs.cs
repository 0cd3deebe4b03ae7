// Stand-in for the host's ESRI.ArcGIS.ADF.CATIDs: each component category keeps its registered
// keys in memory.
using System.Collections.Generic;

namespace ESRI.ArcGIS.ADF.CATIDs
{
    public static class LegendItems
    {
        public static readonly HashSet<string> Keys = new HashSet<string>();
        /// <summary>
        /// The ADF method writes this category into the registry under regKey, whereas this stub
        /// only adds regKey to the set.
        /// </summary>
        public static void Register(string regKey) { Keys.Add(regKey); }
        public static void Unregister(string regKey) { Keys.Remove(regKey); }
    }

    public static class LegendItemPropSheets
    {
        public static readonly HashSet<string> Keys = new HashSet<string>();
        public static void Register(string regKey) { Keys.Add(regKey); }
        public static void Unregister(string regKey) { Keys.Remove(regKey); }
    }

    public static class RendererPropertyPages
    {
        public static readonly HashSet<string> Keys = new HashSet<string>();
        public static void Register(string regKey) { Keys.Add(regKey); }
        public static void Unregister(string regKey) { Keys.Remove(regKey); }
    }

    public static class MxCommands
    {
        public static readonly HashSet<string> Keys = new HashSet<string>();
        public static void Register(string regKey) { Keys.Add(regKey); }
        public static void Unregister(string regKey) { Keys.Remove(regKey); }
    }
}
