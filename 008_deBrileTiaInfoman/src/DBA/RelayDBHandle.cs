using System;
using System.IO;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Class that opens a Database of type THeader that has multiple Records of type T
    /// It relays to the RelayDatenbankFunctions class to open, write and read in the Database
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RelayDBHandle<T, THeader> : DBHandleBase<T, THeader> where T : struct where THeader : struct
    {
        /// <summary>
        /// The important functions for opening, reading and writing from a Datatbase file
        /// </summary>
        protected RelayDatenbankFunctions Functions => datenbankAsRelayDatenbank.DBFunctions;

        /// <summary>
        /// lock object to not close the database internally as it is already closed
        /// </summary>
        private readonly object accessLock = new();

        /// <summary>
        /// Opens the current Database
        /// </summary>
        /// <param name="datenbank"></param>
        /// <param name="ignoreCache"></param>
        public RelayDBHandle(RelayDatenbank<T, THeader> datenbank, bool ignoreCache) : base(datenbank, ignoreCache)
        {
            datenbankAsRelayDatenbank = datenbank;
        }

        /// <summary>
        /// The current Database casted to RelayDatenbank -> class with the DBFunctions field
        /// </summary>
        protected RelayDatenbank<T, THeader> datenbankAsRelayDatenbank;

        /// <summary>
        /// Closes the current Database
        /// </summary>
        public override void Close()
        {
            lock (accessLock)
                Functions.Close();
        }

        /// <summary>
        /// Reads the complete current database and calls for each entry the <paramref name="withEachElement"/>
        /// WARNINNG: Starts with index 1 NOT 0 (could also be startOffset = 1)
        /// </summary>
        /// <param name="withEachElement"></param>
        public override void ReadComplete(Func<int, T, bool> withEachElement)
        {
            lock (accessLock)
                Functions.ReadComplete((i, o) => withEachElement.Invoke(i, (T)o));
        }

        public override void ReadComplete(int startOffset, Func<int, T, bool> withEachElement)
        {
            lock (accessLock)
                Functions.ReadComplete((i, o) => (i >= startOffset) ? withEachElement.Invoke(i, (T)o) : true);
        }

        /// <summary>
        /// Gets the max size of the current Database
        /// </summary>
        /// <returns>the maximum size of the current database</returns>
        protected override int InternalGetMaxSize() => Functions.GetMaxSize();

        /// <summary>
        /// -ForChild-
        /// Locks an element of the database at the given index
        /// </summary>
        /// <param name="entry">The index of the record</param>
        protected override void InternalLockEntry(int entry)
        {
            lock (accessLock)
                Functions.LockEntry(entry);
        }

        /// <summary>
        /// -ForChild-
        /// Accesses all elements of the current database with <paramref name="mitAllen"/>
        /// </summary>
        /// <param name="mitAllen">The method that shoul be called for the single elements</param>
        protected override void InternalMitAllen(MitAllenMethode<T> mitAllen)
        {
            lock (accessLock)
                Functions.MitAllen(new MitAllenWrapper(mitAllen).DoStuff);
        }

        /// <summary>
        /// -ForChild-
        /// Opens the current Database
        /// </summary>
        protected override void InternalOpen()
        {
            Functions.Open(FileAccess.ReadWrite, FileShare.ReadWrite);
        }

        /// <summary>
        /// -ForChild-
        /// Reads a specified range of records withheader and calls for each an action <paramref name="callback"/>
        /// </summary>
        /// <param name="startOffset">The start offset where to start (first element is startOffset = 0)</param>
        /// <param name="count">The amount of elements to read</param>
        /// <param name="callback">The callback to call for each element (if false it will <see langword="break"/> (<paramref name="startOffset"/> + <paramref name="count"/>) - 1 not included</param>
        protected override void InternalReadBlock(int startOffset, int count, ReadBlockCallback<T> callback)
        {
            lock (accessLock)
                Functions.ReadBlock(startOffset, count, new ReadBlockWithEachCallbackWrapper(callback).DoStuff);
        }

        /// <summary>
        /// -ForChild-
        /// Reads a headers and sets it to the variable header
        /// </summary>
        /// <param name="header"></param>
        protected override bool InternalReadHeader(out THeader header)
        {
            lock (accessLock)
            {
                if (Functions.ReadHeader(out object headerAsObject))
                {
                    header = (THeader)headerAsObject;
                    return true;
                }
                else
                {
                    header = default;
                    return false;
                }
            }
        }

        /// <summary>
        /// -ForChild-
        /// Reads a record of the current Database at index <paramref name="index"/>
        /// </summary>
        /// <param name="index">the index of the record</param>
        /// <returns>the record</returns>
        protected override T InternalReadRecord(int index)
        {
            lock (accessLock)
            {
                object cell = Activator.CreateInstance<T>();
                Functions.ReadRecord(ref cell, index);
                return (T)cell;
            }
        }

        /// <summary>
        /// -ForChild-
        /// Unlocks a record previously locked by LockEntry()
        /// </summary>
        /// <param name="entry"></param>
        protected override void InternalUnlockEntry(int entry)
        {
            lock (accessLock)
                Functions.UnlockEntry(entry);
        }

        /// <summary>
        /// -ForChild-
        /// Writes a block / collection of <see cref="T"/> to the specified offset in the Datenbase
        /// </summary>
        /// <param name="startOffset">The offset to start writing the block</param>
        /// <param name="block">the cells to write</param>
        protected override void InternalWriteBlock(int startOffset, System.Collections.Generic.IEnumerable<T> block)
        {
            using var iter = block.GetEnumerator();

            lock (accessLock)
            {
                int i = startOffset;
                while (iter.MoveNext())
                {
                    Functions.WriteRecord(iter.Current, i);
                    i++;
                }
            }
        }

        /// <summary>
        /// -ForChild-
        /// Writes the <see cref="THeader"/> to the Databse
        /// </summary>
        /// <param name="header">the header to write</param>
        protected override void InternalWriteHeader(ref THeader header)
        {
            lock (accessLock)
                Functions.WriteHeader(header);
        }

        /// <summary>
        /// -ForChild-
        /// Writes a record of the current Database at index <paramref name="index"/>
        /// </summary>
        /// <param name="index">the index of the record</param>
        /// <param name="cell">the record</param>
        protected override void InternalWriteRecord(int index, T cell)
        {
            lock (accessLock)
                Functions.WriteRecord(cell, index);
        }
    
        /// <summary>
        /// Small wrapper so that a call of the MitAllenMethode<T>(int index, ref T structure) can be called by 
        /// MitAllenCallback(int index, ref object structure) and relayed function calls
        /// </summary>
        private class MitAllenWrapper
        {
            /// <summary>
            /// the method to call with casted structure to <see cref="T"/>
            /// </summary>
            private readonly MitAllenMethode<T> mitAllen;

            /// <summary>
            /// Constructor with the method to call
            /// </summary>
            /// <param name="mitAllen">the method to call</param>
            public MitAllenWrapper(MitAllenMethode<T> mitAllen)
            {
                this.mitAllen = mitAllen;
            }

            /// <summary>
            /// Method MitAllenCallback(int index, ref object structure) that casts the <paramref name="structure"/>
            /// into its type and returns its value
            /// </summary>
            /// <param name="index">the index of the element</param>
            /// <param name="structure">the object </param>
            /// <returns><see langword="true"/> if the element should be written, <see langword="false"/> if not</returns>
            public bool DoStuff(int index, ref object structure)
            {
                T _structure = (T)structure;
                mitAllen.Invoke(index, ref _structure, out bool writeElement, out _);
                structure = _structure;
                return writeElement;
            }
        }
        /// <summary>
        /// Small wrapper so that a call of the ReadBlockCallback<T>(int id, ref T structure) can be called by 
        /// ReadBlockWithEachCallback(int id, object structure) and relayed function calls
        /// </summary>
        private class ReadBlockWithEachCallbackWrapper
        {
            /// <summary>
            /// The callaback that shoul be called which gets casted to <see cref="T"/>
            /// </summary>
            private readonly ReadBlockCallback<T> callback;

            /// <summary>
            /// Constructor that takes the callback that should be called with refernce to the structure
            /// </summary>
            /// <param name="callback">the callback method</param>
            public ReadBlockWithEachCallbackWrapper(ReadBlockCallback<T> callback)
            {
                this.callback = callback;
            }

            /// <summary>
            /// The internal cast method casts <paramref name="structure"/> to <see cref="T"/>
            /// </summary>
            /// <param name="id">the id of the element</param>
            /// <param name="structure">the structure as object</param>
            /// <returns><see langword="true"/> if successful, else <see langword="false"/></returns>
            public bool DoStuff(int id, object structure)
            {
                T _structure = (T)structure;
                return callback.Invoke(id, ref _structure);
            }
        }
    }
}
