/*
 * Formats exceptions of type T through a supplied delegate; DetailedExceptionWriter keys
 * registrations by ExceptionType and walks base types to find one.
 */
using System;

namespace de.BrileTia.Core
{
	/// <summary>
	/// <see cref="IDetailedExceptionInfo"/> implementation providing a defined message function
	/// </summary>
	public class DetailedExceptioInfo<T> : IDetailedExceptionInfo where T : Exception
	{
		private Func<T, string> toMessage;

		/// <inheritdoc />
		public DetailedExceptioInfo(Func<T, string> toMessage)
		{
			this.toMessage = toMessage;
		}

		/// <inheritdoc />
		public Type ExceptionType
		{
			get{
				return typeof(T);
			}
		}

		/// <inheritdoc />
		public string ExceptionToString(Exception ex)
		{
			if (ex is T t)
			{
				return this.toMessage(t);
			}
			// Any exception that is not a T throws here; it does not fall back to the plain
			// message.
			throw new InvalidOperationException("Exception is not of type " + ex.GetType().FullName);
		}
	}
}
