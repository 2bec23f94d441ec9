// Stand-in for the Teradata .NET provider's TdParameter, TdParameterCollection and TdType (values bind positionally to `?`).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Teradata.Client.Provider;

public enum TdType
{
    VarChar, Char, Integer, SmallInt, ByteInt, BigInt, Decimal, Double, Date, Time, Timestamp, VarByte, Blob
}

public sealed class TdParameter : DbParameter
{
    private TdType tdType = TdType.VarChar;
    private bool typeSet;
    private object value;

    public TdType TdType
    {
        get => tdType;
        set { tdType = value; typeSet = true; }
    }

    public int Offset { get; set; }
    public object ProviderSpecificValue { get => Value; set => Value = value; }
    public override byte Precision { get; set; }
    public override byte Scale { get; set; }
    public override int Size { get; set; }
    public override string ParameterName { get; set; } = "";
    public override string SourceColumn { get; set; } = "";
    public override bool SourceColumnNullMapping { get; set; }
    public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
    public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
    public override bool IsNullable { get; set; }

    public override DbType DbType
    {
        get => tdType switch
        {
            TdType.Char => DbType.StringFixedLength, TdType.Integer => DbType.Int32, TdType.SmallInt => DbType.Int16,
            TdType.ByteInt => DbType.SByte, TdType.BigInt => DbType.Int64, TdType.Decimal => DbType.Decimal,
            TdType.Double => DbType.Double, TdType.Date => DbType.Date, TdType.Time => DbType.Time,
            TdType.Timestamp => DbType.DateTime, TdType.VarByte or TdType.Blob => DbType.Binary, _ => DbType.String
        };
        set => TdType = value switch
        {
            DbType.StringFixedLength or DbType.AnsiStringFixedLength => TdType.Char,
            DbType.Int32 or DbType.UInt16 => TdType.Integer, DbType.Int16 or DbType.Byte => TdType.SmallInt,
            DbType.SByte or DbType.Boolean => TdType.ByteInt, DbType.Int64 or DbType.UInt32 or DbType.UInt64 => TdType.BigInt,
            DbType.Decimal or DbType.Currency or DbType.VarNumeric => TdType.Decimal,
            DbType.Double or DbType.Single => TdType.Double, DbType.Date => TdType.Date, DbType.Time => TdType.Time,
            DbType.DateTime or DbType.DateTime2 or DbType.DateTimeOffset => TdType.Timestamp,
            DbType.Binary => TdType.VarByte, _ => TdType.VarChar
        };
    }

    public override object Value
    {
        get => value;
        set
        {
            this.value = value;
            if (!typeSet && value != null && !(value is DBNull))
            {
                tdType = ToTdType(value.GetType());
            }
        }
    }

    public override void ResetDbType()
    {
        tdType = TdType.VarChar;
        typeSet = false;
    }

    internal static TdType ToTdType(Type type) => new TdParameter
    {
        DbType = type == typeof(byte[]) ? DbType.Binary : type == typeof(TimeSpan) ? DbType.Time
            : Enum.TryParse(Type.GetTypeCode(type).ToString(), out DbType dbType) ? dbType : DbType.String
    }.TdType;
}

public sealed class TdParameterCollection : DbParameterCollection
{
    private readonly List<TdParameter> items = new();

    public new TdParameter this[int index] { get => items[index]; set => items[index] = value; }
    public override int Count => items.Count;
    public override object SyncRoot => items;

    public TdParameter Add(TdParameter parameter)
    {
        items.Add(parameter);
        return parameter;
    }

    public override int Add(object value)
    {
        items.Add((TdParameter)value);
        return items.Count - 1;
    }

    public override void AddRange(Array values)
    {
        foreach (object value in values)
        {
            Add(value);
        }
    }

    public override void Clear() => items.Clear();
    public override bool Contains(object value) => items.Contains(value as TdParameter);
    public override bool Contains(string value) => IndexOf(value) >= 0;
    public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
    public override IEnumerator GetEnumerator() => items.GetEnumerator();
    public override int IndexOf(object value) => items.IndexOf(value as TdParameter);
    public override int IndexOf(string parameterName) => items.FindIndex(p => p.ParameterName == parameterName);
    public override void Insert(int index, object value) => items.Insert(index, (TdParameter)value);
    public override void Remove(object value) => items.Remove((TdParameter)value);
    public override void RemoveAt(int index) => items.RemoveAt(index);
    public override void RemoveAt(string parameterName) => items.RemoveAt(IndexOf(parameterName));
    protected override DbParameter GetParameter(int index) => items[index];
    protected override DbParameter GetParameter(string parameterName) => items[IndexOf(parameterName)];
    protected override void SetParameter(int index, DbParameter value) => items[index] = (TdParameter)value;
    protected override void SetParameter(string parameterName, DbParameter value) =>
        items[IndexOf(parameterName)] = (TdParameter)value;
}
