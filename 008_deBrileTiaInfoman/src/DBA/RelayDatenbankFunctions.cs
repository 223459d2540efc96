using System;
using System.IO;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Describes the essential method calls for each Datenbank that is no subclass of <see cref="DatenbankBase"/> that 
    /// is supposed to be used as an always existing Database class (its not "liked" in the sense of the first data
    /// structure class design where every Database is a subclass of DatenbankBase (the public api of it)
    /// <para>All methods have to be overriden here</para>
    /// </summary>
    public abstract class RelayDatenbankFunctions
    {
        /// <summary>
        /// Closes the current database
        /// </summary>
        public abstract void Close();

        /// <summary>
        /// Gets the maximum size of the Database
        /// </summary>
        /// <returns>the max size of the current Database</returns>
        public abstract int GetMaxSize();

        /// <summary>
        /// Locks the element at index <paramref name="index"/> of the current Database
        /// </summary>
        /// <param name="index">the index of the record</param>
        public abstract void LockEntry(int index);

        /// <summary>
        /// Works with all elements of the current database and calls <paramref name="callback"/> for each element
        /// </summary>
        /// <param name="callback">the callback with the element</param>
        public abstract void MitAllen(MitAllenCallback callback);

        /// <summary>
        /// Opens the current database
        /// </summary>
        public abstract void Open(FileAccess access, FileShare share);

        /// <summary>
        /// Reads a specified range of records and calls for each an action <paramref name="withEach"/>
        /// </summary>
        /// <param name="startOffset">The start offset where to start (first element is startOffset = 0)</param>
        /// <param name="count">The amount of elements to read</param>
        /// <param name="withEach">calls with eacxh element</param>
        public abstract void ReadBlock(int startOffset, int count, ReadBlockWithEachCallback withEach);

        /// <summary>
        /// Reads the complete database and calls for each the <paramref name="withEach"/> callback but use this
        /// function (or any other that does such a thing) in order to increase and fasten the reading.
        /// </summary>
        /// <param name="withEach">The method to call for each element</param>
        public abstract void ReadComplete(Func<int, object, bool> withEach);

        /// <summary>
        /// Reads the header and sets it to the given reference <paramref name="header"/>
        /// </summary>
        /// <param name="header">the reference to store the result</param>
        /// <returns>true if <paramref name="header"/> is valid</returns>
        public abstract bool ReadHeader(out object header);

        /// <summary>
        /// Reads a record of the current Database at index <paramref name="index"/> and stores it into <paramref name="structure"/>
        /// </summary>
        /// <param name="structure">the returned structure object</param>
        /// <param name="index">the index of the record</param>
        public abstract void ReadRecord(ref object structure, int index);

        /// <summary>
        /// Unlocks the previously locked element at <paramref name="index"/> of the current database
        /// </summary>
        /// <param name="index">the entry we want to unlock</param>
        public abstract void UnlockEntry(int index);

        /// <summary>
        /// Writes the header in the structure and writes it into the database (with index 0)
        /// </summary>
        /// <param name="header">the header to write</param>
        public abstract void WriteHeader(object header);

        /// <summary>
        /// Writes a record of the current Database at index <paramref name="index"/>
        /// </summary>
        /// <param name="structure">the structure to write</param>
        /// <param name="index">the index of the record</param>
        public abstract void WriteRecord(object structure, int index);

        /// <summary>
        /// Some type unsafe method to dinamically call a implementation inside a child class
        /// </summary>
        /// <typeparam name="T">Type of the Record inside the Datebase</typeparam>
        /// <param name="withEach">method to do with each element</param>
        protected void MitAllenFromSingleWrapper<T>(MitAllenCallback withEach) where T : struct
            => ReadWriteBlockFromSingleWrapper<T>(1, GetMaxSize(), (int index, ref object element, out bool writeElement, out bool continueRead) => { 
                writeElement = withEach.Invoke(index, ref element);
                continueRead = true; // continue 
            });

        /// <summary>
        /// Some type unsafe method to dinamically call a implementation inside a child class
        /// </summary>
        /// <typeparam name="T">Type of the Record inside the Datebase</typeparam>
        /// <param name="startOffset">The start offset where to start (first element is startOffset = 0)</param>
        /// <param name="count">The amount of elements to read</param>
        /// <param name="withEach">method to do with each element</param>
        protected void ReadBlockFromSingleWrapper<T>(int startOffset, int count, ReadBlockWithEachCallback withEach) where T : struct
            => ReadWriteBlockFromSingleWrapper<T>(startOffset, count, (int index, ref object element, out bool writeElement, out bool continueRead) => {
                writeElement = false; 
                continueRead = withEach.Invoke(index, element); // break if not true
            });

        /// <summary>
        /// Some type unsafe method to dinamically call a implementation inside a child class
        /// </summary>
        /// <typeparam name="T">Type of the Record inside the Datebase</typeparam>
        /// <param name="withEach">method to do with each element</param>
        protected void ReadCompleteFromSingleWrapper<T>(Func<int, object, bool> withEach) where T : struct
            => ReadWriteBlockFromSingleWrapper<T>(1, GetMaxSize(), (int index, ref object element, out bool writeElement, out bool continueRead) => {
                writeElement = false;
                continueRead = withEach.Invoke(index, element); // break if not true
            });

        /// <summary>
        /// Some type unsafe method to dinamically call a implementation inside a child class
        /// </summary>
        /// <typeparam name="T">Type of the Record inside the Datebase</typeparam>
        /// <param name="startOffset">The start offset where to start (first element is startOffset = 0)</param>
        /// <param name="count">The amount of elements to read</param>
        /// <param name="callback">method to do with each element</param>
        private void ReadWriteBlockFromSingleWrapper<T>(int startOffset, int count, ReadWriteBlockFromSingleWrapperCallback callback) where T : struct
        {
            Open(FileAccess.ReadWrite, FileShare.Read);

            T element = new();
            object _element = element;

            for (int i = 0; i < count; i++)
            {
                int ii = i + startOffset;
                ReadRecord(ref _element, ii);
                callback.Invoke(ii, ref _element, out bool writeElement, out bool continueRead);
                if (writeElement)
                    WriteRecord(_element, ii);
                if (!continueRead)
                    break;
            }

            Close();
        }

        /// <summary>
        /// Callback delegate wihen one wants to work with all elements with the callback <see cref="MitAllenCallback"/>
        /// </summary>
        /// <param name="index">the index of the element</param>
        /// <param name="structure">the structre of the element at <paramref name="index"/></param>
        /// <returns>True if the element should be overriden in the current Database</returns>
        /// <remarks><paramref name="structure"/> is a REFERENCE t the element at <paramref name="index"/> inside this database. (an update is noe necessary)</remarks>
        public delegate bool MitAllenCallback(int index, ref object structure);

        /// <summary>
        /// Callback that works with all elements with the callback <see cref="ReadBlockWithEachCallback"/>
        /// </summary>
        /// <param name="id">the index of the element</param>
        /// <param name="structure">the structure of the element</param>
        /// <returns>true if continue reading, false if not / break</returns>
        /// <remarks><paramref name="structure"/> is a COPY of the element inside this database.</remarks>
        public delegate bool ReadBlockWithEachCallback(int id, object structure);

        /// <summary>
        /// Internal type callback that is used for the function <see cref="ReadWriteBlockFromSingleWrapper"/>
        /// </summary>
        /// <param name="index">the current id of the element inside the Database</param>
        /// <param name="element">the element to work with. Reference so no addtioanl write is neccessary</param>
        /// <param name="writeElement">does the element needs an update inside the database</param>
        /// <param name="continueRead">does we continue reading</param>
        private delegate void ReadWriteBlockFromSingleWrapperCallback(int index, ref object element, out bool writeElement, out bool continueRead);
    }
}
