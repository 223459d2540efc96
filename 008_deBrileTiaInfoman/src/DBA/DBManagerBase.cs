/*
 * Holds every database of the application as a typed property and also exposes them as a read-only
 * collection addressable by name. The constructor scans the runtime type's public readable
 * properties for DatenbankNameAttribute and indexes them by upper-cased name. The name indexer,
 * GetName, Count and enumeration all work through reflection on those indexed properties. The
 * properties start out null and are filled only by Init, which calls one abstract factory method
 * per database that a subclass supplies. Each new instance also becomes the static Current
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Basisklasse für den Zugriff auf alle Datenbanken.
    /// Die Datenbanken können über ihren Namen (<see cref="DatenbankNameAttribute"/>) abgerufen werden.
    /// </summary>
    public abstract class DBManagerBase : IReadOnlyCollection<IDatenbank>
    {
        /// <summary>
        /// Set by every constructor run, so it refers to the most recently constructed manager,
        /// even before that manager's Init has run; RemoveCurrent clears it.
        /// </summary>
        protected static DBManagerBase _Current;
        protected bool disposedValue;
        /// <summary>
        /// Maps upper-cased attribute names to the properties carrying them; it is filled once in
        /// the constructor and not changed afterwards, so Count is fixed per type.
        /// </summary>
        private Dictionary<string, PropertyInfo> _DBList;

        #region Initialization

        /// <summary>
        /// Internal, so only types in this assembly can derive from the base class.
        /// </summary>
        internal DBManagerBase()
        {
            _Current = this;
            _DBList = new Dictionary<string, PropertyInfo>();

            // GetType() returns the runtime subclass, so attributed properties declared in derived
            // classes are indexed as well.
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Only readable properties whose type implements IDatenbank qualify; Merkmale
                // carries no attribute and is therefore not indexed.
                if (property.CanRead && typeof(IDatenbank).IsAssignableFrom(property.PropertyType))
                {
                    if (Attribute.GetCustomAttribute(property, typeof(DatenbankNameAttribute)) is DatenbankNameAttribute nameAttribute)
                    {
                        // Dictionary.Add throws on a duplicate key, so two attributes whose names
                        // differ only in case would make construction fail.
                        _DBList.Add(nameAttribute.Name.ToUpper(), property);
                    }
                }
            }
        }

        /// <summary>
        /// Der zuletzt erstellte DBManager.
        /// </summary>
        public static DBManagerBase Current => _Current ?? throw new InvalidOperationException("DB Manager not initalized!");

        /// <summary>
        /// Entfernt den aktuellen DBManager.
        /// </summary>
        public static void RemoveCurrent()
        {
            // Only clears the static reference; the manager and its databases are not touched.
            _Current = null;
        }

        /// <summary>
        /// Initialisiert alle Datenbanken.
        /// </summary>
        /// <returns>Diese Instanz</returns>
        public virtual DBManagerBase Init()
        {
            // Each factory result replaces the property even if it is null; a factory that throws
            // stops Init, leaving the later databases unassigned.
            ArtikelDB = InitArtikelDB();
            AuswahlDB = InitAuswahlDB();
            BezeichnungsDB = InitBezeichnungsDB();
            EinzelteilDB = InitEinzelteilDB();
            FilialDB = InitFilialDB();
            KundDB = InitKundDB();
            KundgruppDB = InitKundgruppDB();
            LieferantenDB = InitLieferantenDB();
            MengenDB = InitMengenDB();
            PaketDB = InitPaketDB();
            ReklaBestBestellAdrDB = InitReklaBestBestellAdrDB();
            ReklaBestReklaAdrDB = InitReklaBestReklaAdrDB();
            ReklaBestVertreterAdrDB = InitReklaBestVertreterAdrDB();
            SchluesselDB = InitSchluesselDB();
            SeriennumDB = InitSeriennumDB();
            TeileZusatzDB = InitTeileZusatzDB();
            UmlagerDB = InitUmlagerDB();
            EANTeileDB = InitEANTeileDB();

            // A new storage is created on each Init and filled for every value of MERKMALTYPE; the
            // Mmlib properties below read from it and therefore need Init to have run first.
            Merkmale = new MerkmalStorage<DatenbankBase<MERKMALDATENSATZ, DBAHEADER>>();
            foreach (MERKMALTYPE type in Enum.GetValues(typeof(MERKMALTYPE)))
            {
                DatenbankBase<MERKMALDATENSATZ, DBAHEADER> db = InitMerkmale(type);
                Merkmale[type] = db;
            }

            // Returning this allows construction and initialisation in one expression, for example
            // new DBManager(config, options).Init().
            return this;
        }

        #region InitDBs

        /// <summary>
        /// A factory may return null for a database that is not configured; the base class stores
        /// that null as is.
        /// </summary>
        protected abstract DatenbankBase<ARTIKEL, DBAHEADER> InitArtikelDB();

        protected abstract DatenbankBase<AUSWAHLDATEI, NOHEADER> InitAuswahlDB();

        protected abstract DatenbankBase<BEZEICHNUNGDATENSATZ, DBAHEADER> InitBezeichnungsDB();

        protected abstract DatenbankBase<EANTEIL, DBAHEADER> InitEANTeileDB();

        protected abstract DatenbankBase<EINZELTEIL, DBAHEADER> InitEinzelteilDB();

        protected abstract DatenbankBase<FILIALE, NOHEADER> InitFilialDB();

        protected abstract DatenbankBase<KUNDE, DBAHEADER> InitKundDB();

        protected abstract DatenbankBase<KUNDGRUPPE, NOHEADER> InitKundgruppDB();

        protected abstract DatenbankBase<LIEFERANT, DBAHEADER> InitLieferantenDB();

        protected abstract DatenbankBase<MENGENWARE, DBAHEADER> InitMengenDB();

        /// <summary>
        /// Called once per MERKMALTYPE value by Init, with the value identifying which feature
        /// database to open.
        /// </summary>
        protected abstract DatenbankBase<MERKMALDATENSATZ, DBAHEADER> InitMerkmale(MERKMALTYPE item);

        protected abstract DatenbankBase<PAKETDIENST, NOHEADER> InitPaketDB();

        protected abstract DatenbankBase<REKLABEST, DBAHEADER> InitReklaBestBestellAdrDB();

        protected abstract DatenbankBase<REKLABEST, DBAHEADER> InitReklaBestReklaAdrDB();

        protected abstract DatenbankBase<REKLABEST, DBAHEADER> InitReklaBestVertreterAdrDB();

        protected abstract DatenbankBase<SCHLUESSEL, DBAHEADER> InitSchluesselDB();

        protected abstract DatenbankBase<SERIENNUM, DBAHEADER> InitSeriennumDB();

        protected abstract DatenbankBase<ETZUSATZ, DBAHEADER> InitTeileZusatzDB();

        protected abstract DatenbankBase<UMLAGERSATZDATENSATZ, SDBA_MANAGER> InitUmlagerDB();

        #endregion InitDBs

        #endregion Initialization

        #region Databases

        [DatenbankName("Artikel")]
        public DatenbankBase<ARTIKEL, DBAHEADER> ArtikelDB { get; private set; }

        [DatenbankName("Auswahl")]
        public DatenbankBase<AUSWAHLDATEI, NOHEADER> AuswahlDB { get; private set; }

        [DatenbankName("Bezeichnung")]
        public DatenbankBase<BEZEICHNUNGDATENSATZ, DBAHEADER> BezeichnungsDB { get; private set; }

        [DatenbankName("EANTeil")]
        public DatenbankBase<EANTEIL, DBAHEADER> EANTeileDB { get; private set; }

        [DatenbankName("Einzelteil")]
        public DatenbankBase<EINZELTEIL, DBAHEADER> EinzelteilDB { get; private set; }

        [DatenbankName("Filiale")]
        public DatenbankBase<FILIALE, NOHEADER> FilialDB { get; private set; }

        [DatenbankName("Kunde")]
        public DatenbankBase<KUNDE, DBAHEADER> KundDB { get; private set; }

        [DatenbankName("Kundengruppen")]
        public DatenbankBase<KUNDGRUPPE, NOHEADER> KundgruppDB { get; private set; }

        [DatenbankName("Lieferanten")]
        public DatenbankBase<LIEFERANT, DBAHEADER> LieferantenDB { get; private set; }

        [DatenbankName("Mengen")]
        public DatenbankBase<MENGENWARE, DBAHEADER> MengenDB { get; private set; }

        /// <summary>
        /// Alle Merkmal-Datenbanken nach Merkmaltyp.
        /// </summary>
        public MerkmalStorage<DatenbankBase<MERKMALDATENSATZ, DBAHEADER>> Merkmale { get; private set; }

        /// <summary>
        /// Computed from Merkmale on every read; before Init, Merkmale is null and this getter
        /// throws, which also affects the name indexer and enumeration for the MM names.
        /// </summary>
        [DatenbankName("MMArtikel")]
        public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibArtikel => Merkmale[MERKMALTYPE.MIN];

        [DatenbankName("MMFarbe")]
        public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibFarbe => Merkmale[MERKMALTYPE.FARBE];

        [DatenbankName("MMFiliale")]
        public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibFiliale => Merkmale[MERKMALTYPE.FILIALE];

        [DatenbankName("MMGroesse")]
        public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibGroesse => Merkmale[MERKMALTYPE.GROESSE];

        [DatenbankName("MMHauptgruppe")]
        public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibHauptgruppe => Merkmale[MERKMALTYPE.HAUPTGRUPPE];

        [DatenbankName("MMLieferant")]
        public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibLieferant => Merkmale[MERKMALTYPE.LIEFERANT];

        [DatenbankName("MMMerkmal3")]
        public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibMerkmal3 => Merkmale[MERKMALTYPE.MERKMAL3];

        [DatenbankName("MMMerkmal4")]
        public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibMerkmal4 => Merkmale[MERKMALTYPE.MERKMAL4];

        [DatenbankName("MMMerkmal5")]
        public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibMerkmal5 => Merkmale[MERKMALTYPE.MERKMAL5];

        [DatenbankName("MMSaison")]
        public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibSaison => Merkmale[MERKMALTYPE.SAISON];

        [DatenbankName("MMVerkaufer")]
        public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibVerkaufer => Merkmale[MERKMALTYPE.VERKAEUFER];

        [DatenbankName("MMWarengruppe")]
        public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibWarengruppe => Merkmale[MERKMALTYPE.WARENGRUPPE];

        [DatenbankName("Paket")]
        public DatenbankBase<PAKETDIENST, NOHEADER> PaketDB { get; private set; }

        /// <summary>
        /// The three supplier address databases share the REKLABEST record type and differ only in
        /// the factory method that fills them.
        /// </summary>
        [DatenbankName("LieferantBestelladressen")]
        public DatenbankBase<REKLABEST, DBAHEADER> ReklaBestBestellAdrDB { get; private set; }

        [DatenbankName("LieferantReklamationsadressen")]
        public DatenbankBase<REKLABEST, DBAHEADER> ReklaBestReklaAdrDB { get; private set; }

        [DatenbankName("LieferantVertreteradressen")]
        public DatenbankBase<REKLABEST, DBAHEADER> ReklaBestVertreterAdrDB { get; private set; }

        [DatenbankName("Schluessel")]
        public DatenbankBase<SCHLUESSEL, DBAHEADER> SchluesselDB { get; private set; }

        [DatenbankName("Seriennummern")]
        public DatenbankBase<SERIENNUM, DBAHEADER> SeriennumDB { get; private set; }

        [DatenbankName("TeileZusatz")]
        public DatenbankBase<ETZUSATZ, DBAHEADER> TeileZusatzDB { get; private set; }

        /// <summary>
        /// Uses SDBA_MANAGER as header type, unlike the other databases here.
        /// </summary>
        [DatenbankName("Umlagerung")]
        public DatenbankBase<UMLAGERSATZDATENSATZ, SDBA_MANAGER> UmlagerDB { get; private set; }

        #endregion Databases

        #region Collection

        /// <summary>
        /// Anzahl der über ihren Namen erreichbaren Datenbanken.
        /// </summary>
        public int Count => _DBList.Count;

        /// <summary>
        /// Gibt die Datenbank mit dem angegebenen Namen zurück oder null, wenn es keine solche gibt.
        /// </summary>
        /// <param name="str">Name der Datenbank (Groß-/Kleinschreibung wird ignoriert)</param>
        public IDatenbank this[string str]
        {
            get
            {
                // A null name yields null instead of throwing.
                if (str == null)
                {
                    return null;
                }

                // Upper-casing the name the same way as the keys makes the lookup
                // case-insensitive; for example, "artikel" becomes "ARTIKEL" and returns
                // ArtikelDB.
                str = str.ToUpper();
                if (_DBList.ContainsKey(str))
                {
                    // The value is read through reflection at call time, so it reflects the latest
                    // Init and may be null if that database was not created.
                    return _DBList[str].GetValue(this) as IDatenbank;
                }

                return null;
            }
        }

        /// <summary>
        /// Gibt den Namen der übergebenen Datenbank zurück oder null, wenn sie nicht gefunden wird.
        /// </summary>
        /// <param name="db">Datenbank</param>
        public string GetName(IDatenbank db)
        {
            // Linear scan over all indexed properties, reading each value; with n named databases,
            // a lookup costs up to n reflective reads.
            foreach (PropertyInfo property in _DBList.Values)
            {
                // Compares by reference, since GetValue returns object; a null argument matches
                // the first property found whose value is null.
                if (property.GetValue(this) == db)
                {
                    // Returns the name as written in the attribute, not the upper-cased dictionary
                    // key.
                    return property.GetCustomAttribute<DatenbankNameAttribute>()?.Name;
                }
            }

            return null;
        }

        /// <inheritdoc/>
        public IEnumerator<IDatenbank> GetEnumerator()
        {
            return GetDBEnumerable().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Yields one entry per indexed property, including null entries for databases that are not
        /// set, so enumeration produces Count items.
        /// </summary>
        private IEnumerable<IDatenbank> GetDBEnumerable()
        {
            foreach (PropertyInfo property in _DBList.Values)
            {
                // Values are read lazily as the enumerator advances, so a property changed by Init
                // during enumeration is seen with its new value.
                yield return property.GetValue(this) as IDatenbank;
            }
        }

        #endregion Collection
    }
}
