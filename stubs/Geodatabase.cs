// Stand-in for the host's ESRI.ArcGIS.Geodatabase API: only the types and members the plug-in,
// its example and its tests use. An in-memory feature class, its cursors and the table
// histogram work for real on the rows it holds.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriFieldType
    {
        esriFieldTypeSmallInteger, esriFieldTypeInteger, esriFieldTypeSingle, esriFieldTypeDouble,
        esriFieldTypeString, esriFieldTypeDate, esriFieldTypeOID, esriFieldTypeGeometry
    }

    public interface IField
    {
        string Name { get; }
        esriFieldType Type { get; }
    }

    public class Field : IField
    {
        public Field(string name, esriFieldType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }
        public esriFieldType Type { get; private set; }
    }

    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int Index);
        int FindField(string Name);
    }

    public class Fields : IFields
    {
        private readonly List<IField> _fields;

        public Fields(IEnumerable<IField> fields)
        {
            _fields = fields.ToList();
        }

        public int FieldCount { get { return _fields.Count; } }

        public IField get_Field(int Index)
        {
            return _fields[Index];
        }

        public int FindField(string Name)
        {
            return _fields.FindIndex(f => string.Equals(f.Name, Name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public interface IQueryFilter
    {
        string SubFields { get; set; }
        void AddField(string SubField);
    }

    /// <summary>
    /// SubFields lists the added fields, comma-separated.
    /// </summary>
    public class QueryFilterClass : IQueryFilter
    {
        /// <summary>
        /// SubFields starts empty in this stub, while a new ArcObjects query filter has "*",
        /// meaning all fields.
        /// </summary>
        public string SubFields { get; set; } = string.Empty;

        public void AddField(string SubField)
        {
            SubFields = SubFields.Length == 0 ? SubField : SubFields + "," + SubField;
        }
    }

    public interface IRow
    {
        object get_Value(int Index);
    }

    public interface IFeature : IRow
    {
        int OID { get; }
        IGeometry Shape { get; }
    }

    public interface IFeatureDraw
    {
        void Draw(esriDrawPhase drawPhase, IDisplay Display, ISymbol Symbol, bool symbolInstalled, IGeometry Geometry, esriDrawStyle DrawStyle);
    }

    /// <summary>
    /// A feature draws its own shape, or the geometry it is given, with the display's drawing
    /// call for its kind.
    /// </summary>
    public class Feature : IFeature, IFeatureDraw
    {
        private readonly object[] _values;

        internal Feature(object[] values)
        {
            _values = values;
        }

        public int OID { get { return (int)_values[0]; } }
        public IGeometry Shape { get { return (IGeometry)_values[1]; } }

        public object get_Value(int Index)
        {
            return _values[Index];
        }

        public void Draw(esriDrawPhase drawPhase, IDisplay Display, ISymbol Symbol, bool symbolInstalled, IGeometry Geometry, esriDrawStyle DrawStyle)
        {
            if (!symbolInstalled)
                Display.SetSymbol(Symbol);
            IGeometry shape = Geometry ?? Shape;
            if (shape is IPoint)
                Display.DrawPoint(shape);
            else if (shape is IPolyline)
                Display.DrawPolyline(shape);
            else
                Display.DrawPolygon(shape);
        }
    }

    public interface ICursor
    {
        IRow NextRow();
    }

    public interface IFeatureCursor
    {
        IFeature NextFeature();
    }

    public class FeatureCursor : IFeatureCursor, ICursor
    {
        private readonly IEnumerator<IFeature> _features;

        internal FeatureCursor(IEnumerable<IFeature> features)
        {
            _features = features.GetEnumerator();
        }

        public IFeature NextFeature()
        {
            return _features.MoveNext() ? _features.Current : null;
        }

        public IRow NextRow()
        {
            return NextFeature();
        }
    }

    public interface ITable
    {
        IFields Fields { get; }
        int FindField(string Name);
        ICursor Search(IQueryFilter QueryFilter, bool Recycling);
    }

    public interface IFeatureClass
    {
        esriGeometryType ShapeType { get; }
        bool HasOID { get; }
        string OIDFieldName { get; }
        IFields Fields { get; }
        int FindField(string Name);
        IFeatureCursor Search(IQueryFilter filter, bool Recycling);
    }

    public interface IDataset
    {
        IName FullName { get; }
    }

    /// <summary>
    /// The name of an in-memory feature class: Open gives the class back.
    /// </summary>
    public class FeatureClassName : IName
    {
        private readonly IFeatureClass _featureClass;

        internal FeatureClassName(IFeatureClass featureClass)
        {
            _featureClass = featureClass;
        }

        public object Open()
        {
            return _featureClass;
        }
    }

    /// <summary>
    /// An in-memory feature class. Its fields are OBJECTID, Shape and the given attribute fields,
    /// in that order; a null attribute value is kept as DBNull.
    /// </summary>
    public class FeatureClass : IFeatureClass, ITable, IDataset
    {
        private readonly List<IFeature> _features = new List<IFeature>();

        public FeatureClass(string name, esriGeometryType shapeType, params IField[] attributeFields)
        {
            Name = name;
            ShapeType = shapeType;
            Fields = new Fields(new IField[] { new Field("OBJECTID", esriFieldType.esriFieldTypeOID),
                new Field("Shape", esriFieldType.esriFieldTypeGeometry) }.Concat(attributeFields));
        }

        public string Name { get; private set; }
        public esriGeometryType ShapeType { get; private set; }
        public bool HasOID { get { return true; } }
        public string OIDFieldName { get { return "OBJECTID"; } }
        public IFields Fields { get; private set; }
        public IName FullName { get { return new FeatureClassName(this); } }

        public IFeature AddFeature(IGeometry shape, params object[] attributeValues)
        {
            IFeature feature = new Feature(new object[] { _features.Count + 1, shape }
                .Concat(attributeValues.Select(v => v ?? DBNull.Value)).ToArray());
            _features.Add(feature);
            return feature;
        }

        public int FindField(string Name)
        {
            return Fields.FindField(Name);
        }

        /// <summary>
        /// The filter and Recycling are ignored in this stub, so every search yields all features
        /// in the order they were added, each a separate object. A recycling ArcObjects cursor
        /// reuses one row object across calls, and its filter limits the rows and fields returned.
        /// </summary>
        public IFeatureCursor Search(IQueryFilter filter, bool Recycling)
        {
            return new FeatureCursor(_features);
        }

        ICursor ITable.Search(IQueryFilter QueryFilter, bool Recycling)
        {
            return new FeatureCursor(_features);
        }
    }

    public interface ITableHistogram
    {
        ITable Table { get; set; }
        string Field { get; set; }
    }

    public interface IHistogram
    {
        void GetHistogram(out object doubleArrayValues, out object longArrayFrequencies);
    }

    /// <summary>
    /// The distinct values of one field over the table's rows, sorted, with their counts; null
    /// values are left out.
    /// </summary>
    public class TableHistogramClass : ITableHistogram, IHistogram, IStatisticsResults
    {
        public ITable Table { get; set; }
        public string Field { get; set; }

        private SortedDictionary<double, int> Counts()
        {
            SortedDictionary<double, int> counts = new SortedDictionary<double, int>();
            int index = Table.FindField(Field);
            ICursor cursor = Table.Search(null, false);
            for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
            {
                object value = row.get_Value(index);
                if (value == DBNull.Value)
                    continue;
                double key = Convert.ToDouble(value);
                int count;
                counts.TryGetValue(key, out count);
                counts[key] = count + 1;
            }
            return counts;
        }

        public void GetHistogram(out object doubleArrayValues, out object longArrayFrequencies)
        {
            SortedDictionary<double, int> counts = Counts();
            doubleArrayValues = counts.Keys.ToArray();
            longArrayFrequencies = counts.Values.ToArray();
        }

        public double Minimum { get { return Counts().Keys.First(); } }
        public double Maximum { get { return Counts().Keys.Last(); } }
    }

    public class TableHistogram : TableHistogramClass { }
}
