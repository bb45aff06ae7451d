/*
 * Collects exceptions into a stack of scoped error reports. Push creates a report that stays
 * Current until it is disposed. Try runs an action under the Current report, turning a thrown
 * exception into an Error entry. Reports must be disposed in reverse order of creation, because
 * each one restores the report that was Current when it was made. On disposal, collected errors go
 * to the report handler if there is one, else to the enclosing report, else to standard error,
 * with the report kept in Unhandled.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MoNo.Core
{
	public static class ErrorReport
	{
		public static IErrorReport Current { get; private set; }
		public static IErrorReport Unhandled { get; private set; }
		public static Action<IErrorReport> DefaultErrorReportHandler { get; set; }
		public static Action<Error> DefaultErrorHandler { get; set; }

		public static IErrorReport Push(object reporter)
		{
			return new ErrorReportImpl(reporter);
		}
		public static IErrorReport Push(object reporter, Action<IErrorReport> handler)
		{
			return new ErrorReportImpl(reporter, handler);
		}

		/// <summary>
		/// With no report pushed, the action runs unguarded and its exception reaches the caller.
		/// </summary>
		public static bool Try(object reporter, Action action)
		{
			if (Current != null) {
				return Current.Try(reporter, action);
			} else {
				action();
				return true;
			}
		}

		private class ErrorReportImpl : IErrorReport, IDisposable
		{
			public ErrorReportImpl(object reporter, Action<IErrorReport> reportHandler, Action<Error> errorHandler)
			{
				_reporter = reporter ?? typeof(ErrorReport);
				_reportHandler = reportHandler;
				_errorHandler = errorHandler;
				_parent = Current;
				Current = this;
			}
			public ErrorReportImpl(object reporter, Action<IErrorReport> reportHandler)
				: this(reporter, reportHandler, DefaultErrorHandler)
			{
			}
			public ErrorReportImpl(object reporter)
				: this(reporter, DefaultErrorReportHandler, DefaultErrorHandler)
			{
			}

			public object Reporter {
				get { return _reporter; }
			}
			public IEnumerable<Error> Errors {
				get { return _errors; }
			}
			public int ErrorCount {
				get { return _errors.Count; }
			}

			public bool Try(object reporter, Action action)
			{
				try {
					action();
					return true;
				} catch (Exception e) {
					Error error = new Error(reporter ?? _reporter, e);
					_errors.Add(error);
					if (_errorHandler != null) _errorHandler(error);
					return false;
				}
			}

			public void Dispose()
			{
				// Current is restored before the handler runs, so errors raised inside the handler
				// land in the enclosing report. Unhandled is cleared on every disposal.
				Current = _parent;
				Unhandled = null;
				if (_errors.Count > 0) {
					// A handler takes precedence. Without one, errors are appended to the parent
					// report, and the cast to ErrorReportImpl holds because Current only ever
					// holds instances of that type or null.
					if (_reportHandler != null) {
						_reportHandler(this);
					} else if (_parent != null) {
						((ErrorReportImpl)_parent)._errors.AddRange(_errors);
					} else {
						Unhandled = this;
						Console.Error.WriteLine(ToString());
					}
				}
			}

			public override string ToString()
			{
				if (ErrorCount == 0) {
					return string.Format("No errors @ \"{0}\"", Reporter);
				} else {
					StringBuilder sb = new StringBuilder();
					sb.AppendFormat("Errors @ \"{0}\" count = {1}\n", Reporter, ErrorCount);
					sb.AppendLine();
					foreach (Error e in Errors) {
						sb.AppendLine(e.ToString());
						sb.AppendLine();
					}
					return sb.ToString();
				}
			}

			private readonly object _reporter;
			private readonly Action<IErrorReport> _reportHandler;
			private readonly Action<Error> _errorHandler;
			private readonly List<Error> _errors = new List<Error>();
			private readonly IErrorReport _parent;
		}
	}
}
