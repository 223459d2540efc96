/*
 * The relay functions NativeDBManager hands its RelayDatenbank instances: each maps the record
 * access of one database onto the static wrapper of the native engine (Artlib, Bezlib,
 * EinzelteileDBA, Kunddba, Kundgruppedba, LieferantenDBA, Mmlib, ReklaBestDBA, Teilezus).
 * Records are numbered from 1; the engine opens a closed file by itself for single reads and writes.
 */
using System;
using System.IO;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Relay functions over a wrapper that reads and writes single records of type <typeparamref name="T"/>.
    /// </summary>
    public abstract class RelayDatenbankFunctions<T> : RelayDatenbankFunctions where T : struct
    {
        /// <summary>
        /// The record index is counted from 1, as the wrappers number their records.
        /// </summary>
        protected abstract T Read(int index);

        /// <summary>
        /// Every subclass here passes the success flag of the wrapper to
        /// RelayDatenbankFunctionsArtikel.Check, so a failed write becomes an InfomanException.
        /// </summary>
        protected abstract void Write(int index, T record);

        /// <summary>
        /// Empty for wrappers without an open or close step; access and share are ignored here and
        /// by every subclass in this file.
        /// </summary>
        public override void Open(FileAccess access, FileShare share) { }

        public override void Close() { }

        /// <summary>
        /// Without a record lock in the wrapper, locking does nothing.
        /// </summary>
        public override void LockEntry(int index) { }

        /// <summary>
        /// A matching no-op, so lock and unlock pairs stay balanced for wrappers without locks.
        /// </summary>
        public override void UnlockEntry(int index) { }

        /// <summary>
        /// Without a header in the wrapper, there is none to read.
        /// </summary>
        public override bool ReadHeader(out object header)
        {
            // Reports false with a null header, so callers can tell there is none instead of
            // getting an exception.
            header = null;
            return false;
        }

        /// <summary>
        /// Writing a header to a wrapper without one is an error, not a silent no-op.
        /// </summary>
        public override void WriteHeader(object header) => throw new NotSupportedException();

        /// <summary>
        /// The three bulk reads are handed to shared helpers of the base class, typed with T.
        /// </summary>
        public override void MitAllen(MitAllenCallback callback) => MitAllenFromSingleWrapper<T>(callback);

        public override void ReadBlock(int startOffset, int count, ReadBlockWithEachCallback withEach) => ReadBlockFromSingleWrapper<T>(startOffset, count, withEach);

        public override void ReadComplete(Func<int, object, bool> withEach) => ReadCompleteFromSingleWrapper<T>(withEach);

        /// <summary>
        /// The record is boxed into the caller's object; the value passed in is replaced, not
        /// filled.
        /// </summary>
        public override void ReadRecord(ref object structure, int index) => structure = Read(index);

        public override void WriteRecord(object structure, int index)
        {
            // A boxed T is unboxed; anything else, null included, throws before the wrapper is
            // called.
            if (!(structure is T record))
                throw new ArgumentException("object is not of type " + typeof(T).FullName, nameof(structure));
            Write(index, record);
        }
    }

    /// <summary>
    /// Articles: IntPtr.Zero is passed where the wrapper takes a handle, and the file is opened and
    /// closed through the wrapper.
    /// </summary>
    public class RelayDatenbankFunctionsArtikel : RelayDatenbankFunctions<ARTIKEL>
    {
        public override void Open(FileAccess access, FileShare share) => Artlib.OeffneDatenbank();
        public override void Close() => Artlib.SchliesseDatenbank();
        public override int GetMaxSize() => Artlib.GetSize();
        protected override ARTIKEL Read(int index) => Artlib.ReadArtikel(IntPtr.Zero, index);
        protected override void Write(int index, ARTIKEL record) => Check(Artlib.WriteArtikel(IntPtr.Zero, index, record), index);
        /// <summary>
        /// Locking with true checks the result and throws on failure; unlocking with false ignores
        /// the result, so unlocking never throws.
        /// </summary>
        public override void LockEntry(int index) => Check(Artlib.Lock(index, true), index);
        public override void UnlockEntry(int index) => Artlib.Lock(index, false);
        public override bool ReadHeader(out object header) { var ok = Artlib.ReadHeader(out var h); header = h; return ok; }
        public override void WriteHeader(object header) => Artlib.WriteHeader((DBAHEADER)header);

        /// <summary>
        /// Shared by all relays in this file; it turns a false from a write or lock into an
        /// InfomanException that names the record.
        /// </summary>
        internal static void Check(bool ok, int index)
        {
            if (!ok)
                throw new InfomanException($"Could not write or lock entry {index}!");
        }
    }

    public class RelayDatenbankFunctionsBezeichnung : RelayDatenbankFunctions<BEZEICHNUNGDATENSATZ>
    {
        public override void Open(FileAccess access, FileShare share) => Bezlib.OeffneDatebank();
        public override void Close() => Bezlib.SchliesseDatenbank();
        public override int GetMaxSize() => Bezlib.GetSize();
        protected override BEZEICHNUNGDATENSATZ Read(int index) => Bezlib.ReadDatensatz(IntPtr.Zero, index);
        protected override void Write(int index, BEZEICHNUNGDATENSATZ record) => RelayDatenbankFunctionsArtikel.Check(Bezlib.WriteDatensatz(IntPtr.Zero, index, record), index);
        public override void LockEntry(int index) => RelayDatenbankFunctionsArtikel.Check(Bezlib.Lock(index, true), index);
        public override void UnlockEntry(int index) => Bezlib.Lock(index, false);
        public override bool ReadHeader(out object header) { var ok = Bezlib.ReadHeader(out var h); header = h; return ok; }
        public override void WriteHeader(object header) => Bezlib.WriteHeader((DBAHEADER)header);
    }

    public class RelayDatenbankFunctionsEinzeleteil : RelayDatenbankFunctions<EINZELTEIL>
    {
        public override void Open(FileAccess access, FileShare share) => EinzelteileDBA.OeffneDatenbank();
        public override void Close() => EinzelteileDBA.SchliesseDatenbank();
        public override int GetMaxSize() => EinzelteileDBA.GetSize();
        /// <summary>
        /// Unlike articles, the single parts wrapper takes no handle argument.
        /// </summary>
        protected override EINZELTEIL Read(int index) => EinzelteileDBA.ReadEinzelteil(index);
        protected override void Write(int index, EINZELTEIL record) => RelayDatenbankFunctionsArtikel.Check(EinzelteileDBA.WriteEinzelteil(index, record), index);
        public override void LockEntry(int index) => RelayDatenbankFunctionsArtikel.Check(EinzelteileDBA.LockEinzelteil(index), index);
        public override void UnlockEntry(int index) => EinzelteileDBA.UnlockEinzelteil(index);
        /// <summary>
        /// Always reports true, because the wrapper returns the header itself instead of a status.
        /// </summary>
        public override bool ReadHeader(out object header) { header = EinzelteileDBA.ReadDBAHeader(); return true; }
        public override void WriteHeader(object header) => EinzelteileDBA.WriteDBAHeader((DBAHEADER)header);
    }

    public class RelayDatenbankFunctionsEinzeleteilZusatz : RelayDatenbankFunctions<ETZUSATZ>
    {
        public override void Open(FileAccess access, FileShare share) => Teilezus.OpenDBA();
        public override void Close() => Teilezus.CloseDBA();
        public override int GetMaxSize() => Teilezus.GetSize();
        protected override ETZUSATZ Read(int index) => Teilezus.Read(IntPtr.Zero, index);
        protected override void Write(int index, ETZUSATZ record) => RelayDatenbankFunctionsArtikel.Check(Teilezus.Write(IntPtr.Zero, index, record), index);
        public override void LockEntry(int index) => RelayDatenbankFunctionsArtikel.Check(Teilezus.Lock(index, true), index);
        public override void UnlockEntry(int index) => Teilezus.Lock(index, false);
        public override bool ReadHeader(out object header) { var ok = Teilezus.ReadHeader(out var h); header = h; return ok; }
        public override void WriteHeader(object header) => Teilezus.WriteHeader((DBAHEADER)header);
    }

    public class RelayDatenbankFunctionsKunde : RelayDatenbankFunctions<KUNDE>
    {
        /// <summary>
        /// Customers: no lock or header calls are overridden, so locking stays a no-op, ReadHeader
        /// reports none and WriteHeader throws.
        /// </summary>
        public override void Open(FileAccess access, FileShare share) => Kunddba.Open();
        public override void Close() => Kunddba.Close();
        public override int GetMaxSize() => Kunddba.GetMAX();
        protected override KUNDE Read(int index) => Kunddba.Read(index);
        protected override void Write(int index, KUNDE record) => RelayDatenbankFunctionsArtikel.Check(Kunddba.Write(index, record), index);
    }

    /// <summary>
    /// The customer group file has no header and counts its 100 groups from 0: relay record i is group position i - 1.
    /// </summary>
    public class RelayDatenbankFunctionsKundenGruppe : RelayDatenbankFunctions<KUNDGRUPPE>
    {
        /// <summary>
        /// The size is a constant rather than read from a file, and Open and Close stay the base
        /// no-ops.
        /// </summary>
        public override int GetMaxSize() => Kundgruppedba.MAX_KUNDENGRUPPEN;
        /// <summary>
        /// Reads every group and picks one: relay record 1 is list position 0, so an index of 0
        /// gives position -1 and throws.
        /// </summary>
        protected override KUNDGRUPPE Read(int index) => Kundgruppedba.AlleLesen()[index - 1];
        /// <summary>
        /// The same shift applies when writing, so relay record 5 is stored as group 4.
        /// </summary>
        protected override void Write(int index, KUNDGRUPPE record) => RelayDatenbankFunctionsArtikel.Check(Kundgruppedba.Schreibe(record, index - 1), index);
    }

    /// <summary>
    /// Supplier i is supplier i of the supplier feature list, which gives the size.
    /// </summary>
    public class RelayDatenbankFunctionsLieferant : RelayDatenbankFunctions<LIEFERANT>
    {
        public override void Open(FileAccess access, FileShare share) => LieferantenDBA.OpenDBA();
        public override void Close() => LieferantenDBA.CloseDBA();
        /// <summary>
        /// The size comes from the supplier feature list, which must be initialized, not from the
        /// supplier file.
        /// </summary>
        public override int GetMaxSize() => Mmlib.GetSize(MERKMALTYPE.LIEFERANT);
        protected override LIEFERANT Read(int index) => LieferantenDBA.LeseRecord(index);
        protected override void Write(int index, LIEFERANT record) => RelayDatenbankFunctionsArtikel.Check(LieferantenDBA.SchreibeRecord(index, record), index);
    }

    public class RelayDatenbankFunctionsMerkmal : RelayDatenbankFunctions<MERKMALDATENSATZ>
    {
        /// <summary>
        /// The feature list this relay serves; each MERKMALTYPE needs its own instance.
        /// </summary>
        private readonly MERKMALTYPE typ;

        public RelayDatenbankFunctionsMerkmal(MERKMALTYPE typ)
        {
            this.typ = typ;
        }

        public override void Open(FileAccess access, FileShare share) => Mmlib.OeffneDatenbank(typ);
        public override void Close() => Mmlib.SchliesseDatenbank(typ);
        public override int GetMaxSize() => Mmlib.GetSize(typ);
        /// <summary>
        /// The entry is wrapped so that IsUsed comes from its used mark; a failed read throws
        /// ReadRecordException from Mmlib.
        /// </summary>
        protected override MERKMALDATENSATZ Read(int index) => new MERKMALDATENSATZ { md_m = Mmlib.LeseMerkmal(typ, index) };
        /// <summary>
        /// Only md_m is written, since the wrapping record holds nothing else.
        /// </summary>
        protected override void Write(int index, MERKMALDATENSATZ record) => RelayDatenbankFunctionsArtikel.Check(Mmlib.SchreibeMerkmal(typ, index, record.md_m), index);
        public override void LockEntry(int index) => RelayDatenbankFunctionsArtikel.Check(Mmlib.LockMerkmal(typ, index), index);
        public override void UnlockEntry(int index) => Mmlib.UnlockMerkmal(typ, index);
        /// <summary>
        /// Always true, because a failed header read throws ReadRecordException inside Mmlib
        /// instead of returning false.
        /// </summary>
        public override bool ReadHeader(out object header) { header = Mmlib.ReadHeader(typ); return true; }
        public override void WriteHeader(object header) => Mmlib.WriteHeader(typ, (DBAHEADER)header);
    }

    public class RelayDatenbankFunctionsReklaBest : RelayDatenbankFunctions<REKLABEST>
    {
        /// <summary>
        /// Passed to every ReklaBestDBA call, so one relay instance serves one address kind.
        /// </summary>
        private readonly REKLABEST_ADRTYPE typ;

        public RelayDatenbankFunctionsReklaBest(REKLABEST_ADRTYPE typ)
        {
            this.typ = typ;
        }

        /// <summary>
        /// There are no open, close, lock or header steps here; those stay the base defaults.
        /// </summary>
        public override int GetMaxSize() => ReklaBestDBA.GetMAX(typ);
        protected override REKLABEST Read(int index) => ReklaBestDBA.Lese(index, typ);
        protected override void Write(int index, REKLABEST record) => RelayDatenbankFunctionsArtikel.Check(ReklaBestDBA.Schreibe(index, record, typ), index);
    }
}
