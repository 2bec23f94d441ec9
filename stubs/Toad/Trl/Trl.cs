// Stand-in for Toad's TRL basics (Quest.Toad.Trl): node interfaces, BaseTrl, ObjectTrl, TrlCollection, TrlRelation, TrlParser, TrlScheme.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Quest.FastData;
using Quest.Toad.Db;
using Quest.Toad.Trl.Common;

namespace Quest.Toad.Trl
{
    public interface ITrl
    {
        string Location { get; }
        string Name { get; }
        string Description { get; }
        IConnection Connection { get; }
    }

    public interface ITrlList
    {
        TrlCollection GetTrls();
    }

    public interface ITrlType
    {
        bool InSchema { get; }
        string ParentDescription { get; }
        string SubFolder { get; }
    }

    public interface ITrlImages
    {
        int ImageIndex { get; }
        int SelectedImageIndex { get; }
        int StateImageIndex { get; }
    }

    public interface ITrlHelpTopic
    {
        string HelpTopic { get; }
        string HelpFile { get; }
    }

    public interface ITrlSource
    {
        string Source { get; }
    }

    public interface ITrlDrop
    {
        string GetDropSql(object options);
        ITrl[] GetDropExtraTrls(object options);
    }

    public interface ITrlColumnList
    {
        TrlCollection GetColumnTrls();
    }

    public interface ITrlColumn
    {
        bool AllowNulls { get; }
        bool PrimaryKey { get; }
        object DefaultValue { get; }
        bool ReadOnly { get; }
    }

    public interface ITrlDatatype
    {
        string Datatype { get; }
        bool QuoteInSql { get; }
    }

    public interface ITrlComment
    {
        string Comment { get; }
    }

    public interface ITrlShowExtended : ITrlShow
    {
        Control Show(Control previous);
    }

    public interface ITrlRelations
    {
        TrlRelation[] GetParents();
        TrlRelation[] GetChildren();
    }

    public delegate Control ShowTrlCallback(ShowTrl trl, Control oldControl);

    public delegate ITrl CreateTrlCallback(ITrl parent, FastRow row);

    public class TrlCollection : List<ITrl>
    {
        public TrlCollection(params ITrl[] trls) : base(trls ?? new ITrl[0])
        {
        }
    }

    public class TrlRelation
    {
        public TrlRelation(string name, ITrl table, ITrl[] columns, ITrl relatedTable, ITrl[] relatedColumns)
        {
            Name = name;
            Table = table;
            Columns = columns;
            RelatedTable = relatedTable;
            RelatedColumns = relatedColumns;
        }

        public string Name { get; }
        public ITrl Table { get; }
        public ITrl[] Columns { get; }
        public ITrl RelatedTable { get; }
        public ITrl[] RelatedColumns { get; }
    }

    // TRL text: scheme://connection/TYPE/Schema/Object/Extra0/Extra1/..., each segment encoded.
    public class TrlParser
    {
        public TrlParser(ITrl trl) : this(trl.Location)
        {
        }

        public TrlParser(string trl)
        {
            string rest = trl ?? string.Empty;
            int index = rest.IndexOf("://", StringComparison.Ordinal);
            if (index >= 0)
            {
                SchemeName = rest.Substring(0, index);
                rest = rest.Substring(index + 3);
            }
            List<string> segments = rest.Split('/').Select(Decode).ToList();
            while (segments.Count > 1 && segments[segments.Count - 1].Length == 0)
                segments.RemoveAt(segments.Count - 1);
            ConnectionName = segments[0];
            Type = Segment(segments, 1);
            Schema = Segment(segments, 2);
            DatabaseObject = Segment(segments, 3);
            Extra = segments.Count > 4 ? segments.Skip(4).ToArray() : null;
        }

        public string SchemeName { get; set; }
        public string ConnectionName { get; set; }
        public string Type { get; set; }
        public string Schema { get; set; }
        public string DatabaseObject { get; set; }
        public string[] Extra { get; set; }

        public string Trl => ToString();

        // TYPE, Schema, Object and the extras.
        public List<string> Segments()
        {
            var segments = new List<string> { Type, Schema, DatabaseObject };
            segments.AddRange(Extra ?? new string[0]);
            return segments;
        }

        public override string ToString()
        {
            List<string> segments = Segments();
            while (segments.Count > 0 && string.IsNullOrEmpty(segments[segments.Count - 1]))
                segments.RemoveAt(segments.Count - 1);
            string root = (SchemeName == null ? string.Empty : SchemeName + "://") + Encode(ConnectionName) + "/";
            return root + string.Join("/", segments.Select(Encode));
        }

        public static string Encode(object value) => Convert.ToString(value).Replace("%", "%25").Replace("/", "%2F");

        public static string Decode(string value) => value == null ? null : Uri.UnescapeDataString(value);

        private static string Segment(List<string> segments, int index)
        {
            return index < segments.Count && segments[index].Length > 0 ? segments[index] : null;
        }
    }

    // Quoting of names (what the query builder needs of a scheme).
    public interface ITrlScheme
    {
        string Quote(IConnection conn, string name, bool objectName);
        string Unquote(IConnection conn, string name, bool objectName);
        bool NeedsQuoteInSql(IConnection conn, string name);
    }

    // Naming and TRL routing of a connection type; each plug-in implements it.
    public abstract class TrlScheme : ITrlScheme
    {
        public abstract ITrl ImplementTrl(string type, string dbName, string objName, string dbOwner, string objOwner, IConnection conn);
        public abstract ITrl ImplementTrl(string trl, IConnection conn);
        public abstract string Quote(IConnection conn, string name, bool objectName);
        public abstract string Unquote(IConnection conn, string name, bool objectName);
        public abstract string ResolveDisplayName(IConnection conn, string type);
        public abstract string ResolveTrlName(IConnection conn, ToadObjectType type);
        public abstract bool NeedsQuoteInSql(IConnection conn, string name);
    }

    // A node of the object tree, addressed by its TRL.
    public class BaseTrl : ITrl
    {
        private string name;

        public BaseTrl(string location) : this(location, null)
        {
        }

        public BaseTrl(TrlParser parser, IConnection conn) : this(parser.Trl, conn)
        {
        }

        public BaseTrl(string location, IConnection conn)
        {
            Location = location;
            Connection = conn;
        }

        public string Location { get; }
        public IConnection Connection { get; }
        public virtual string Description { get; set; }

        public TrlParser Parser => new TrlParser(Location);

        // Default: the last segment of the TRL.
        public virtual string Name
        {
            get
            {
                return name ?? Parser.Segments().LastOrDefault(s => !string.IsNullOrEmpty(s));
            }
            set { name = value; }
        }

        public override string ToString() => Location;
    }

    // A database object node (database, view, procedure, ...).
    public class ObjectTrl : BaseTrl, ITrlList, ITrlImages
    {
        public ObjectTrl(string location, IConnection conn) : base(location, conn)
        {
        }

        public virtual TrlCollection GetTrls() => new TrlCollection();

        public virtual int ImageIndex => -1;

        public int SelectedImageIndex => ImageIndex;

        public int StateImageIndex => -1;
    }
}

namespace Quest.Toad.Trl.Common
{
    public interface ITrlShow
    {
        Control Show();
    }
}
