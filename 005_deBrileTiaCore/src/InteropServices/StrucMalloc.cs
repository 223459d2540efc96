/*
 * Copies a struct into unmanaged memory from AllocHGlobal and exposes the pointer and size for
 * native calls. Dispose or the finalizer frees that memory once.
 */
using System;

namespace de.BrileTia.Core.InteropServices
{
	public sealed class StrucMalloc<T> : IDisposable where T : struct
	{
		public StrucMalloc(T data)
		{
			StructSize = System.Runtime.InteropServices.Marshal.SizeOf(data);
			Pointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(StructSize);
			// false, because the new block holds no earlier structure to release.
			System.Runtime.InteropServices.Marshal.StructureToPtr(data, Pointer, false);
		}

		~StrucMalloc()
		{
			Dispose(false);
		}

		public IntPtr Pointer { get; private set; }

		public int StructSize { get; private set; }

		private bool disposedValue;

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (!this.disposedValue)
			{
				if (Pointer != IntPtr.Zero)
				{
					System.Runtime.InteropServices.Marshal.FreeHGlobal(Pointer);
				}

				// Zeroing the pointer and setting the flag make a repeated Dispose do nothing.
				Pointer = IntPtr.Zero;
				this.disposedValue = true;
			}
		}
	}
}
