/*
 * Turns Teradata provider errors into the application's generic database exception. The
 * constructor registers the instance with NotificationManager, HandleException inspects each
 * reported exception, and disposal or finalization unregisters it.
 */
using System;
using Quest.Toad.Notification;
using TdNetException=Teradata.Client.Provider.TdException;
using Quest.Toad.Exceptions;
using System.Reflection;

namespace Quest.Toad.Teradata
{
	class TeradataExceptionWrapper : IExceptionEventSink, IDisposable
	{
		public TeradataExceptionWrapper()
		{
			NotificationManager.AddSubscriber(this);
		}
		public static void Init()
		{
			new TeradataExceptionWrapper();
		}

		#region IExceptionEventSink Members
		
		public void HandleException(object sender, ExceptionEventArgs args)
		{
			Exception exception = args.Exception;

			// DB connection exceptions often come wrapped in reflection exceptions
            for (;
                exception is TargetInvocationException &&
                exception.InnerException != null;
                exception = exception.InnerException)
            {
            }
			
            // The type check uses the unwrapped exception, but the new DatabaseException receives
            // the original args.Exception, reflection wrapper included. For example, a
            // TargetInvocationException around a TdException is replaced by a DatabaseException
            // with -1 as its second argument.
            if (exception is TdNetException)
            {
                string msg = "Teradata exception";
                args.Exception = new DatabaseException(msg, -1, null, args.Exception);
            }
		}

		public Type HandledType
		{
			get
			{
				return null;
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~TeradataExceptionWrapper()
		{
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			NotificationManager.RemoveSubscriber(this);
		}

		#endregion
	}
}
