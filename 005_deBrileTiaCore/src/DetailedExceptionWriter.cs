using System;
using System.Collections.Generic;
using System.Text;

namespace de.BrileTia.Core
{
	/// <summary>
	/// Helper to write Exceptions to a <see cref="string"/> in a detailed manner.
	/// </summary>
	public static class DetailedExceptionWriter
	{
		private class DefaultDetailedExceptionInfo : IDetailedExceptionInfo
		{
			public Type ExceptionType
			{
				get
				{
					return typeof(Exception);
				}
			}

			public string ExceptionToString(Exception ex)
			{
				return ex.Message;
			}
		}

		static DetailedExceptionWriter()
		{
			infos = new Dictionary<Type, IDetailedExceptionInfo>();
			Register<System.IO.FileNotFoundException>(e => String.IsNullOrEmpty(e.FileName) ? e.Message : (e.Message + " -> " + e.FileName));
			Register<ArgumentException>(e => e.Message + " param: " + e.ParamName);
			Register<ArgumentNullException>(e => e.Message + " param: " + e.ParamName);
			Register<ArgumentOutOfRangeException>(e => e.Message + " param: " + e.ParamName);
			Register<System.IO.FileLoadException>(e => e.Message + " file: " + e.FileName + " fusionLog: " + e.FusionLog);
		}

		private static Dictionary<Type, IDetailedExceptionInfo> infos;

		/// <summary>
		/// Finds the info for a specified type. Returns a info that shows only the message when there is no info by a given type.
		/// </summary>
		/// <returns>The info.</returns>
		/// <param name="type">Type.</param>
		public static IDetailedExceptionInfo FindInfo(Type type)
		{
			// Walks up the base types until Exception, so the closest registered ancestor is used;
			// Exception itself is never looked up.
			for (; type != typeof(Exception); type = type.BaseType)
			{
				IDetailedExceptionInfo info;
				if (infos.TryGetValue(type, out info))
				{
					return info;
				}
			}
			//Returns info that shows only the message
			return new DefaultDetailedExceptionInfo();
		}

		/// <inheritdoc cref="FindInfo"/>
		public static string GetMessage(Exception ex)
		{
			return FindInfo(ex.GetType()).ExceptionToString(ex);
		}

		/// <inheritdoc cref="Register(IDetailedExceptionInfo)"/>
		public static void Register<T>(Func<T, string> toString) where T : Exception
		{
			DetailedExceptionWriter.Register(new DetailedExceptioInfo<T>(toString));
		}

		/// <summary>
		/// Registers a new type for an <see cref="Exception"/>.
		/// this implementation will override the method for child types.
		/// </summary>
		public static void Register(IDetailedExceptionInfo info)
		{
			// Registering the same type again replaces the earlier formatter.
			if (!infos.ContainsKey(info.ExceptionType))
			{
				infos.Add(info.ExceptionType, info);
			}
			else
			{
				infos[info.ExceptionType] = info;
			}
		}

		/// <summary>
		/// Returns a detailed <see cref="Exception.ToString"/> 
		/// </summary>
		public static String ToString(System.Exception ex)
		{
			StringBuilder sb = new StringBuilder();
			ToString(ex, sb, 0);
			return sb.ToString();
		}

		private static void ToString(System.Exception ex, StringBuilder sb, int level)
		{
			sb.Append(ex.GetType().FullName);
			sb.Append(": ");
			sb.AppendLine(DetailedExceptionWriter.GetMessage(ex));
			// The inner exception is printed before the outer stack trace, one indent level
			// deeper.
			if (ex.InnerException != null)
			{
				sb.WriteIndents(level);
				sb.Append("---> ");
				ToString(ex.InnerException, sb, level + 1);
			}
			WriteStackTrace(sb, ex, level);
		}

		private static void WriteStackTrace(StringBuilder sb, Exception ex, int level)
		{
			var stackTrace = new System.Diagnostics.StackTrace(ex, true).ToString();
			if (String.IsNullOrWhiteSpace(stackTrace))
			{
				return;
			}
			sb.WriteIndents(level);
			unsafe
			{
				fixed (char* cPtr = stackTrace)
				{
					//Add indents and remove whitespaces
					var end = cPtr + stackTrace.Length;
					bool checkIsWhiteSpace = true;
					for (var start = cPtr; start < end; start++)
					{
						// Leading spaces of each frame line are dropped and replaced by this
						// writer's own indentation.
						if(checkIsWhiteSpace){
							if(*start == ' '){
								continue;
							}
							checkIsWhiteSpace = false;
						}
						// Carriage returns are dropped so only '\n' decides line breaks and output
						// uses Environment.NewLine.
						if(*start == '\r'){
							continue;
						}
						if (*start == '\n')
						{
							sb.AppendLine();
							// No indent is written after the final newline, so no trailing
							// indentation is left behind.
							if (start + 1 < end)
								sb.WriteIndents(level);
							checkIsWhiteSpace = true;
						}
						else
						{
							sb.Append(*start);
						}
					}
				}
			}
		}
	}
}
