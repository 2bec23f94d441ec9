// Stand-in for Toad's host services: plug-in loading (Quest.Toad.Loading), notifications, exceptions, settings, live cache, data filters.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Quest.FastData;
using Quest.Toad.Compatibility;
using Quest.Toad.Db;
using Quest.Toad.Trl;

namespace Quest.Toad.Loading
{
    public interface IAssemblyInit
    {
        InitSteps GetInitializationSteps { get; }
    }

    // Steps run in ascending order: Higher first, Low last.
    public enum InitPriority
    {
        Higher = 10,
        HIGH = 20,
        Two = 30,
        Three = 40,
        Low = 50
    }

    public interface IInitStep
    {
        InitPriority Priority { get; }
        void Execute();
    }

    public class InitStep : IInitStep
    {
        private readonly Action action;

        public InitStep(InitPriority priority, Action action)
        {
            Priority = priority;
            this.action = action;
        }

        public InitPriority Priority { get; }

        public void Execute() => action();
    }

    public class InitSteps : List<IInitStep>
    {
        public InitSteps(IEnumerable<IInitStep> steps) : base(steps)
        {
        }
    }
}

namespace Quest.Toad.Notification
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception) => Exception = exception;

        public Exception Exception { get; set; }
    }

    public interface IExceptionEventSink
    {
        void HandleException(object sender, ExceptionEventArgs args);

        // The exceptions the sink wants; null for all.
        Type HandledType { get; }
    }

    public static class NotificationManager
    {
        private static readonly List<IExceptionEventSink> sinks = new List<IExceptionEventSink>();

        public static void AddSubscriber(IExceptionEventSink sink)
        {
            lock (sinks)
                sinks.Add(sink);
        }

        public static void RemoveSubscriber(IExceptionEventSink sink)
        {
            lock (sinks)
                sinks.Remove(sink);
        }

        // Passes the exception to every subscribed sink; returns it as the sinks left it (possibly replaced).
        public static Exception HandleException(object sender, Exception exception)
        {
            IExceptionEventSink[] current;
            lock (sinks)
                current = sinks.ToArray();
            var args = new ExceptionEventArgs(exception);
            foreach (IExceptionEventSink sink in current)
            {
                if (sink.HandledType == null || sink.HandledType.IsInstanceOfType(args.Exception))
                    sink.HandleException(sender, args);
            }
            return args.Exception;
        }
    }
}

namespace Quest.Toad.Exceptions
{
    public class DatabaseException : Exception
    {
        public DatabaseException(string message, int errorCode, string sql, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
            Sql = sql;
        }

        public int ErrorCode { get; }
        public string Sql { get; }
    }

    public class DatabaseBulkException : DatabaseException
    {
        public DatabaseBulkException(string message, IConnection connection, FastTable table)
            : base(message, -1, null, null)
        {
            Connection = connection;
            Table = table;
        }

        public IConnection Connection { get; }
        public FastTable Table { get; }
    }

    // A message for the user rather than a failure.
    public class InformationException : Exception
    {
        public InformationException(Icon icon, string message) : base(message)
        {
            Icon = icon;
        }

        public Icon Icon { get; }
    }
}

namespace Quest.Toad.Settings
{
    // Settings of a module: one instance per type; deserialized field by field.
    [Serializable]
    public abstract class ModuleSettings
    {
        private static readonly Dictionary<Type, ModuleSettings> instances = new Dictionary<Type, ModuleSettings>();

        public static ModuleSettings GetInstance(Type type)
        {
            lock (instances)
            {
                ModuleSettings settings;
                if (!instances.TryGetValue(type, out settings))
                {
                    settings = (ModuleSettings)Activator.CreateInstance(type, true);
                    instances[type] = settings;
                }
                return settings;
            }
        }

        protected static void CustomDeserializer(object target, SerializationInfo info, StreamingContext context)
        {
            SettingsSerializer.Read(target, info);
        }
    }
}

namespace Quest.Toad.Compatibility
{
    // Reads settings by field name, so older or newer settings files still load (unknown names are skipped).
    public static class SettingsSerializer
    {
        public static void Read(object target, SerializationInfo info)
        {
            Dictionary<string, FieldInfo> fields = Fields(target.GetType()).GroupBy(f => f.Name).ToDictionary(g => g.Key, g => g.First());
            foreach (SerializationEntry entry in info)
            {
                FieldInfo field;
                if (fields.TryGetValue(entry.Name, out field) && (entry.Value == null || field.FieldType.IsInstanceOfType(entry.Value)))
                    field.SetValue(target, entry.Value);
            }
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsNotSerialized)
                        yield return field;
                }
            }
        }
    }
}

namespace Quest.Toad.Cache
{
    // Data loaded for a database object, kept with the node it belongs to.
    public class DBObjectLiveCache
    {
        public DBObjectLiveCache(ITrl trl, object data)
        {
        }
    }
}

namespace Quest.Toad.Filter
{
    public class FilterInfo
    {
        public virtual bool Unfiltered => true;
    }

    // A data filter: the query to run instead of the plain table query; CustomSql when the user wrote it.
    public class DataFilterInfo : FilterInfo
    {
        public string Sql { get; set; }
        public bool CustomSql { get; set; }

        public override bool Unfiltered => string.IsNullOrEmpty(Sql);
    }
}
