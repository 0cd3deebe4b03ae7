// Stand-in for the host's ESRI.ArcGIS.esriSystem API: only the types and members the plug-in,
// its example and its tests use. Copies, persistence and quantile breaks are computed for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ESRI.ArcGIS.esriSystem
{
    public enum esriDrawPhase { esriDPGeography = 1, esriDPAnnotation = 2, esriDPSelection = 4 }

    public interface IClone
    {
        void Assign(IClone src);
        IClone Clone();
        bool IsEqual(IClone other);
        bool IsIdentical(IClone other);
    }

    public interface UID
    {
        object Value { get; set; }
    }

    public class UIDClass : UID
    {
        public object Value { get; set; }
    }

    public interface IVariantStream
    {
        object Read();
        void Write(object value);
    }

    /// <summary>
    /// Keeps the written values in a list and reads them back in the same order.
    /// </summary>
    public class VariantStream : IVariantStream
    {
        private readonly List<object> _values = new List<object>();
        private int _position;

        public object Read()
        {
            return _values[_position++];
        }

        public void Write(object value)
        {
            _values.Add(value);
        }
    }

    public interface IPersistVariant
    {
        UID ID { get; }
        void Load(IVariantStream Stream);
        void Save(IVariantStream Stream);
    }

    public interface IPersist { }

    public interface IStream { }

    public struct _ULARGE_INTEGER
    {
        public ulong QuadPart;
    }

    public interface ISet
    {
        int Count { get; }
        void Add(object unk);
        void Reset();
        object Next();
    }

    public class SetClass : ISet
    {
        private readonly List<object> _items = new List<object>();
        private int _position;

        public int Count { get { return _items.Count; } }

        public void Add(object unk)
        {
            _items.Add(unk);
        }

        public void Reset()
        {
            _position = 0;
        }

        public object Next()
        {
            return _position < _items.Count ? _items[_position++] : null;
        }
    }

    public interface IObjectCopy
    {
        object Copy(object pInObject);
    }

    /// <summary>
    /// Clones an IClone object; saves an IPersistVariant object and loads it into a new instance
    /// of its type.
    /// </summary>
    public class ObjectCopy : IObjectCopy
    {
        public object Copy(object pInObject)
        {
            if (pInObject is IClone)
                return ((IClone)pInObject).Clone();
            if (!(pInObject is IPersistVariant))
                return null;
            IVariantStream stream = new VariantStream();
            ((IPersistVariant)pInObject).Save(stream);
            IPersistVariant copy = (IPersistVariant)Activator.CreateInstance(pInObject.GetType());
            copy.Load(stream);
            return copy;
        }
    }

    public interface ITrackCancel
    {
        bool Continue();
    }

    public interface IName
    {
        object Open();
    }

    public interface IStatisticsResults
    {
        double Minimum { get; }
        double Maximum { get; }
    }

    public interface IClassifyGEN
    {
        void Classify(object data, object frequencies, ref int numClasses);
        object ClassBreaks { get; }
    }

    /// <summary>
    /// Quantile classification: each distinct value goes to the class of the middle of its run of
    /// observations, so each class holds about the same number of them. The breaks are the first
    /// value of each class that is not empty, then the maximum.
    /// </summary>
    public class QuantileClass : IClassifyGEN
    {
        private double[] _breaks;

        public object ClassBreaks { get { return _breaks; } }

        public void Classify(object data, object frequencies, ref int numClasses)
        {
            double[] values = ((IEnumerable)data).Cast<object>().Select(Convert.ToDouble).ToArray();
            int[] counts = ((IEnumerable)frequencies).Cast<object>().Select(Convert.ToInt32).ToArray();
            double total = counts.Sum();
            List<double> breaks = new List<double>();
            int lastClass = -1;
            double before = 0;
            for (int i = 0; i < values.Length; i++)
            {
                int valueClass = Math.Min(numClasses - 1, (int)(numClasses * (before + counts[i] / 2d) / total));
                if (valueClass != lastClass)
                    breaks.Add(values[i]);
                lastClass = valueClass;
                before += counts[i];
            }
            breaks.Add(values[values.Length - 1]);
            numClasses = breaks.Count - 1;
            _breaks = breaks.ToArray();
        }
    }
}
