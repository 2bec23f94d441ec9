using System;
using System.Collections.Generic;
using Quest.FastData;
using Quest.Toad.Cache;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.Toad.Trl;
using Quest.Toad.Util;

namespace Quest.Toad.Teradata.Trl.TdBaseTrls
{
	/// <summary>
	/// Provides the base trl implementation for listing tables referenced by a specific table.
	/// </summary>
	[InitStep(InitPriority.Higher)] public abstract class TdBaseTableReferencesTrl : SqlTrl
	{
		/// <summary>
		/// These static Sql objects are shared by every derived class, and Init fills both.
		/// </summary>
		protected static readonly Sql ListTablesParents = new Sql(typeof(TdBaseTableReferencesTrl),
			"ListParentTableRefs", "List parent tables referenced by specific table.");

		protected static readonly Sql ListTablesChildren = new Sql(typeof(TdBaseTableReferencesTrl),
			"ListChildrenTableRefs", "List children tables referenced to specific table.");

		protected bool hasError;

		/// <summary>
		///		Initializes a new instance of TdBaseTableReferencesTrl.
		/// </summary>
		/// <param name="uri">The trl.</param>
		/// <param name="conn">The conn.</param>
		public TdBaseTableReferencesTrl(string uri, IConnection conn)
			: base(uri, conn)
		{
			// Subscribing here sends every query completion through the overridable OnQueryDone.
			QueryDone += new EventHandler(QueryDone_EventHandler);
			var trl = new TrlParser(uri);
			// The order is schema, then object name.
			Parameters = new object[] {trl.Schema, trl.DatabaseObject};
		}

		/// <summary>
		/// Inits this instance.
		/// </summary>
		public static void Init()
		{
			ListTablesChildren.Add(SQLs.SelectStatements.GetChildsSql, "Teradata", "6.0");
			ListTablesParents.Add(SQLs.SelectStatements.GetParentsSql, "Teradata", "6.0");
		}

		/// <summary>
		///		Called when [query done].
		/// </summary>
		/// <param name="sender">The sender.</param>
		protected virtual void OnQueryDone(object sender)
		{
			// The failure is recorded and Exception is cleared, so afterwards the error shows only
			// through hasError. Overrides should call this base to keep that behaviour.
			hasError = Exception != null;
			Exception = null;
		}

		/// <summary>
		/// Handles the QueryDone event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void QueryDone_EventHandler(object sender, EventArgs e)
		{
			OnQueryDone(sender);
		}

		/// <summary>
		///		Encapsulates the data.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		protected override object EncapsulateData(object data)
		{
			return new DBObjectLiveCache(this, data);
		}

		protected string getName(FastRow row)
		{
			var name = string.Empty;
			// Falls back to IndexId when IndexName is DBNull or empty. For example, an unnamed
			// index with IndexId 1 yields "1".
			if (row["IndexName"] is DBNull || string.IsNullOrEmpty(row["IndexName"].ToString()))
			{
				name = row["IndexId"].ToString();
			}
			else
			{
				name = row["IndexName"].ToString();
			}
			return name;
		}
	}
}
