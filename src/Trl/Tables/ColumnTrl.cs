/*
 * Describes one column or parameter in the tree, answering its column, datatype, comment and image
 * queries from an optional ColumnProperties record. Without that record, each getter falls back to
 * a default value instead of failing. Cloning copies the record, so the copy can be changed
 * separately.
 */
using System;
using Quest.Toad.Db;
using Quest.Toad.Trl;
using System.Data;

namespace Quest.Toad.Teradata.Trl.Tables
{
	public class ColumnTrl : BaseTrl, ITrlColumn, ITrlDatatype, ITrlComment, ITrlImages, ICloneable
	{
		private ColumnProperties properties;

		public ColumnTrl(string trl, IConnection conn, ColumnProperties properties)
			: this(trl, conn)
		{
			this.properties = properties;
		}

		public ColumnTrl(string trl, IConnection conn)
			:base(trl, conn)
		{
		}

		/// <summary>
		/// Copy constructor used by Clone. It builds a new ColumnProperties and copies all eight
		/// fields, so changing the clone's fields leaves the source untouched. DefaultValue is
		/// copied as a reference, and a source without properties yields a clone without them.
		/// </summary>
		private ColumnTrl(ColumnTrl trl)
			: base(trl.Parser, trl.Connection)
		{
			if (trl.properties != null)
			{
				properties = new ColumnProperties();
				properties.AllowNull = trl.properties.AllowNull;
				properties.Comment = trl.properties.Comment;
				properties.DataType = trl.properties.DataType;
				properties.DefaultValue = trl.properties.DefaultValue;
				properties.Direction = trl.properties.Direction;
				properties.Key = trl.properties.Key;
				properties.UniqueKey = trl.properties.UniqueKey;
				properties.ForeignKey = trl.properties.ForeignKey;
			}
		}

		#region ITrlColumn

		public bool AllowNulls
		{
			get
			{
				// With no properties the column counts as nullable, while PrimaryKey below
				// defaults to false.
				return properties == null || properties.AllowNull;
			}
		}

		public bool PrimaryKey
		{
			get
			{
				return properties != null && properties.Key;
			}
		}

		public object DefaultValue
		{
			get
			{
				if (properties != null)
				{
					return properties.DefaultValue;
				}
				return String.Empty;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region ITrlDatatype

		public string Datatype
		{
			get
			{
				if (properties != null)
				{
					return properties.DataType; 
				}
				return String.Empty;
			}
		}

		public bool QuoteInSql
		{
			get
			{
                // Only character types are quoted, and the test ignores case. For example,
                // VARCHAR(30) gives true, while INTEGER or an empty Datatype gives false.
                return Datatype.StartsWith("CHAR", StringComparison.InvariantCultureIgnoreCase) ||
					Datatype.StartsWith("VARCHAR", StringComparison.InvariantCultureIgnoreCase);
			}
		}

		#endregion

		#region ITrlColumnInfo

		public ParameterDirection Direction
		{
			get
			{
				if (properties != null)
				{
					return properties.Direction;
				}

				// ReturnValue is the fallback when no properties were supplied.
				return ParameterDirection.ReturnValue;
			}
		}

		#endregion

		#region ITrlComment

		public string Comment
		{
			get
			{
				if (properties != null)
				{
					return properties.Comment;
				}

				return String.Empty;
			}
		}

		#endregion

		#region ITrlImages

		public int ImageIndex
		{
			get
			{
				return 157;
			}
		}

		public int SelectedImageIndex
		{
			get
			{
				return ImageIndex;
			}
		}

		public int StateImageIndex
		{
			get
			{
				return -1;
			}
		}	

		#endregion

		public object Clone()
		{
			return new ColumnTrl(this);
		}

		public sealed class ColumnProperties
		{
			public string Comment;
			public string DataType;
			public bool AllowNull;
			public bool Key;
			public bool UniqueKey;
			public bool ForeignKey;
			public object DefaultValue;
			public ParameterDirection Direction;
		}
	}
}
