using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using de.BrileTia.Core;
using de.BrileTia.Core.PInvoke;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.Native.DBA.FilialDBA;
using de.BrileTia.Infoman.Native.DBA.Filialwerte;
using de.BrileTia.Infoman.Native.DBA.KalkDBA;
using de.BrileTia.Infoman.Native.MMLib;
using Microsoft.Win32.SafeHandles;
using Newtonsoft.Json;

namespace de.BrileTia.Infoman.DBA
{
    public class FileDBHandle<T, THeader> : DBHandleBase<T, THeader> where T : struct where THeader : struct
    {
        /// <summary>
        ///     <inheritdoc cref="datenbankAsDatenbank" path="/summary" />
        /// </summary>
        /// <remarks>Funktionell identisch mit<see cref="DBHandleBase{T,THeader}._Datenbank" />der Basisklasse.</remarks>
        protected FileDatenbank<T, THeader> datenbankAsDatenbank;

        protected FileStream fileStream;

        protected object streamLock = new object();

        internal FileDBHandle(FileDatenbank<T, THeader> datenbank, FileAccess access, FileShare share, bool ignoreCache) : base(datenbank, ignoreCache)
        {
            datenbankAsDatenbank = datenbank;
            Access = access;
            Share = share;
        }

        /// <inheritdoc cref="FileStream.Access" />
        public FileAccess Access { get; }

        /// <inheritdoc cref="FileStream.SafeFileHandle" />
        /// <remarks>
        ///     Unsichere Zugriffsvariante die lediglich einen nativen Handle zurückgibt, siehe hierzu:
        ///     <para />
        ///     <para>
        ///         <see
        ///             href="https://docs.microsoft.com/de-de/dotnet/api/microsoft.win32.safehandles.safefilehandle?view=netcore-3.0#methods">
        ///             Methods
        ///         </see>
        ///     </para>
        ///     Untersuchen sie hierzu besonders <see cref="SafeHandle.DangerousGetHandle" />.
        /// </remarks>
        public virtual IntPtr FileHandle
        {
            get { return fileStream.SafeFileHandle.DangerousGetHandle(); }
        }

        /// <inheritdoc cref="FileStream.SafeFileHandle" />
        public virtual SafeFileHandle SafeFileHandle => fileStream.SafeFileHandle;

        /// <inheritdoc cref="FileStream.Share" />
        public FileShare Share { get; }

        public override void Close()
        {
            fileStream?.Dispose();
        }

        public override IDBEnumerator<T, THeader> GetEnumerator(bool disposeHandleAfterUse)
        {
            if (datenbankAsDatenbank.UseFileDBEnumerator)
            {
                return new FileDBEnumerator(this, disposeHandleAfterUse);
            }

            return base.GetEnumerator(disposeHandleAfterUse);
        }

        /// <summary>
        ///     Liefert die absolute Position eines Eintrags
        /// </summary>
        /// <remarks>
        ///     <see cref="datenbankAsDatenbank" /> wird verwendet um Unterschiede bei der Berechnung des Offsets auf Basis
        ///     des Typparameters verwalten zu können.
        ///     Ein Eintrag kann so etwa in Abhängigkeit von der Dekoration durch <see cref="StructLayoutAttribute" />
        ///     unterschiedliche Größen haben.
        /// </remarks>
        /// <param name="index"></param>
        /// <returns>Absolute Position des Eintrags</returns>
        protected virtual long GetFilePosition(int index)
        {
            return datenbankAsDatenbank.FileBaseAddress + datenbankAsDatenbank.StructSize * index;
        }

        protected override int InternalGetMaxSize()
        {
            return datenbankAsDatenbank.MaxSize;
        }

        /// <summary>
        ///     Sperrt den Eintrag bei der Index angibt mit einem dateibasierten Advisory-Lock
        /// </summary>
        /// <param name="entry">-*_DBA.DBA konformer Index</param>
        protected override void InternalLockEntry(int entry)
        {
            var lockpos = GetFilePosition(entry);
            fileStream.Lock(lockpos, _Datenbank.StructSize);
        }

        protected override void InternalMitAllen(MitAllenMethode<T> mitAllen)
        {
            lock (streamLock)
            {
                var maxsize = datenbankAsDatenbank.MaxSize;
                if (maxsize == 0) return;

                SetFileStreamPosition(1, false);

                bool flushAfterCompletion = false;
                for (int i = 1; i < maxsize + 1; ++i)
                {
                    ReadFromCurrentPositionToStruct(out var entry);

                    mitAllen(i, ref entry, out var modified, out var abort);

                    if (modified)
                    {
                        fileStream.Position -= datenbankAsDatenbank.StructSize; /* Stream auf den gleichen Eintrag zurückspulen*/
                        WriteToCurrentPositionFromStruct(ref entry);
                        flushAfterCompletion = true;
                    }

                    if (!abort)
                    {
                        break;
                    }
                }

                if (flushAfterCompletion)
                {
                    WriteLastWriteTimeToHeader();
                }
            }
        }

        protected override void InternalOpen()
        {
            fileStream = new FileStream(datenbankAsDatenbank.FileName, FileMode.Open, Access, Share,
                                        datenbankAsDatenbank.StructSize, FileOptions.WriteThrough);
        }

        protected override void InternalReadBlock(int startOffset, int count, ReadBlockCallback<T> callback)
        {
            lock (streamLock)
            {
                if (count <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(count), "value must be at least 1");
                }

                /* throws ArgumentOutOfRangeException if index > MaxSize */
                SetFileStreamPosition(startOffset, true);

                int size = count * datenbankAsDatenbank.StructSize;
                IntPtr ptr = Marshal.AllocHGlobal(size);
                try
                {
                    int read = 0;
                    if (!de.BrileTia.Infoman.Native.WinApi.Kernel32dll.NativeMethods.ReadFile(fileStream.SafeFileHandle, ptr, size, ref read, 0))
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }

                    /* populate struct <T> aus buffer */
                    if (read != size)
                    {
                        throw new IOException("actualy read dit not match buffer size");
                    }

                    for (int i = 0; i < count; ++i)
                    {
                        var entry = (T) Marshal.PtrToStructure(ptr + i * datenbankAsDatenbank.StructSize, typeof(T));
                        if (!callback(i + startOffset, ref entry))
                        {
                            break;
                        }
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }

        protected override bool InternalReadHeader(out THeader header)
        {
            var buffer = new byte[datenbankAsDatenbank.HeaderSize];
            fileStream.Position = 0;
            fileStream.Read(buffer, 0, buffer.Length);
            unsafe
            {
                fixed ( byte* ptrData = buffer )
                {
                    header = (THeader) Marshal.PtrToStructure((IntPtr) ptrData, typeof(THeader));
                }
            }

            return true;
        }

        protected override T InternalReadRecord(int index)
        {
            lock (streamLock)
            {
                SetFileStreamPosition(index, true);
                /* read struct */
                ReadFromCurrentPositionToStruct(out var result);

                return result;
            }
        }

        protected override void InternalUnlockEntry(int entry)
        {
            var lockpos = GetFilePosition(entry);
            fileStream.Unlock(lockpos, _Datenbank.StructSize);
        }

        protected override void InternalWriteBlock(int startOffset, IEnumerable<T> block)
        {
            using ( IEnumerator<T> it = block.GetEnumerator() )
            {
                lock (streamLock)
                {
                    SetFileStreamPosition(startOffset, false);

                    while (it.MoveNext())
                    {
                        T item = it.Current; /* kein ref in c#7, struct marshalling selbst in c#8, siehe */
                        // https://stackoverflow.com/questions/55992351/how-does-c-sharp-8-interact-with-literal-pointers-including-ones-obtained-from
                        WriteToCurrentPositionFromStruct(ref item);
                    }

                    WriteLastWriteTimeToHeader();
                }
            }
        }

        protected override void InternalWriteHeader(ref THeader header)
        {
            byte[] data = new byte[datenbankAsDatenbank.HeaderSize];
            fileStream.Position = 0;
            unsafe
            {
                fixed ( byte* ptrData = data )
                {
                    Marshal.StructureToPtr(header, (IntPtr) ptrData, true);
                }
            }

            fileStream.Write(data, 0, data.Length);
            fileStream.Flush();
        }

        protected override void InternalWriteRecord(int index, T record)
        {
            lock (streamLock)
            {
                SetFileStreamPosition(index, false);
                WriteToCurrentPositionFromStruct(ref record);
                WriteLastWriteTimeToHeader();
            }
        }

        protected virtual void ReadFromCurrentPositionToStruct(out T struc)
        {
            var buffer = new byte[datenbankAsDatenbank.StructSize];
            var read = fileStream.Read(buffer, 0, buffer.Length);
            if (buffer.Length != read)
            {
                throw new InfomanException("Could not read entry!");
            }

            unsafe
            {
                fixed ( byte* ptrData = buffer )
                {
                    struc = (T) Marshal.PtrToStructure((IntPtr) ptrData, typeof(T));
                }
            }
        }

        /// <summary>
        ///     Setzen der FileStream-Position zum ansteuern des gewünschten <see cref="FileDatenbank{T,THeader}">FileDB</see> Eintragen,
        ///     inkapselt die Indizes auf Basis von 1.
        /// </summary>
        /// <param name="index">Der zu setzende Index</param>
        /// <param name="isReadOperation">
        ///     Flag zur Unterscheidung von Lese/Schreibzugriffen für die Generierung der
        ///     Fehlermeldungen
        /// </param>
        protected virtual void SetFileStreamPosition(int index, bool isReadOperation)
        {
            if (index <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "index<=0");
            }

            if (datenbankAsDatenbank.IsFixedSize | isReadOperation && index > datenbankAsDatenbank.MaxSize)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "index>MaxSize");
            }

            fileStream.Position = GetFilePosition(index);
        }

        /// <remarks>
        ///     <para>
        ///         Diese Methode hat kein oder nur "begrenzten" Nutzem für alle
        ///         Datenbanken die kein <see cref="ILastWriteTimeHeader" /> implementieren.
        ///     </para>
        ///     <para>Dies ist aktuell das REP-DBA, BestellDBA , DispoDBA, SchluesselDBA</para>
        ///     <para>LastWriteTime in Vorlagen können auch nur 32ig Bit</para>
        /// </remarks>
        protected virtual void WriteLastWriteTimeToHeader()
        {
            if (!typeof(ILastWriteTimeHeader).IsAssignableFrom(typeof(THeader)))
            {
                return;
            }

            if (ReadHeader(out var header))
            {
                var boxedHeader = (ILastWriteTimeHeader) header;
                boxedHeader.LastWriteTime = DateTime.Now;
                header = (THeader) boxedHeader;
                WriteHeader(ref header);
            }
        }

        protected virtual void WriteToCurrentPositionFromStruct(ref T struc)
        {
            var buffer = new byte[datenbankAsDatenbank.StructSize];
            unsafe
            {
                fixed ( byte* ptrData = buffer )
                {
                    Marshal.StructureToPtr(struc, (IntPtr) ptrData, true);
                }
            }

            fileStream.Write(buffer, 0, buffer.Length);
            fileStream.Flush();
        }

        /// <summary>
        ///     Ein IDBEnumerator für <see cref="FileDBHandle{T, THeader}">FileDB zugriffe</see> der
        ///     <b>die FileStreamPosition</b> verwendet um auf
        ///     <b>den nächsten Eintrag</b> zu setzen; vorausgesetzt niemand anderes operiert parallel auf der Datenbank und nicht
        ///     nach einer nicht gelungenen <see cref="SetFileStreamPosition" /> operation.
        ///     <para>
        ///         <see href="https://docs.microsoft.com/en-us/dotnet/api/system.io.filestream.position" />
        ///         &gt;Remarks:
        ///         &quot;SeekReadonly &lt;&gt; Read all existing data&quot;
        ///     </para>
        ///     <para>&quot;However, making my own FileStream class that tracks its own position and provides a Position property &quot;</para>
        ///     <para> - nicht schön aber hoffentlich sicher ;/</para>
        /// </summary>
        public class FileDBEnumerator : IDBEnumerator<T, THeader>
        {
            private FileDBHandle<T, THeader> _Handle;

            internal FileDBEnumerator(FileDBHandle<T, THeader> handle, bool disposeHandleAfterUse)
            {
                _Handle = handle;
                DisposeHandleAfterUse = disposeHandleAfterUse;

                Reset();
            }

            /// <summary>
            ///     Entry at the current position of the enumerator.
            /// </summary>
            public KeyValuePair<int, T> Current { get; private set; }

            public int CurrentIndex { get; private set; }

            public bool DisposeHandleAfterUse { get; }

            public DBHandleBase<T, THeader> Handle => _Handle;

            object IEnumerator.Current => Current;

            public void Dispose()
            {
                if (DisposeHandleAfterUse)
                {
                    _Handle.Dispose();
                }
            }

            /// <summary>
            ///     Gets value of next entry.
            /// </summary>
            public bool MoveNext()
            {
                if (CurrentIndex > _Handle._Datenbank.MaxSize)
                {
                    Current = default;
                    return false; /* EOF */
                }

                _Handle.ReadFromCurrentPositionToStruct(out var nextEntry);
                Current = new KeyValuePair<int, T>(CurrentIndex, nextEntry);
                CurrentIndex++;

                return true;
            }

            /// <summary>
            ///     sets fileStream.Position to the first entry.
            /// </summary>
            public void Reset()
            {
                CurrentIndex = 1;
                Current = default;
                if (_Handle.MaxSize > 0)
                {
                    _Handle.SetFileStreamPosition(1, true);
                }
            }
        }
    }

    public static class FilialDBA
    {
        private static bool IsInitialized;

        /// Return Type: char*
        /// id: int
        public static string Adresse(int id)
        {
            CheckDatabaseInitialized();
            var sb = new StringBuilder(256);
            return de.BrileTia.Infoman.Native.DBA.FilialDBA.NativeMethods.Filialen_Adresse(id, sb) == 1 ? sb.ToString() : null;
        }

        /// Return Type: void
        /// fi: FILIALE*
        public static void ClearRecord(ref FILIALE fi)
        {
            de.BrileTia.Infoman.Native.DBA.FilialDBA.NativeMethods.Filialen_ClearRecord(ref fi);
        }

        /// Return Type: void
        public static void CloseDBA()
        {
            CheckDatabaseInitialized();
            de.BrileTia.Infoman.Native.DBA.FilialDBA.NativeMethods.Filialen_CloseDBA();
        }

        public static bool DatabaseIsInitialized()
        {
            return IsInitialized;
        }

        /// Return Type: int
        /// id: int
        public static int Hole_DB_Version(int id)
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.FilialDBA.NativeMethods.Filialen_Hole_DB_Version(id);
        }

        /// Return Type: BOOL
        /// path: char*
        public static unsafe bool Init(string path)
        {
            using ( var buffer = new CStringBuffer(path, 260) )
            {
                IsInitialized = de.BrileTia.Infoman.Native.DBA.FilialDBA.NativeMethods.Filialen_Init((byte*) buffer) == 1;
            }

            return IsInitialized;
        }

        /// Return Type: FILIALE
        /// id: int
        public static FILIALE LeseRecord(int id)
        {
            CheckDatabaseInitialized();
            FILIALE fi = default;
            return de.BrileTia.Infoman.Native.DBA.FilialDBA.NativeMethods.Filialen_LeseRecord(id, ref fi) ? fi : throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
        }

        /// Return Type: HANDLE->void*
        public static IntPtr OpenDBA()
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.FilialDBA.NativeMethods.Filialen_OpenDBA();
        }

        /// Return Type: FILIALE
        /// handle: HANDLE->void*
        /// id: int
        public static FILIALE ReadRecord(IntPtr handle, int id)
        {
            CheckDatabaseInitialized();
            FILIALE fi = default;
            return de.BrileTia.Infoman.Native.DBA.FilialDBA.NativeMethods.Filialen_ReadRecord(handle, id, ref fi) ? fi : throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
        }

        /// Return Type: BOOL
        /// id: int
        /// fi: FILIALE
        public static bool SchreibeRecord(int id, FILIALE fi)
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.FilialDBA.NativeMethods.Filialen_SchreibeRecord(id, ref fi);
        }

        /// Return Type: BOOL
        /// handle: HANDLE->void*
        /// id: int
        /// fi: FILIALE
        public static bool WriteRecord(IntPtr handle, int id, FILIALE fi)
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.FilialDBA.NativeMethods.Filialen_WriteRecord(handle, id, ref fi);
        }

        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsInitialized)
            {
                throw new DBNotInitializedException(nameof(FilialDBA));
            }
        }
    }

    public static class FilialwerteDBA
    {
        private static bool IsInitialized;

        /// Return Type: void
        /// werte: FILIALWERTE*
        public static void ClearRecord(ref FILIALWERTE werte)
        {
            de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_ClearRecord(ref werte);
        }

        /// Return Type: void
        public static void CloseDBA()
        {
            CheckDatabaseInitialized();
            de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_CloseDBA();
        }

        public static bool DatabaseIsInitialized()
        {
            return IsInitialized;
        }

        /// Return Type: BOOL
        /// filiale: int
        /// quellfiliale: int
        public static bool FremdwaehrungsumrechnungAktiv(int filiale, int quellfiliale)
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_FremdwaehrungsumrechnungAktiv(filiale, quellfiliale);
        }

        /// Return Type: int
        /// filiale: int
        /// preis: int
        /// bTabelle: BOOL
        /// bKeineUmrechnung: BOOL
        public static int GetFilialPreis(int filiale, int preis, bool bTabelle, bool bKeineUmrechnung)
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_GetFilialPreisExPlus(filiale, preis, bTabelle, bKeineUmrechnung);
        }

        /// Return Type: int
        /// filiale: int
        /// preis: int
        /// bTabelle: BOOL
        public static int GetFilialPreis(int filiale, int preis, bool bTabelle)
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_GetFilialPreisEx(filiale, preis, bTabelle);
        }

        /// Return Type: int
        /// filiale: int
        /// preis: int
        public static int GetFilialPreis(int filiale, int preis)
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_GetFilialPreis(filiale, preis);
        }

        /// Return Type: char*
        /// filiale: int
        public static string GetFilialWaehrung(int filiale)
        {
            CheckDatabaseInitialized();
            var sb = new StringBuilder(8);
            if (!de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_GetFilialWaehrung(filiale, sb))
            {
                throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
            }

            return sb.ToString();
        }

        /// Return Type: int
        /// filiale: int
        /// preis: int
        public static int GetStandardPreis(int filiale, int preis)
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_GetStandardPreis(filiale, preis);
        }

        /// Return Type: int
        /// filiale: int
        /// preis: int
        /// bTabelle: BOOL
        public static int GetStandardPreis(int filiale, int preis, bool bTabelle)
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_GetStandardPreisEx(filiale, preis, bTabelle);
        }

        /// Return Type: BOOL
        /// name: char*
        public static unsafe bool Init(string name)
        {
            bool retVal;
            using ( var buffer = new CStringBuffer(name, 260) )
            {
                retVal = de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_Init((byte*) buffer) == 1;
            }

            if (retVal)
            {
                IsInitialized = true;
            }

            return retVal;
        }

        /// Return Type: FILIALWERTE
        /// pos: int
        public static FILIALWERTE LeseRecord(int pos)
        {
            CheckDatabaseInitialized();
            FILIALWERTE ret = default;
            return de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_LeseRecord(pos, ref ret) ? ret : throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
        }

        /// Return Type: HANDLE->void*
        public static IntPtr OpenDBA()
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_OpenDBA();
        }

        /// Return Type: FILIALWERTE
        /// handle: HANDLE->void*
        /// pos: int
        public static FILIALWERTE ReadRecord(IntPtr handle, int pos)
        {
            CheckDatabaseInitialized();
            FILIALWERTE werte = default;
            return de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_ReadRecord(handle, pos, ref werte) ? werte : throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
        }

        /// Return Type: BOOL
        /// pos: int
        /// werte: FILIALWERTE
        public static bool SchreibeRecord(int pos, FILIALWERTE werte)
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_SchreibeRecord(pos, ref werte);
        }

        /// Return Type: BOOL
        /// handle: HANDLE->void*
        /// pos: int
        /// werte: FILIALWERTE
        public static bool WriteRecord(IntPtr handle, int pos, FILIALWERTE werte)
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.Filialwerte.NativeMethods.FilialwerteDBA_WriteRecord(handle, pos, ref werte);
        }

        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsInitialized)
            {
                throw new DBNotInitializedException(nameof(FilialwerteDBA));
            }
        }
    }

    /// <summary>
    ///     Wrapper Klasse zur Initialisierung all jener Datenbanken auf der C++ Core DLL von IM
    ///     <para>
    ///         Die Informationen die hier verwendet werden gewinnt IM im Regelfall nach dem Parsen der Re-Laderoutine
    ///         aus der IM.INI bzw IM_ORG.INI
    ///     </para>
    /// </summary>
    [Serializable]
    public class InfomanDBAInitInfo
    {
        /// <summary>
        ///     INI: [DBA], ArtDBA
        /// </summary>
        public DBAConfigSetSize Artdba { get; set; }

        /// <summary>
        ///     INI: [Datenbanken], DBAAUSWA
        /// </summary>
        public DBAConfig Auswahldba { get; set; }

        /// <summary>
        ///     INI: [DBA] BezDBA, Größe im Datenblatt: 30
        /// </summary>
        public DBAConfigSetSize Bezdba { get; set; }

        /// <summary>
        ///     INI: [Datenbanken] EANPFAD
        /// </summary>
        public DBAConfig EANDataPfad { get; set; }

        /// <summary>
        ///     INI: [DBA] EANTeileDBA
        /// </summary>
        public DBAConfigSetSize EANTeiledba { get; set; }

        /// <summary>
        ///     INI: [DBA] EinzelteileDBA
        /// </summary>
        public DBAConfigSetSize Einzelteiledba { get; set; }

        /// <summary>
        ///     INI: [Datenbanken], DBAFILIALEN
        /// </summary>
        public DBAConfig FilialDBA { get; set; }

        /// <summary>
        ///     Aktuell unbehandelt
        /// </summary>
        public int FilialID { get; set; }

        /// <summary>
        ///     INI: [DBA], WerteDBA
        /// </summary>
        public DBAConfig FilialwerteDBA { get; set; }

        /// <summary>
        ///     INI: [DBA], KALKDBA
        /// </summary>
        public DBAConfig KalkDBA { get; set; }

        /// <summary>
        ///     INI: [DBA], KundDBA
        /// </summary>
        public DBAConfig Kunddba { get; set; }

        /// <summary>
        ///     INI: [DBA], KundgruppeDBA
        /// </summary>
        public DBAConfig Kundgruppedba { get; set; }

        /// <summary>
        ///     INI: [DBA] LieferA
        /// </summary>
        public DBAConfig Lieferanten { get; set; }

        /// <summary>
        ///     INI: [DBA] LieferR
        /// </summary>
        public DBAConfig LieferantenRekla { get; set; }

        /// <summary>
        ///     INI: [DBA] MengenDBA
        /// </summary>
        public DBAConfig Mengendba { get; set; }

        public MerkmalStorage<DBAConfigSetSize> Mmlib { get; } = new MerkmalStorage<DBAConfigSetSize>();

        /// <summary>
        ///     INI: [DBA] SernumDBA
        /// </summary>
        public DBAConfigSetSize MmlibArtikel
        {
            get => Mmlib[MERKMALTYPE.MIN];
            set => Mmlib[MERKMALTYPE.MIN] = value;
        }

        /// <summary>
        ///     INI: [DBA] MMlibFarbeDBA
        /// </summary>
        public DBAConfigSetSize MmlibFarbe
        {
            get => Mmlib[MERKMALTYPE.FARBE];
            set => Mmlib[MERKMALTYPE.FARBE] = value;
        }

        /// <summary>
        ///     INI: [DBA] FilialwerteDBA
        /// </summary>
        public DBAConfig MmlibFiliale
        {
            get => Mmlib[MERKMALTYPE.FILIALE];
            set => Mmlib[MERKMALTYPE.FILIALE] = DBAConfigSetSize.FromDBAConfig(value);
        }

        /// <summary>
        ///     INI: [DBA] MMlibGrDBA
        /// </summary>
        public DBAConfigSetSize MmlibGroesse
        {
            get => Mmlib[MERKMALTYPE.GROESSE];
            set => Mmlib[MERKMALTYPE.GROESSE] = value;
        }

        /// <summary>
        ///     INI: [DBA] HauptGrDBA
        /// </summary>
        public DBAConfigSetSize MmlibHauptGruppe
        {
            get => Mmlib[MERKMALTYPE.HAUPTGRUPPE];
            set => Mmlib[MERKMALTYPE.HAUPTGRUPPE] = value;
        }

        public DBAConfigSetSize MmlibLieferant
        {
            get => Mmlib[MERKMALTYPE.LIEFERANT];
            set => Mmlib[MERKMALTYPE.LIEFERANT] = value;
        }

        public DBAConfigSetSize MmlibMerkmal3
        {
            get => Mmlib[MERKMALTYPE.MERKMAL3];
            set => Mmlib[MERKMALTYPE.MERKMAL3] = value;
        }

        public DBAConfigSetSize MmlibMerkmal4
        {
            get => Mmlib[MERKMALTYPE.MERKMAL4];
            set => Mmlib[MERKMALTYPE.MERKMAL4] = value;
        }

        public DBAConfigSetSize MmlibMerkmal5
        {
            get => Mmlib[MERKMALTYPE.MERKMAL5];
            set => Mmlib[MERKMALTYPE.MERKMAL5] = value;
        }

        public DBAConfigSetSize MmlibSaison
        {
            get => Mmlib[MERKMALTYPE.SAISON];
            set => Mmlib[MERKMALTYPE.SAISON] = value;
        }

        /// <summary>
        ///     Iteration 1: INI: [DBA] PersDBA
        /// </summary>
        public DBAConfig MmlibVerkaufer
        {
            get => Mmlib[MERKMALTYPE.VERKAEUFER];
            set => Mmlib[MERKMALTYPE.VERKAEUFER] = DBAConfigSetSize.FromDBAConfig(value);
        }

        public DBAConfigSetSize MmlibWarenGruppe
        {
            get => Mmlib[MERKMALTYPE.WARENGRUPPE];
            set => Mmlib[MERKMALTYPE.WARENGRUPPE] = value;
        }

        /// <summary>
        ///     INI: [DBA] PaketeDBA
        /// </summary>
        public DBAConfig PaketDba { get; set; }

        /// <summary>
        ///     INI: [DBA] BestellA
        /// </summary>
        public DBAConfig ReklaBestBestellAdr { get; set; }

        /// <summary>
        ///     INI: [DBA] BestellR
        /// </summary>
        public DBAConfig ReklaBestReklaAdr { get; set; }

        /// <summary>
        ///     INI: [DBA] BestellV
        /// </summary>
        public DBAConfig ReklaBestVertreterAdr { get; set; }

        /// <summary>
        ///     INI: [DBA] ReparaturDBA
        /// </summary>
        public DBAConfig Reparaturdba { get; set; }

        /// <summary>
        ///     INI: [DBA] SchluesselDBA
        /// </summary>
        public DBAConfig Schluesseldba { get; set; }

        /// <summary>
        ///     INI: [DBA] SernumDBA
        /// </summary>
        public DBAConfigSetSize SernumDBA { get; set; }

        /// <summary>
        ///     INI: [DBA] TEILEZUSDBA
        /// </summary>
        public DBAConfigSetSize Teilezusdba { get; set; }

        /// <summary>
        ///     INI: [Datenbanken] TEMPPATH
        /// </summary>
        public DBAConfig TMPPath { get; set; }
    }

    public static class KalkDBA
    {
        private static bool IsIntialized;

        public static bool CreateDBA(string fname)
        {
            return de.BrileTia.Infoman.Native.DBA.KalkDBA.NativeMethods.KALKDBA_CreateDBA(fname) == 1;
        }

        public static string GetName()
        {
            var str = new StringBuilder(260);
            de.BrileTia.Infoman.Native.DBA.KalkDBA.NativeMethods.KALKDBA_GetName(str);
            return str.ToString();
        }

        public static unsafe bool Init(string dbapath)
        {
            using ( var buffer = new CStringBuffer(dbapath, 260) )
            {
                IsIntialized = de.BrileTia.Infoman.Native.DBA.KalkDBA.NativeMethods.KALKDBA_Init((byte*) buffer) == 1;
            }

            return IsIntialized;
        }

        public static KALKULATION ReadFile(MERKMALTYPE merkmal)
        {
            CheckDatabaseInitialized();
            KALKULATION lpk = default;
            return de.BrileTia.Infoman.Native.DBA.KalkDBA.NativeMethods.KALKDBA_ReadFile(merkmal, ref lpk) ? lpk : throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
        }

        public static bool WriteFile(MERKMALTYPE merkmal, KALKULATION lpk)
        {
            CheckDatabaseInitialized();
            return de.BrileTia.Infoman.Native.DBA.KalkDBA.NativeMethods.KALKDBA_WriteFile(merkmal, ref lpk);
        }

        internal static void SetInitializedTrue()
        {
            IsIntialized = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsIntialized)
            {
                throw new DBNotInitializedException(nameof(KalkDBA));
            }
        }
    }
}
