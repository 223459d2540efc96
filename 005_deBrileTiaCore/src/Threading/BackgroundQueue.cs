/*
 * Runs work items on a fixed set of background threads, and adds small helpers for STA threads,
 * number-aware string ordering, reversible password encoding, boxed text output and joined output.
 * A BackgroundQueue subclass supplies the storage. Add, Override, Update and the pool's Released
 * event signal one coordinator thread, which takes an item only when a worker is free and hands it
 * to that worker together with its pool handle. Each worker thread waits on its own event, runs
 * the item with a fresh progress object, then clears the work and gives up its pool handle. Worker
 * state is guarded by a reentrant spin lock, because the stop hook runs while that lock is held.
 */
#define TRACE
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using de.BrileTia.Core.Collection;

namespace de.BrileTia.Core.Threading
{
	public static class TaskHelper
	{
		/// <summary>
		/// Wraps the action in a function that returns null, so both overloads share one thread and
		/// one completion path; the task faults with whatever the action throws.
		/// </summary>
		public static Task ExecuteInSTAThread(Action act)
		{
			return ExecuteInSTAThread<object>(() =>
			{
				act();
				return null;
			});
		}

		/// <summary>
		/// Runs the function on a new single-threaded-apartment thread and completes the returned
		/// task from that thread; the caller is not blocked and must await or wait on the task to
		/// see the result.
		/// </summary>
		public static Task<T> ExecuteInSTAThread<T>(this Func<T> act)
		{
			TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();

			Thread thread = new Thread(() =>
			{
				try
				{
					var t = act();
					tcs.TrySetResult(t);

					// Shuts down this thread's WPF dispatcher after the result is set, creating
					// one first if the function made none; if this throws, the task is already
					// complete, so TrySetException in the catch changes nothing.
					System.Windows.Threading.Dispatcher.CurrentDispatcher.InvokeShutdown();
				}
				catch (Exception ex)
				{
					tcs.TrySetException(ex);
				}
			});

			thread.SetApartmentState(ApartmentState.STA);
			// A background thread, so a function that never returns does not keep the process
			// alive.
			thread.IsBackground = true;
			thread.Start();

			return tcs.Task;
		}
	}
}

namespace de.BrileTia.Core.Text
{
	/// <summary>
	/// Orders strings that start with a number after strings that don't, and orders two number-led
	/// strings by numeric value before their remaining text.
	/// </summary>
	public class AdvancedStringComparer : IComparer<string>
	{
		public static readonly AdvancedStringComparer Instance = new AdvancedStringComparer();

		public int Compare(string a, string b)
		{
			// ParseNumber advances these positions past any leading number it reads; a position
			// still at 0 means no number was read.
			int posDiffStartA = 0, posDiffStartB = 0;

			// get possible numbers
			var numberA = Core.Parser.ParserHelpers.ParseNumber(a, ref posDiffStartA);
			var numberB = Core.Parser.ParserHelpers.ParseNumber(b, ref posDiffStartB);

			bool isNumberA = posDiffStartA > 0;
			bool isNumberB = posDiffStartB > 0;

			// When a number is read from the first string but not the second, the first is
			// greater, whatever the characters.
			if (isNumberA && !isNumberB)
				return 1;
			if (!isNumberA && isNumberB)
				return -1;
			if (isNumberA && isNumberB)
			{
				// Example: if 10 is read from "10a" and 9 from "9b", the result is positive,
				// whereas a plain character comparison would place "10a" first.
				var compareNumber = numberA.CompareTo(numberB);
				if (compareNumber == 0)
				{
					// When the values tie, only the text after each number is compared, so the
					// digits themselves are never compared as text.
					var restOfA = a.Substring(posDiffStartA);
					var restOfB = b.Substring(posDiffStartB);
					return string.Compare(restOfA, restOfB);
				}
				return compareNumber;
			}

			// Neither string starts with a number, so the whole strings get a plain
			// culture-sensitive comparison.
			return string.Compare(a, b);
		}
	}

	/// <summary>
	/// Makes a lazily read string sortable with AdvancedStringComparer; the getter runs again on
	/// every comparison or conversion, so the order follows the string's current value.
	/// </summary>
	public class AdvancedStringComparerProxy : IComparable<string>, IComparable
	{
		private readonly Func<string> _getString;

		public AdvancedStringComparerProxy(Func<string> getString)
		{
			_getString = getString;
		}

		public string String => _getString();

		public static implicit operator string(AdvancedStringComparerProxy proxy)
		{
			return proxy.String;
		}

		public int CompareTo(string other)
		{
			return AdvancedStringComparer.Instance.Compare(String, other);
		}

		/// <summary>
		/// Accepts a string or another proxy; null and any other object return 1, placing this
		/// proxy after them.
		/// </summary>
		public int CompareTo(object obj)
		{
			var str = obj as string;
			if (str != null)
				return CompareTo(str);
			var proxy = obj as AdvancedStringComparerProxy;
			if (proxy != null)
				return CompareTo(proxy.String);
			return 1;
		}
	}
}

namespace de.BrileTia.Core.Security
{
	/// <summary>
	/// Encodes a string by taking its UTF-16 bytes, inverting every bit and Base64-encoding the
	/// result; Decrypt runs the same steps in reverse order.
	/// </summary>
	public static class PasswordEncrypter
	{
		public static string Decrypt(this string str)
		{
			// Convert.FromBase64String throws FormatException for text that is not valid Base64.
			var bytes = Convert.FromBase64String(str);
			// Inverting a byte twice restores it, so the same routine serves both directions.
			FlipBits(bytes);
			return Encoding.Unicode.GetString(bytes);
		}

		public static string Encrypt(this string str)
		{
			// Example: "A" gives the bytes 0x41 0x00, which invert to 0xBE 0xFF and encode as
			// "vv8=".
			var bytes = Encoding.Unicode.GetBytes(str);
			FlipBits(bytes);
			return Convert.ToBase64String(bytes);
		}

		/// <summary>
		/// Applies ~ to each byte in place, so the array passed in is changed.
		/// </summary>
		private static void FlipBits(byte[] arr)
		{
			for (int i = 0; i < arr.Length; i++)
			{
				arr[i] = (byte) ~arr[i];
			}
		}
	}

	/// <summary>
	/// Produces a repeatable password for an index by replaying the same seeded Random sequence
	/// from its start on every call.
	/// </summary>
	public static class OneTimePassword
	{
		public const int Length = 5;

		public static readonly string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		public static readonly int Seed = "Selritia".GetHashCode();

		public static string GeneratePassword(int index)
		{
			var sb = new StringBuilder(6);
			// A new Random with the fixed seed on each call makes the result depend only on the
			// seed and the index, not on earlier calls.
			Random rand = new Random(Seed);
			// Each password consumes Length draws, so skipping index × Length draws lands on the
			// index-th block of five; index 3 discards 15 values first, and the cost grows with
			// the index.
			GoToIndex(rand, index);
			for (int i = 0; i < Length; i++)
			{
				// The upper bound is exclusive, giving positions 0 to 61 in the 62-character set.
				var randnum = rand.Next(0, Chars.Length);
				var c = Chars[randnum];
				sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// A zero or negative index skips nothing and yields the first block.
		/// </summary>
		private static void GoToIndex(Random rand, int index)
		{
			for (int i = 0; i < index; i++)
				for (int j = 0; j < Length; j++)
					rand.Next();
		}
	}
	public static class LSPassword
	{
		/// <summary>
		/// True only for an exact, case-sensitive match with the fixed string.
		/// </summary>
		public static bool IsLSPassword(string str)
		{
			return str == "<MASTER_PASSWORD>";
		}
	}
}

namespace de.BrileTia.Core.Text
{
	/// <summary>
	/// Writes text and an optional key/value table inside a box of border characters, wrapping
	/// words to fit the box width.
	/// </summary>
	public static class HeaderBox
	{
		/// <summary>
		/// One piece of text to print, with a flag telling whether a space may follow it; a piece
		/// split off after punctuation is joined directly to the next piece.
		/// </summary>
		private class Word
		{
			public Word(StringBuilder sb) : this(sb, true) { }

			public Word(StringBuilder sb, bool addTrailingSpace)
			{
				String = sb.ToString();
				AddTrailingSpace = addTrailingSpace;
			}

			public bool AddTrailingSpace { get; }

			public string String { get; }
		}
		/// <summary>
		/// maxWith is the full row width including both borders: each row is a border, bodyWidth +
		/// 2 inner characters and a border, so the default 100 gives a bodyWidth of 96 and 98 inner
		/// characters.
		/// </summary>
		public static void WriteHeaderBox(this TextWriter writer, string text, BorderCharacters borderChars = null, int maxWith = 100, Dictionary<string, string> table = null)
		{
			if (writer == null)
				throw new ArgumentNullException(nameof(writer));
			if (borderChars == null)
				borderChars = BorderCharacters.Default;
			int bodyWidth = maxWith - 4;

			writer.Write(borderChars.CornerTopLeft);
			writer.WriteRepeat(bodyWidth + 2, borderChars.TopBottom.ToString());
			writer.WriteLine(borderChars.CornerTopRight);

			// The text block is skipped for null or empty text; otherwise it follows a blank row
			// and starts at the first body column.
			if (!string.IsNullOrEmpty(text))
			{
				AppendEmptyRow(writer, borderChars, bodyWidth);

				WriteText(writer, text, borderChars, bodyWidth, 0, true);
			}


			// The table follows a blank row; keys are padded to the longest key so that all values
			// start in the same column.
			if (!table.IsEmpty())
			{
				AppendEmptyRow(writer, borderChars, bodyWidth);

				int maxKeyLength = 0;
				foreach (var item in table)
				{
					if (item.Key.Length > maxKeyLength)
						maxKeyLength = item.Key.Length;
				}

				foreach (var item in table)
				{
					writer.Write(borderChars.LeftRight);
					writer.Write(' ');
					writer.Write(item.Key);
					writer.Write(':');

					// Example: keys "Id" and "Name" give a maxKeyLength of 4, so the "Id" row gets
					// 3 spaces; both rows then hold 7 characters after the border, which equals
					// the leftPadding of 6 plus the one space used on continuation rows.
					var spaceLength = maxKeyLength - item.Key.Length + 1;
					writer.WriteRepeat(spaceLength, " ");

					// Passes false because this row's border and key are already written; only
					// wrapped continuation rows get a fresh border and padding.
					WriteText(writer, item.Value, borderChars, bodyWidth, maxKeyLength + 2, false);


				}
			}

			// A blank row always comes before the bottom border, even when both sections were
			// skipped.
			AppendEmptyRow(writer, borderChars, bodyWidth);

			writer.Write(borderChars.CornerBottomLeft);
			writer.WriteRepeat(bodyWidth + 2, borderChars.TopBottom.ToString());
			writer.WriteLine(borderChars.CornerBottomRight);
		}

		/// <summary>
		/// A row with only the side borders and bodyWidth + 2 spaces, the same width as the text
		/// rows.
		/// </summary>
		private static void AppendEmptyRow(TextWriter writer, BorderCharacters chars, int bodyWidth)
		{
			writer.Write(chars.LeftRight);
			writer.WriteRepeat(bodyWidth + 2, " ");
			writer.WriteLine(chars.LeftRight);
		}

		/// <summary>
		/// Splits the text into lines at CR, LF or CRLF and each line into words; the result always
		/// holds at least one line, which is empty for null or empty text.
		/// </summary>
		private static List<List<Word>> SplitTextToSingleWords(string text)
		{
			var lines = new List<List<Word>>();
			var currentLine = new List<Word>();
			lines.Add(currentLine);
			if (string.IsNullOrEmpty(text))
				return lines;

			var currentWord = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				var c = text[i];
				if (c == '\r' || c == '\n')
				{
					// CRLF counts as one break; a lone CR or LF also ends the line.
					if (c == '\r' && text.Length > i + 1 && text[i + 1] == '\n')
						i++;

					// The pending word is added even when it is empty, so a line that ends right
					// after a space gets an empty word.
					currentLine.Add(new Word(currentWord));
					currentWord.Clear();

					currentLine = new List<Word>();
					lines.Add(currentLine);
				}
				else if (char.IsWhiteSpace(c))
				{
					currentLine.Add(new Word(currentWord));
					currentWord.Clear();
				}
				else if (!char.IsLetterOrDigit(c) && text.Length > i + 1 && !char.IsWhiteSpace(text[i + 1]))
				{
					// A punctuation or symbol character directly followed by a non-space ends a
					// word that has no trailing space, so "foo/bar" becomes "foo/" and "bar" and
					// can wrap after the slash without a space being inserted.
					currentWord.Append(c);
					currentLine.Add(new Word(currentWord, false));
					currentWord.Clear();
				}
				else
					currentWord.Append(c);
			}
			if (currentWord.Length > 0)
				currentLine.Add(new Word(currentWord));
			return lines;
		}

		/// <summary>
		/// Writes the lines as box rows; each row is closed with padding so it holds bodyWidth + 2
		/// characters between the borders.
		/// </summary>
		private static void WriteText(TextWriter writer, string text, BorderCharacters borderChars, int bodyWidth, int leftPadding, bool writeStartOfFirstLine)
		{
			var lines = SplitTextToSingleWords(text);

			bool isFirstLine = true;
			foreach (var line in lines)
			{
				// A row starts with the border plus leftPadding + 1 spaces; the first line skips
				// this when the caller has already written the start of that row.
				if (writeStartOfFirstLine || (!writeStartOfFirstLine && !isFirstLine))
				{
					writer.Write(borderChars.LeftRight);
					writer.WriteRepeat(leftPadding + 1, " ");
				}
				isFirstLine = false;

				// The width left for words after the padding, e.g. 96 − 6 = 90 for a table whose
				// longest key has 4 characters.
				var maxColumnWidth = bodyWidth - leftPadding;
				var columWidthLeft = maxColumnWidth;
				foreach (var word in line)
				{
					// A word that does not fit in the remaining width closes this row with padding
					// and continues on a new row with the same indentation.
					if (columWidthLeft - word.String.Length < 0)
					{
						writer.WriteRepeat(columWidthLeft + 1, " ");
						writer.WriteLine(borderChars.LeftRight);

						writer.Write(borderChars.LeftRight);
						writer.WriteRepeat(leftPadding + 1, " ");
						columWidthLeft = maxColumnWidth;
					}

					writer.Write(word.String);
					columWidthLeft -= word.String.Length;

					// The space is written only when a column is left, so a word that ends exactly
					// at the edge gets none and the closing padding still fits.
					if (columWidthLeft > 0 && word.AddTrailingSpace)
					{
						writer.Write(' ');
						columWidthLeft--;
					}
				}

				// Pads the rest of the row plus the one spare column before the right border:
				// leftPadding + 1 + used + remaining + 1 adds up to bodyWidth + 2.
				writer.WriteRepeat(columWidthLeft + 1, " ");
				writer.WriteLine(borderChars.LeftRight);
			}
		}
	}

	/// <summary>
	/// Characters for the box's sides and corners; the constructors chain, so passing fewer
	/// arguments reuses one character for several positions.
	/// </summary>
	public sealed class BorderCharacters
	{
		public BorderCharacters(char allChars) : this(allChars, allChars, allChars, allChars, allChars, allChars) { }

		public BorderCharacters(char allSides, char cornerTopLeft, char cornerTopRight, char cornerBottomLeft, char cornerBottomRight) : this(allSides, allSides, cornerTopLeft, cornerTopRight, cornerBottomLeft, cornerBottomRight) { }

		public BorderCharacters(char topBottom, char leftRight, char cornerTopLeft, char cornerTopRight, char cornerBottomLeft, char cornerBottomRight)
		{
			TopBottom = topBottom;
			LeftRight = leftRight;
			CornerTopLeft = cornerTopLeft;
			CornerTopRight = cornerTopRight;
			CornerBottomLeft = cornerBottomLeft;
			CornerBottomRight = cornerBottomRight;
		}

		/// <summary>
		/// Returns a new instance on each read, so changing its settable properties affects no
		/// other caller.
		/// </summary>
		public static BorderCharacters Default => new BorderCharacters('*');

		public static BorderCharacters SourceCodeComment => new BorderCharacters('*', '/', '*', '*', '/');

		public char CornerBottomLeft { get; set; }

		public char CornerBottomRight { get; set; }

		public char CornerTopLeft { get; set; }

		public char CornerTopRight { get; set; }

		public char LeftRight { get; set; }

		public char TopBottom { get; set; }
	}

	public static class JoinHelper
	{
		/// <summary>
		/// Joins a list of values. For each value writeValue will be called and after each element except the last, WriteSeparator will be called.
		/// </summary>
		/// <param name="list"></param>
		/// <param name="writeSeparator"></param>
		/// <param name="writeValue"></param>
		public static void Join(IEnumerable list, Action writeSeparator, Action<object> writeValue)
		{
			if (list == null)
				throw new ArgumentNullException(nameof(list));
			if (writeSeparator == null)
				throw new ArgumentNullException(nameof(writeSeparator));
			if (writeValue == null)
				throw new ArgumentNullException(nameof(writeValue));

			// The enumerator is driven by hand so that the first element is written without a
			// separator; for A, B, C the calls are value A, separator, value B, separator, value
			// C, and nothing is called for an empty list.
			var enm = list.GetEnumerator();
			try
			{
				if (!enm.MoveNext())
					return;
				writeValue(enm.Current);

				while (enm.MoveNext())
				{
					writeSeparator?.Invoke();
					writeValue(enm.Current);
				}
			}
			finally
			{
				// Runs even when a callback throws, so TryDispose is reached on every exit path.
				enm.TryDispose();
			}
		}

		/// <summary>
		/// Joins a list of values. For each value writeValue will be called and after each element except the last, WriteSeparator will be called.
		/// </summary>
		/// <param name="list"></param>
		/// <param name="writeSeparator"></param>
		/// <param name="writeValue"></param>
		public static void Join<T>(IEnumerable<T> list, Action writeSeparator, Action<T> writeValue)
		{
			if (writeValue == null)
				throw new ArgumentNullException(nameof(writeValue));

			// Reuses the untyped loop by casting each element back to T; a null list is rejected
			// there.
			Join((IEnumerable)list, writeSeparator, o => writeValue((T)o));
		}

		/// <summary>
		/// Joins a list of values. For each value writeValue will be called and after each element except the last, WriteSeparator will be called.
		/// </summary>
		/// <param name="list"></param>
		/// <param name="writeSeparator"></param>
		/// <param name="writeValue"></param>
		public static void Join<T>(Action writeSeparator, Action<T> writeValue, params T[] list)
		{
			// Lets values be passed inline; the array goes to the IEnumerable<T> overload.
			Join(list, writeSeparator, writeValue);
		}
	}
}

namespace de.BrileTia.Core.Threading
{
	/// <summary>
	/// Owns one thread that sleeps on its event until SetWork supplies an item, runs that item and
	/// then clears it; the fields that both threads touch are read and written under workerLock.
	/// </summary>
	internal class BackgroundQueueWorker : IDisposable, IBackgroundQueueWorker
	{
		private readonly LSSpinLock workerLock = new LSSpinLock();
		private readonly Thread thread;
		private readonly AutoResetEvent waitHandle;

		/// <summary>
		/// The pool handle for the current assignment; disposing it in ClearWork ends this worker's
		/// hold on its pool slot.
		/// </summary>
		private PoolItemHandle<IBackgroundQueueWorker> currentWorkPoolItem;
		private BackgroundQueueWorkerProgress _CurrentProgress;
		private bool _IsDisposed;
		private bool _IsWorking;
		private IWorkItem _WorkItem;

		public BackgroundQueueWorker(BackgroundQueue queue, string workerName)
		{
			this.Queue = queue;
			this.Name = workerName;

			// An auto-reset event, so each Set wakes the thread for one WaitOne, and a Set that
			// arrives with no waiter stays pending until the next wait.
			this.waitHandle = new AutoResetEvent(false);

			this.thread = new Thread(ThreadEntry);
			this.thread.Name = Name;
			this.thread.Start();
		}

		public BackgroundQueueWorkerProgress CurrentProgress
		{
			get
			{
				using (workerLock.Lock())
				{
					return _CurrentProgress;
				}
			}
		}

		public bool IsDisposed
		{
			get
			{
				using (workerLock.Lock())
				{
					return _IsDisposed;
				}
			}
		}

		public bool IsWorking
		{
			get
			{
				using (workerLock.Lock())
				{
					return _IsWorking;
				}
			}
		}

		public string Name { get; }

		public BackgroundQueue Queue { get; }

		public IWorkItem WorkItem
		{
			get
			{
				using (workerLock.Lock())
				{
					return _WorkItem;
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Called by the coordinator with the handle it took from the pool; any earlier assignment
		/// is cleared first.
		/// </summary>
		public void SetWork(BackgroundQueueWorkerPoolItemHandle workerPoolItem, IWorkItem item)
		{
			ClearWork();

			using (workerLock.Lock())
			{
				// A disposed worker will never run the item, so the handle and the item are
				// disposed here instead of being kept.
				if (_IsDisposed)
				{
					workerPoolItem.TryDispose();
					item.TryDispose();
					return;
				}
				_WorkItem = item;
				currentWorkPoolItem = workerPoolItem;
				_CurrentProgress = new BackgroundQueueWorkerProgress(this);
				_IsWorking = true;
				// Signalled inside the lock after all fields are set, so the snapshot taken by the
				// woken thread sees the complete assignment.
				waitHandle.Set();
			}
		}

		/// <summary>
		/// The flag is set under the lock and only once, so a second call returns immediately.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			using (workerLock.Lock())
			{
				if (_IsDisposed)
					return;
				_IsDisposed = true;
			}

			ClearWork();

			// Keeps signalling until the thread ends, because the thread may be waiting, about to
			// wait or still running an item; Dispose therefore blocks until the current item
			// returns.
			SpinWait spinner = new SpinWait();
			while (thread.IsAlive)
			{
				waitHandle.Set();
				spinner.SpinOnce();
			}

			// Disposed only after the thread is gone, so no WaitOne or Set runs on a disposed
			// handle.
			waitHandle.Dispose();
		}

		/// <summary>
		/// Ends the current assignment; a worker that is not working is left unchanged, so calls
		/// after the first do nothing.
		/// </summary>
		private void ClearWork()
		{
			using (workerLock.Lock())
			{
				if (!_IsWorking)
					return;

				// The stop hook runs before the item is disposed and while workerLock is held, so
				// a hook that reads this worker's properties re-enters the lock on the same
				// thread.
				if (_WorkItem != null && _CurrentProgress != null)
					Queue.InternalOnStoppingWorker(this, _WorkItem, _CurrentProgress);

				_WorkItem.TryDispose();
				_WorkItem = null;
				// Cancelling makes IsCanceled true for any code still holding this progress
				// object.
				_CurrentProgress?.Cancel();
				_CurrentProgress = null;
				// Disposing the handle gives up the pool slot; the queue wakes its coordinator
				// when the pool raises Released.
				currentWorkPoolItem?.Dispose();
				_IsWorking = false;
			}
		}

		private void ThreadEntry()
		{
			Queue.TraceSource.TraceInformation("{0}: Started worker Thread!", Name);
			while (!IsDisposed)
			{
				Queue.TraceSource.TraceInformation("{0}: Waiting for work...", Name);

				waitHandle.WaitOne();
				if (IsDisposed)
					break;

				Queue.TraceSource.TraceInformation("{0}: Starting work... ", Name);

				// Item and progress are copied under the lock and used outside it, so the lock is
				// not held while the item runs and SetWork and property reads are not blocked in
				// the meantime.
				IWorkItem currentWorkLocal;
				BackgroundQueueWorkerProgress currentProgressLocal;
				using (workerLock.Lock())
				{
					currentWorkLocal = _WorkItem;
					currentProgressLocal = _CurrentProgress;
				}

				try
				{
					if (currentWorkLocal != null && currentProgressLocal != null)
					{
						Queue.InternalOnStartedWorker(this, currentWorkLocal, currentProgressLocal);

						currentWorkLocal.Execute(Queue, currentProgressLocal);
					}

					// Clearing gives the pool slot back; without it the coordinator would never
					// count this worker as free again.
					ClearWork();
				}
				catch (Exception ex)
				{
					// When OnWorkFailed returns false, which is the default, the exception is
					// wrapped and rethrown on this worker thread, where nothing catches it;
					// returning true clears the work and keeps the thread looping.
					if (!Queue.InternalOnWorkFailed(this, currentWorkLocal, currentProgressLocal, ex))
						throw new AggregateException(
							$"Work failed! {ex.Message} Worker: {Queue.GetType()}; WorkItem: {(currentWorkLocal?.GetType()?.ToString() ?? "{null}")}",
							ex);

					ClearWork();
				}

				Queue.TraceSource.TraceInformation("{0}: Done!", Name);
			}

			Queue.TraceSource.TraceInformation("{0}: Stopped worker Thread!", Name);
		}
	}

	/// <summary>
	/// Base for queues whose storage is supplied by subclasses through four abstract methods; the
	/// coordinator thread pulls the work, and callers never push an item to a worker directly.
	/// </summary>
	public abstract class BackgroundQueue : IDisposable
	{
		/// <summary>
		/// Set how often the queue shall check to find new work when the queue is idle.
		/// How often the queue will check for new work when the queue is idle and 
		/// no changes occurs is determined by this value.
		/// This check is additional to the automatically behavior.
		/// </summary>
		public const int DefaultCoordinatorTimeoutMs = 1000;

		/// <summary>
		/// Timeout in milliseconds for the coordinator's first wait; that wait also ends as soon as
		/// the event is signalled.
		/// </summary>
		public const int DefaultInitialCoordinatorDelayMs = 10000;

		private readonly Thread coordinatorThread;

		private readonly int coordinatorTimeoutMs;

		private readonly AutoResetEvent coordinatorWaitHandle;

		private readonly int initialCoordinatorDelayMs;

		private readonly BackgroundQueueWorkerPool workerPool;

		/// <summary>
		/// Holds a CTState value as an int so it can be changed with Interlocked.CompareExchange.
		/// </summary>
		private int state;

		public BackgroundQueue(int workerThreadCount, string queueThreadNamePrefix = null, int initialCoordinatorDelayMs = DefaultInitialCoordinatorDelayMs, int coordinatorTimeoutMs = DefaultCoordinatorTimeoutMs)
		{
			// Example: a MemoryBackgroundQueue with no prefix gets threads named
			// "MemoryBackgroundQueue - Coordinator" and "MemoryBackgroundQueue - 0. Worker".
			ThreadNamePrefix = (queueThreadNamePrefix ?? GetType().Name) + " - ";

			if (0 >= workerThreadCount)
				throw new ArgumentOutOfRangeException(nameof(workerThreadCount), "workerThreadCount must be `workerThreadCount > 0`!");
			if (0 > initialCoordinatorDelayMs)
				throw new ArgumentOutOfRangeException(nameof(initialCoordinatorDelayMs), "initialCoordinatorDelayMs must be 'initialCoordinatorDelayMs >= 0'!");
			if (0 >= coordinatorTimeoutMs)
				throw new ArgumentOutOfRangeException(nameof(coordinatorTimeoutMs), "coordinatorTimeoutMs must be 'coordinatorTimeoutMs > 0'!");

			this.initialCoordinatorDelayMs = initialCoordinatorDelayMs;
			this.coordinatorTimeoutMs = coordinatorTimeoutMs;

			TraceSource = new TraceSource(ThreadNamePrefix ?? "BackgroundQueue");

			// The worker threads start here, before the coordinator, so every worker exists when
			// the coordinator first checks the pool.
			workerPool = MakeWorkerPool(workerThreadCount, ThreadNamePrefix);
			workerPool.Released += WorkerPool_Released;

			// Created signalled, so the coordinator's first wait returns at once and checks for
			// work right away.
			coordinatorWaitHandle = new AutoResetEvent(true);

			coordinatorThread = new Thread(CoordinatorEntry);
			coordinatorThread.Name = ThreadNamePrefix + "Coordinator";
			coordinatorThread.Start();

			// Blocks the constructor in 100 ms steps until the coordinator thread has left
			// NotRunning, so the coordinator loop has started by the time the constructor returns.
			while (state == (int)CTState.NotRunning)
				Task.Delay(100).Wait();
		}

		public IEnumerable<IBackgroundQueueWorker> BackgroundWorker => workerPool.BackgroundWorker;

		public string ThreadNamePrefix { get; }

		public TraceSource TraceSource { get; }

		public int WorkerThreadCount => workerPool.TotalItemsCount;

		/// <summary>
		/// Add an item to the queue.
		/// </summary>
		/// <param name="item"></param>
		/// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c>.</exception>
		public void Add(IWorkItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			// The item goes to storage before the signal, so the coordinator never wakes before
			// the item can be found.
			SaveWorkItemToStorage(item);
			TraceSource.TraceInformation("Added " + item?.ToString(), Thread.CurrentThread.Name ?? Thread.CurrentThread.ManagedThreadId.ToString());
			coordinatorWaitHandle.Set();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Updates an already added work item e.g. with a modified Name value.
		/// This value will not be used to select the target row.Instead the internal item id column will be used.
		/// If no matching row is found nothing will be updated.
		/// </summary>
		/// <param name="item"></param>
		/// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c>.</exception>
		public void Override(IWorkItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			UpdateWorkItemInStorage(item);
			coordinatorWaitHandle.Set();
		}

		/// <summary>
		/// Removes a not Running item from the work table.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c>.</exception>
		public void Remove(IWorkItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			// No signal here, since removing work never gives the coordinator anything new to
			// start.
			RemoveWorkItemFromStorage(item);
		}

		/// <summary>
		/// Forces the queue to recheck if something is to be done.
		/// This is not required, the queue automatically checks for work when something changes
		/// or an error occures. This method can be used to just check once.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void Update()
		{
			coordinatorWaitHandle.Set();
		}

		protected virtual void Dispose(bool disposing)
		{
			// Setting Disposed makes the coordinator's Running checks fail, so it leaves its loop
			// after the wake-up below.
			if (state == (int)CTState.Disposed)
				return;
			state = (int)CTState.Disposed;

			workerPool.Dispose();

			// Wakes the coordinator so it exits now instead of after its timeout.
			coordinatorWaitHandle.Set();
		}

		protected abstract void RemoveWorkItemFromStorage(IWorkItem item);

		protected abstract void SaveWorkItemToStorage(IWorkItem item);

		/// <summary>
		/// Occures if no work item could be found because all where locked or processed already.
		/// This event will only occure once. All following calles of this method occures if the 
		/// coordinator wait timeout runs out. In such case the event occures again.
		/// </summary>
		protected virtual void OnNoWork()
		{
		}

		/// <summary>
		/// Occures if the queue checked for a worker but no one was available.
		/// </summary>
		protected virtual void OnNoWorkerAvailable()
		{
		}

		/// <summary>
		/// Occures after the work is assigned and the worker is about to start.
		/// If the work is skipped OnSkippedWorker will be called with this item.
		/// If the work fails OnWorkFailed will be called with this item.
		/// </summary>
		protected virtual void OnStartedWorker(IBackgroundQueueWorker worker, IWorkItem item, IProgress progress)
		{
		}

		protected virtual void OnStartingWorker(IBackgroundQueueWorker worker, IWorkItem work)
		{
		}

		protected virtual void OnStoppingWorker(IBackgroundQueueWorker worker, IWorkItem work, IProgress progress)
		{
		}

		protected virtual bool OnWorkFailed(IBackgroundQueueWorker worker, IWorkItem work, IProgress progress, Exception exception)
		{
			return false;
		}

		protected abstract bool TryGetNextWorkItem(out IWorkItem item);

		protected abstract void UpdateWorkItemInStorage(IWorkItem item);

		/// <summary>
		/// Atomically sets newState if the current value equals compare and reports whether it did;
		/// with equal arguments it is an atomic test for that state.
		/// </summary>
		private bool CompareExchangeState(CTState compare, CTState newState)
		{
			return Interlocked.CompareExchange(ref state, (int)newState, (int)compare) == (int)compare;
		}

		private void CoordinatorEntry(object obj)
		{
			CompareExchangeState(CTState.NotRunning, CTState.FirstRun);

			while (true)
			{
				int delayms;
				// FirstRun becomes Running on the first pass only, which selects
				// initialCoordinatorDelayMs; later passes use coordinatorTimeoutMs, and any other
				// state, which here is Disposed, ends the loop.
				if (CompareExchangeState(CTState.FirstRun, CTState.Running))
					delayms = initialCoordinatorDelayMs;
				else if (CompareExchangeState(CTState.Running, CTState.Running))
					delayms = coordinatorTimeoutMs;
				else
					break;

				// Returns on a signal from Add, Override, Update, Dispose, a released worker or
				// the coordinator itself, or when the delay runs out; in both cases the loop goes
				// on to check for work.
				if (!coordinatorWaitHandle.WaitOne(TimeSpan.FromMilliseconds(delayms)))
					TraceSource.TraceInformation("{0}: Timeout rechecking", coordinatorThread.Name);

				// Checked again after waking, since Dispose signals the handle after setting its
				// state.
				if (!CompareExchangeState(CTState.Running, CTState.Running))
					break;

				// Example with 2 workers and 3 items added, where the pool counts a worker as used
				// from Get until its handle is disposed: two passes each assign an item and
				// re-signal; the third pass finds no unused worker and calls OnNoWorkerAvailable;
				// the next Released signal then starts the third item.
				if (workerPool.UnusedItemsCount > 0)
				{
					TraceSource.TraceInformation("{0}: Found free worker", coordinatorThread.Name);

					if (TryGetNextWorkItem(out var work) && work != null)
					{
						TraceSource.TraceInformation("{0}: Found work! " + work?.ToString(), coordinatorThread.Name);
						TraceSource.TraceInformation("{0}: Starting worker...", coordinatorThread.Name);
						// The handle is taken before SetWork and stays with the worker until that
						// worker's ClearWork disposes it.
						BackgroundQueueWorkerPoolItemHandle workerPoolItem = workerPool.Get();
						OnStartingWorker(workerPoolItem.Item, work);
						workerPoolItem.Item.SetWork(workerPoolItem, work);
						// Re-signals itself so the next pass looks for more work and another free
						// worker without waiting for the timeout.
						coordinatorWaitHandle.Set();
					}
					else
					{
						// No self-signal here, so the coordinator waits for the next Add,
						// Override, release or timeout.
						OnNoWork();
						TraceSource.TraceInformation("{0}: No work! pausing...", coordinatorThread.Name);
					}
				}
				else
				{
					TraceSource.TraceInformation("{0}: No worker available!", coordinatorThread.Name);
					OnNoWorkerAvailable();
				}
			}

			// Only a Running state is reset; after Dispose the state stays Disposed.
			CompareExchangeState(CTState.Running, CTState.NotRunning);
		}

		private BackgroundQueueWorkerPool MakeWorkerPool(int workerThreadCount, string threadNamePrefix)
		{
			var workers = new BackgroundQueueWorker[workerThreadCount];
			for (int i = 0; i < workerThreadCount; i++)
			{
				var workerName = threadNamePrefix + i + ". Worker";
				workers[i] = new BackgroundQueueWorker(this, workerName);
			}

			return new BackgroundQueueWorkerPool(workers);
		}

		private void WorkerPool_Released(BackgroundQueueWorkerPool source, LSGenericEventArgs<IBackgroundQueueWorker> e)
		{
			// a worker released and therefor now maybe a worker is free
			coordinatorWaitHandle.Set();
		}

		/// <summary>
		/// NotRunning before the coordinator starts and after it stops, FirstRun until its first
		/// pass, Running while it loops, and Disposed once Dispose has been called.
		/// </summary>
		private enum CTState
		{
			NotRunning,

			FirstRun,

			Running,

			Disposed
		}

		/// <summary>
		/// These bridges let the internal worker class call the protected hooks; workers call them
		/// from their own threads, not from the coordinator's thread.
		/// </summary>
		internal void InternalOnStartedWorker(BackgroundQueueWorker backgroundQueueWorker, IWorkItem workItem, BackgroundQueueWorkerProgress currentProgress)
		{
			OnStartedWorker(backgroundQueueWorker, workItem, currentProgress);
		}

		internal void InternalOnStoppingWorker(BackgroundQueueWorker backgroundQueueWorker, IWorkItem workItem, BackgroundQueueWorkerProgress currentProgress)
		{
			OnStoppingWorker(backgroundQueueWorker, workItem, currentProgress);
		}

		internal bool InternalOnWorkFailed(BackgroundQueueWorker backgroundQueueWorker, IWorkItem workItem, BackgroundQueueWorkerProgress currentProgress, Exception ex)
		{
			return OnWorkFailed(backgroundQueueWorker, workItem, currentProgress, ex);
		}
	}

	/// <summary>
	/// Progress of one assignment, created fresh on each SetWork so a new item never sees an
	/// earlier item's value or cancellation.
	/// </summary>
	public class BackgroundQueueWorkerProgress : IProgress
	{
		private bool _IsCanceled;

		private long _Value;

		internal BackgroundQueueWorkerProgress(BackgroundQueueWorker backgroundQueueWorker)
		{
			BackgroundQueueWorker = backgroundQueueWorker;
		}

		public bool CanCancel
		{
			get
			{
				return false;
			}
			set
			{
				// Cancellation cannot be requested through this property; the setter always throws
				// NotSupportedException.
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// True after Cancel, which ClearWork calls, or once the worker is disposed, so a
		/// long-running item can poll it to stop early.
		/// </summary>
		public bool IsCanceled => _IsCanceled || BackgroundQueueWorker.IsDisposed;

		public bool IsIndeterminate { get; set; }

		public long Max { get; set; }

		public string Message { get; set; }

		public long Min { get; set; }

		public float Percentage
		{
			get
			{
				// Returns a fraction, not a percent: NaN when indeterminate, 1 when Max is 0, and
				// otherwise Value / Max, with Min not used; Value 25 and Max 200 give 0.125.
				if (IsIndeterminate)
					return float.NaN;
				else if (Max == 0)
					return 1;
				else
					return (float)Value / (float)Max;
			}
		}

		public long Value
		{
			get
			{
				return _Value;
			}
			set
			{
				_Value = value;
			}
		}
		internal BackgroundQueueWorker  BackgroundQueueWorker { get; }

		public void Cancel()
		{
			_IsCanceled = true;
		}

		public long Increment()
		{
			// Atomic, unlike the Value setter, so several threads may count up on one progress
			// object.
			return Interlocked.Increment(ref _Value);
		}
	}
}

namespace de.BrileTia.Core.Threading
{

	/// <summary>
	/// Pool of the queue's workers that raises Released after the base pool handles a release; the
	/// queue uses that event to wake its coordinator.
	/// </summary>
	internal class BackgroundQueueWorkerPool : Pool<IBackgroundQueueWorker, BackgroundQueueWorkerPoolItemHandle>
	{
		public BackgroundQueueWorkerPool(IEnumerable<BackgroundQueueWorker> workers) : base(workers)
		{
		}

		internal IEnumerable<IBackgroundQueueWorker> BackgroundWorker => PoolItems;

		public event LSValueEventHandler<BackgroundQueueWorkerPool, IBackgroundQueueWorker> Released;

		protected override BackgroundQueueWorkerPoolItemHandle GetPoolItemHandleInstance()
		{
			return new BackgroundQueueWorkerPoolItemHandle();
		}

		protected override void OnReleased(IBackgroundQueueWorker item, ReleaseActionType releaseActionType)
		{
			base.OnReleased(item, releaseActionType);

			Released?.Invoke(this, new LSGenericEventArgs<IBackgroundQueueWorker>(item));
		}
	}
}

namespace de.BrileTia.Core.Threading
{
	public class BackgroundQueueWorkerPoolItemHandle : PoolItemHandle<IBackgroundQueueWorker>
	{
		public new IBackgroundQueueWorker Item => base.Item;
	}
}

namespace de.BrileTia.Core.Threading
{
	/// <summary>
	/// Returned by LSSpinLock.Lock for use in a using block; Dispose unlocks once and clears the
	/// reference, so disposing the same guard variable again does nothing.
	/// </summary>
	public struct LSSpinLockGuard : IDisposable
	{
		private LSSpinLock spinLock;

		internal LSSpinLockGuard(LSSpinLock spinLock)
		{
			this.spinLock = spinLock;
		}

		public void Dispose()
		{
			spinLock?.Unlock();
			spinLock = null;
		}
	}

	/// <summary>
	/// Reentrant lock held by spinning: the thread that owns it may lock again, and depth counts
	/// those extra acquisitions.
	/// </summary>
	public class LSSpinLock : IDisposable
	{
		private volatile int isLocked = 0;
		private volatile Thread owner;
		private int depth;

		public void Dispose()
		{
			Unlock();
		}

		public LSSpinLockGuard Lock()
		{
			// The holding thread may lock again, e.g. a queue's stop hook, called under the worker's lock, reading the worker.
			if (owner == Thread.CurrentThread)
			{
				depth++;
				return new LSSpinLockGuard(this);
			}

			SpinWait sw = new SpinWait();
			// Spins until it changes isLocked from 0 to 1; SpinWait moves from busy spinning to
			// yielding as the wait grows.
			while (Interlocked.CompareExchange(ref isLocked, 1, 0) != 0)
				sw.SpinOnce();

			// Set only after acquiring, so each thread writes only itself here, and the owner
			// check above cannot match a lock held by another thread.
			owner = Thread.CurrentThread;
			return new LSSpinLockGuard(this);
		}

		/// <summary>
		/// Example: Lock, then a nested Lock (depth 1), then the inner Unlock (depth 0), then the
		/// outer Unlock, which releases; the lock becomes free only when depth is already 0.
		/// </summary>
		internal void Unlock()
		{
			if (depth > 0)
			{
				depth--;
				return;
			}

			// The owner is cleared before isLocked is reset, so a new holder never finds a stale
			// owner.
			owner = null;
			Interlocked.Exchange(ref isLocked, 0);
		}
	}
}

namespace de.BrileTia.Core.Threading
{
	/// <summary>
	/// Keeps work items in memory in first-in, first-out order; Count and enumeration show only
	/// items not yet handed to a worker, because TryGetNextWorkItem dequeues them.
	/// </summary>
	public sealed class MemoryBackgroundQueue : BackgroundQueue, IReadOnlyCollection<IWorkItem>
	{
		private readonly ConcurrentQueue<IWorkItem> items = new ConcurrentQueue<IWorkItem>();

		public MemoryBackgroundQueue(int workerThreadCount, string queueThreadNamePrefix = null, int initialCoordinatorDelayMs = DefaultInitialCoordinatorDelayMs, int coordinatorTimeoutMs = DefaultCoordinatorTimeoutMs) : base(workerThreadCount, queueThreadNamePrefix, initialCoordinatorDelayMs, coordinatorTimeoutMs)
		{
		}

		public int Count => items.Count;

		public IEnumerator<IWorkItem> GetEnumerator()
		{
			// The ConcurrentQueue enumerator works on a snapshot, so enumerating while the
			// coordinator dequeues does not throw.
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{

			return items.GetEnumerator();
		}

		protected override void RemoveWorkItemFromStorage(IWorkItem item)
		{

		}

		protected override void SaveWorkItemToStorage(IWorkItem item)
		{
			items.Enqueue(item);
		}

		protected override bool TryGetNextWorkItem(out IWorkItem item)
		{
			return items.TryDequeue(out item);
		}

		protected override void UpdateWorkItemInStorage(IWorkItem item)
		{
			// The queue holds the item itself, so a queued item already carries its changes.
		}
	}
}
