/*
 * Owns a block of unmanaged memory that holds an ASCII, zero-terminated C string for native calls.
 * The constructors allocate the block, copy the string in (cut short if it does not fit) and zero
 * the rest. The pointer is handed out directly or through an implicit byte* conversion, and
 * ToString reads the text back up to its terminator. Dispose frees the block only once, with the
 * finalizer as a fallback, so the pointer must not be used afterwards.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace de.BrileTia.Core.PInvoke
{
    /// <summary>
    /// Provides a safe wrapper for generic, C char buffer.
    /// </summary>
    /// <remarks>This class is deterministically disposable.</remarks>
    /// <inheritdoc />
    public class CStringBuffer : IDisposable
    {
        /// <summary>
        /// Initializes this object using a buffer of the specified size.
        /// </summary>
        /// <param name="size">The size of the buffer in bytes.</param>
        public CStringBuffer(Int32 size) : this(null, size)
        {
        }

        /// <summary>
        /// Initializes this object with an ASCIIZ string and a buffer of the specified size.
        /// </summary>
        /// <param name="str">The string to copy into the buffer; it is truncated if it does not fit.</param>
        /// <param name="size">The size of the buffer in bytes.</param>
        public unsafe CStringBuffer(string str, Int32 size)
        {
            // The ASCII encoding turns each character outside 0–127 into '?', one byte per
            // character.
            var buff = str == null ? null : Encoding.ASCII.GetBytes(str);
            Size = size;
            // AllocHGlobal does not clear the memory, so when str is null the buffer contents stay
            // undefined until native code writes them.
            Pointer = Marshal.AllocHGlobal(size);
            if (buff != null)
            {
                // At most size bytes are copied, so longer strings are cut short.
                var length = Math.Min(buff.Length, size);
                Marshal.Copy(buff, 0, Pointer, length);
                // When the text fills the buffer, the last byte is given up for the terminator.
                // For example, str "abcdef" with size 4 copies "abcd"; length then becomes 3 and
                // byte 3 is zeroed, leaving "abc".
                if (length == size)
                {
                    length--;
                }
                // Every byte from the end of the text to the end of the buffer is zeroed; "abc" in
                // a buffer of size 8 gets zeros in bytes 3 to 7.
                var countOfTrailingZeros = size - length;
                sbyte* ptr = (sbyte*)Pointer.ToPointer() + length;
                for (int i = 0; i < countOfTrailingZeros; i++)
                {
                    ptr[i] = 0;
                }
            }
        }

        /// <summary>
        /// Initializes this object with an ASCIIZ string and a buffer size of the passed ASCIIZ string.
        /// </summary>
        /// <param name="str">The string to copy into the buffer.</param>
        public CStringBuffer(string str) : this(str, Encoding.ASCII.GetByteCount(str) + 1)
        {
        }
        
        /// <summary>
        /// Returns the used buffer.
        /// </summary>
        public IntPtr Pointer { get; }

        /// <summary>
        /// Gets the buffer's size.
        /// </summary>
        public int Size { get; }

        /// <summary>
        /// Returns the used buffer.
        /// </summary>
        /// <param name="buff">The buffer wrapper.</param>
        public static unsafe implicit operator byte*(CStringBuffer buff)
        {
            // The pointer stays valid only until Dispose or finalization frees the block.
            return (byte*)buff.Pointer.ToPointer();
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Size is passed to StrLen together with the pointer. Only the reported number of
            // bytes is copied out and decoded as ASCII.
            var length = Pointer.StrLen(Size);
            byte[] buff = new byte[length];
            Marshal.Copy(Pointer, buff, 0, length);
            return Encoding.ASCII.GetString(buff);
        }

        private bool disposedValue = false; // Dient zur Erkennung redundanter Aufrufe.

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">Specifies whether to release managed objects</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag ensures that repeated Dispose calls and the later finalizer free the block
            // only once.
            if (!disposedValue)
            {
                Marshal.FreeHGlobal(Pointer);
                disposedValue = true;
            }
        }

        /// <summary>
        /// Releases resources at garbage collection.
        /// </summary>
        ~CStringBuffer()
        {
          // Frees the unmanaged block when the object was never disposed.
          Dispose(false);
        }
    }
}
