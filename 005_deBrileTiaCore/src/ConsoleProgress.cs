/*
 * Shows a text progress bar or spinner on the console, redrawn from a background thread. Every
 * setter, Increment and AddLineToOutput stores the new state and signals the isDirty
 * AutoResetEvent. DrawThreadEntry calls Draw, then waits on that event and throttles redraws to
 * about one per 100 ms. Draw erases the current row, prints queued output lines, then writes the
 * bar, counts, percentage and message. Dispose stops the thread, draws a final full frame and
 * restores cursor visibility. The thread is a foreground thread by default, so Dispose must be
 * called for the process to exit normally.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Text;

namespace de.BrileTia.Core
{
	/// <summary>
	/// Progress for Console Applications
	/// </summary>
	public class ConsoleProgress : IDisposable, IProgress
	{
		/// <inheritdoc />
		public ConsoleProgress(IReadOnlyCollection<object> coll) : this(coll.Count)
		{

		}
		/// <inheritdoc />
		public ConsoleProgress(long max) : this()
		{
			this.Max = max;
		}
		private int _BarWidth = 20;
		private bool _CanCancel;
		private bool _IsCanceled;
		private bool _IsIndeterminate;
		private long _Max;
		private string _Message;
		private bool _ShowCurrentValueAndMax = true;
		private long _Value;
		/// <summary>
		/// Created signaled, so the draw thread's first wait returns immediately after the initial
		/// draw.
		/// </summary>
		private AutoResetEvent isDirty = new AutoResetEvent(true);
		/// <summary>
		/// A concurrent queue, because callers enqueue lines while the draw thread dequeues them.
		/// </summary>
		private ConcurrentQueue<String> outputMessages = new ConcurrentQueue<string>();
		private readonly Thread drawThread;
		private readonly bool originalCursorVisible;
		/// <summary>
		/// Advanced on every draw; it selects the spinner frame and the number of "cancelling"
		/// dots.
		/// </summary>
		private ulong drawTickIndex;
		private bool isDisposed;
		/// <inheritdoc />
		public ConsoleProgress()
		{
			if (!Console.IsOutputRedirected)
			{
				// The cursor is hidden only on a real console; Dispose restores this saved state.
				this.originalCursorVisible = Console.CursorVisible;
				Console.CursorVisible = false;
			}
			// Chained constructors run this before assigning Max, so an early frame may show 0 and
			// is redrawn when the Max setter signals.
			this.drawThread = new Thread(this.DrawThreadEntry);
			this.drawThread.Start();
		}

		/// <inheritdoc />
		public int BarWidth
		{
			get
			{
				return this._BarWidth;
			}
			set
			{
				this._BarWidth=value;
				isDirty.Set();
			}
		}

		/// <inheritdoc />
		public bool CanCancel
		{
			get
			{
				return this._CanCancel;
			}
			set
			{
				this._CanCancel = value;
				// Removing first keeps at most one subscription when the property is set true
				// repeatedly.
				Console.CancelKeyPress -= this.Console_CancelKeyPress;
				if (value)
				{
					Console.CancelKeyPress += this.Console_CancelKeyPress;
				}
			}
		}

		/// <inheritdoc />
		public int CurrentPercentage
		{
			get
			{
				// Max 0 would divide by zero, so it reports 0. Example: Value 1 and Max 3 give
				// 33.3, which rounds to 33.
				if(this.Max == 0){
					return 0;
				}
				else
				{
					return (int)Math.Round((double)this.Value / (double)this.Max * 100);
				}
			}
		}

		/// <inheritdoc />
		public bool HasFinished
		{
			get
			{
				return this.Value == this.Max;
			}
		}

		/// <inheritdoc />
		public bool HasStarted
		{
			get
			{
				return this.Value > 0;
			}
		}

		/// <inheritdoc />
		public bool IsCanceled
		{
			get
			{
				return this._IsCanceled;
			}
			protected set{
				this._IsCanceled = value;
				isDirty.Set();
			}
		}

		/// <inheritdoc />
		public bool IsIndeterminate{
			get{
				return this._IsIndeterminate;
			}
			set{
				this._IsIndeterminate = value;
				isDirty.Set();
			}
		}

		/// <inheritdoc />
		public long Max
		{
			get
			{
				return this._Max;
			}
			set
			{
				this._Max = value;
				isDirty.Set();
			}
		}

		/// <inheritdoc />
		public string Message
		{
			get
			{
				return this._Message;
			}
			set
			{
				this._Message = value;
				isDirty.Set();
			}
		}

		/// <inheritdoc />
		public long Min
		{
			get
			{
				return 0;
			}
			set {
				throw new NotSupportedException();
			}
		}
		/// <summary>
		/// Gets or sets whether to print messages when completed
		/// </summary>
		public bool PrintMessageOn100Percent { get; set; }

		/// <inheritdoc />
		public bool ShowCurrentValueAndMax
		{
			get
			{
				return this._ShowCurrentValueAndMax;
			}
			set
			{
				this._ShowCurrentValueAndMax = value;
				isDirty.Set();
			}
		}
		/// <inheritdoc />
		public long Value
		{
			get
			{
				return this._Value;
			}
			set
			{
				this._Value = value;
				isDirty.Set();
			}
		}

		/// <inheritdoc />
		public void AddLineToOutput(string str)
		{
			this.outputMessages.Enqueue(str);
			isDirty.Set();
		}

		/// <inheritdoc />
		public void Cancel(){
			this.IsCanceled = true;
		}

		/// <inheritdoc />
		public void Dispose()
		{
			if (this.isDisposed)
			{
				return;
			}
			this.isDisposed = true;
			Console.CancelKeyPress -= this.Console_CancelKeyPress;
			var cThreadSleep = new SpinWait();
			// Each Set wakes the waiting thread so it can see isDisposed and leave its loop; it
			// may still finish a throttle sleep of up to 100 ms first.
			while (drawThread.IsAlive)
			{
				this.isDirty.Set();
				cThreadSleep.SpinOnce();
			}
			// These setters signal a thread that has ended, so the final frame is drawn here
			// directly.
			this.Value = this.Max;
			this.IsIndeterminate = false;
			this.Draw();
			Console.WriteLine();
			this.OnDispose();
			if (!Console.IsOutputRedirected)
			{
				Console.CursorVisible = this.originalCursorVisible;
			}
		}

		/// <inheritdoc />
		public void Draw()
		{
			drawTickIndex++;
			var per = this.CurrentPercentage;
			StringBuilder str = new StringBuilder();
			if (!Console.IsOutputRedirected)
			{
				str.Append('\r');
				str.Append(' ', Console.BufferWidth);
				str.Append('\r');
			}
			// Queued lines are written after the row is cleared and before the bar, so they scroll
			// above it.
			while(outputMessages.TryDequeue(out string line)){
				str.AppendLine(line);
			}
			if (this.IsIndeterminate || this.IsCanceled)
			{
				char indic;
				switch (this.drawTickIndex % 4)
				{
					case 0:
						indic = '—';
						break;
					case 1:
						indic = '\\';
						break;
					case 2:
						indic = '|';
						break;
					case 3:
						indic = '/';
						break;
					default:
						throw new InvalidProgramException();
				}
				int width = BarWidth;
				// With a non-positive BarWidth the spinner shows two frame characters without
				// brackets.
				if (1 > width)
				{
					width = 2;
				}
				
				if (BarWidth > 0)
				{
				str.Append('[');
				}
				str.Append(indic, width);
				if (BarWidth > 0)
				{
					str.Append("]");
				}
			}
			else
			{
				if (BarWidth > 0)
				{
					str.Append('[');
					// Example: per 45 with BarWidth 20 gives round(9.0) = 9 '=' and 11 spaces. Min
					// caps the fill when Value exceeds Max and per goes above 100.
					int leftForChar = Math.Min(this.BarWidth, (int)Math.Round( per * (BarWidth / 100d)));
					str.Append('=', leftForChar);
					str.Append(' ', this.BarWidth - leftForChar);
					str.Append("] ");
				}
				if (ShowCurrentValueAndMax)
				{
					str.Append(this.Value);
					str.Append('/');
					str.Append(this.Max);
					str.Append(" (");
				}
				str.Append(per);
				str.Append('%');
				if (ShowCurrentValueAndMax)
				{
					str.Append(')');
				}
			}
			if (this.Message != null)
			{
				// The message is shown if PrintMessageOn100Percent is set, or otherwise while the
				// percentage is not 100.
				if (this.PrintMessageOn100Percent || (!this.PrintMessageOn100Percent && this.CurrentPercentage != 100))
				{
					str.Append(" - ");
					if (IsCanceled)
					{
						str.Append("cancelling");
						// Cycles through 1, 2 and 3 dots, changing every 10 ticks; the padding
						// keeps dots plus spaces at 4, so the message does not shift.
						var len3dots = (int)(this.drawTickIndex % 30 / 10) + 1;
						str.Append('.', len3dots);
						str.Append(' ', 3 - len3dots+1);
					}
					str.Append(this.Message);
				}
			}
			if (Console.IsOutputRedirected)
			{
				// Redirected output cannot be overwritten with '\r', so each frame gets its own
				// line.
				str.AppendLine();
			}
			Console.Write(str);
			this.OnDraw();
		}

		/// <inheritdoc />
		public long Increment()
		{
			// Interlocked keeps concurrent increments from losing counts.
			var val = System.Threading.Interlocked.Increment(ref this._Value);
			isDirty.Set();
			return val;
		}

		/// <summary>
		/// Sets the width of the bar, based on the width of the current console window
		/// </summary>
		public void SetBarWidthFromConsoleWidth()
		{
			if (Console.IsOutputRedirected)
			{
				return;
			}
			// Leaves 8 window columns for the brackets and the text after the bar.
			this.BarWidth = Console.WindowWidth - 8;
		}

		/// <summary>
		/// Called when <see cref="Dispose()"/> was called
		/// </summary>
		protected virtual void OnDispose()
		{

		}

		/// <summary>
		/// Called when <see cref="Draw" /> was called
		/// </summary>
		protected virtual void OnDraw()
		{

		}
		private void Console_CancelKeyPress(object sender, ConsoleCancelEventArgs e)
		{
			// Setting e.Cancel stops Ctrl+C from terminating the process; the progress is flagged
			// canceled and shows a spinner instead.
			e.Cancel = true;
			this.Cancel();
		}
		private void DrawThreadEntry(object obj)
		{
			while (!this.isDisposed)
			{
				var now = DateTime.Now;
				this.Draw();
				if (this.IsIndeterminate)
				{
					// An indeterminate bar wakes at least every 100 ms so the spinner keeps moving
					// without any state change.
					this.isDirty.WaitOne(100);
					continue;
				}
				else
				{
					// Otherwise it blocks until a change, then sleeps off the rest of 100 ms
					// counted from the start of this pass.
					this.isDirty.WaitOne();
					var end = DateTime.Now - now;
					if (end.TotalMilliseconds < 100)
					{
						//dont spam the console!
						Thread.Sleep(TimeSpan.FromMilliseconds(100) - end);
					}
				}
			}
		}
	}
}
