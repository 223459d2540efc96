/*
 * Stores customer groups in a flat file of fixed-size KUNDGRUPPE records, read and written
 * directly with FileStream and marshaling. Init records the file name and creates a zero-filled
 * file of MAX_KUNDENGRUPPEN slots if the file is missing. Every lookup goes through ReadUntil,
 * which streams the records in order with a zero-based slot index into a callback until the
 * callback returns false. Schreibe overwrites one slot at index * KUNDGRUPPE.Size. A slot whose
 * Gruppenkennung is 0 counts as free for FindeLeerePosition.
 */
using de.BrileTia.DotNetCore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    public static class Kundgruppedba
    {
        /// <summary>
        /// Used only to size a newly created file; an existing file of any length is read until its
        /// last complete record.
        /// </summary>
        public const int MAX_KUNDENGRUPPEN = 100;
        private static string _FileName;

        
        /// <summary>
        /// The getter throws DBNotInitializedException when no name is set.
        /// CheckDatabaseIsInitialized instead throws InfomanException and also rejects whitespace
        /// names.
        /// </summary>
        private static string FileName
        {
            get
            {
                if (_FileName == null)
                    throw new DBNotInitializedException("Kundengruppedba");

                return _FileName;
            }
            set
            {
                _FileName = value;
            }
        }

        /// <summary>
        /// Collects every complete record, free slots included.
        /// </summary>
        public static List<KUNDGRUPPE> AlleLesen()
        {
            CheckDatabaseIsInitialized();
            List<KUNDGRUPPE> ret = new List<KUNDGRUPPE>();
            ReadUntil( (i,k) => { ret.Add(k); return true; } );
            return ret;
        }

        public static bool DatabaseIsInitialized()
        {
            return !string.IsNullOrWhiteSpace(_FileName);   
        }

        public static KUNDGRUPPE FindeKennung( int kennung )
        {
            CheckDatabaseIsInitialized();
            object kg = null;
            // kg is an object so that null can mean not found; the callback stops at the first
            // matching Gruppenkennung.
            ReadUntil ( (i,k) => { if (k.Gruppenkennung == kennung) { kg = k; return false; } return true; } );
            if (kg == null)
                throw new InfomanException(InfomanToolBox.GetResourceString("kudenGruppeNichtGefunden"));

            return (KUNDGRUPPE)kg;
        }
        /// <summary>
        /// Has no initialization check of its own. The DBNotInitializedException from FileName, I/O
        /// errors and not-found all end up as default(KUNDGRUPPE), so callers cannot tell them
        /// apart.
        /// </summary>
        public static KUNDGRUPPE FindeKennungNoThrow( int kennung )
        {
            KUNDGRUPPE? kg = null;

            try
            {
                ReadUntil ( (i , k) => 
                { 
                    if (k.Gruppenkennung == kennung)
                    {
                        kg = k;
                        return false;
                    }
                    return true; 
                });

                if (kg == null)
                {
                    return default(KUNDGRUPPE);
                }
            }
            catch (Exception)
            {
                kg = default(KUNDGRUPPE);
            }

            return kg.Value;
        }

        public static int FindeLeerePosition()
        {
            CheckDatabaseIsInitialized();
            int pos = 0;
            // pos is updated for each visited record and the scan stops at the first
            // Gruppenkennung 0. Kennungen 5, 7, 0 give 2. If every slot is occupied, pos holds the
            // last index read, and an empty file leaves it 0.
            ReadUntil( (i,k) => { pos = i; return k.Gruppenkennung != 0; } );
            return pos;
        }

        public static Int16 FindeNeueGruppenkennung()
        {
            CheckDatabaseIsInitialized();
            List<Int16> used = new List<short>();
            // Zeros from free slots are collected too. The search starts at 1, so with used {0, 1,
            // 2, 4} the result is 3.
            ReadUntil((j, k) => { used.Add(k.Gruppenkennung); return true; });
            Int16 tmp = 1;
            while (used.Contains(tmp)) 
                tmp++;

            return tmp;
        }

        public static int FindePosition( int kennung )
        {
            CheckDatabaseIsInitialized();
            int ret = -1;
            // Returns the first matching slot index, or -1 when none matches.
            ReadUntil( (i,k) => { if (k.Gruppenkennung == kennung) { ret = i; return false; } return true; } );
            return ret;
        }

        public static void Init( string filename )
        {
            // The name is stored before the existence check and is not validated; a whitespace
            // name leaves DatabaseIsInitialized false.
            FileName = filename;
            if (!File.Exists(filename))
            {
                File.WriteAllBytes(filename, new byte[KUNDGRUPPE.Size * MAX_KUNDENGRUPPEN]);
            }
            
        }

        public static bool Loeschen( KUNDGRUPPE g )
        {
            CheckDatabaseIsInitialized();
            // If the group is not found, iPos is -1. Setting a negative stream position in
            // Schreibe throws inside its try, so Loeschen returns false.
            int iPos = Kundgruppedba.FindePosition(g.Gruppenkennung);
          
            g = new KUNDGRUPPE();
            return Schreibe(g, iPos);
        }

        /// <summary>
        /// Opens the file exclusively (FileShare.None). Index 3 writes at byte 3 * Size, and an
        /// index past the end extends the file. Any exception, including a negative position,
        /// yields false.
        /// </summary>
        public static bool Schreibe( KUNDGRUPPE k, int index )
        {
            CheckDatabaseIsInitialized();
            try
            {
                using (Stream s = new FileStream(FileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    s.Position = index * KUNDGRUPPE.Size;
                    IntPtr p = Marshal.AllocHGlobal(KUNDGRUPPE.Size);
                    try
                    {
                        byte[] b = new byte[KUNDGRUPPE.Size];
                        Marshal.StructureToPtr(k, p, false);
                        Marshal.Copy(p, b, 0, KUNDGRUPPE.Size );
                        s.Write(b, 0, KUNDGRUPPE.Size);
                        return true;
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(p);
                    }    
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the slot written, or -1 when Schreibe failed.
        /// </summary>
        public static int SchreibeNeue( KUNDGRUPPE k )
        {
            CheckDatabaseIsInitialized();
            int pos = FindeLeerePosition();
            if (Kundgruppedba.Schreibe(k, pos))
            {
                return pos;
            }
            
            return -1;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseIsInitialized()
        {
            if ( string.IsNullOrWhiteSpace( _FileName ) )
                throw new InfomanException(InfomanToolBox.GetResourceString("dbNichtInitialisiert"));
        }

        /// <summary>
        /// FileShare.ReadWrite lets Schreibe run from inside a callback. The loop ends at the first
        /// short read, so a trailing partial record is ignored.
        /// </summary>
        private static void ReadUntil( Func<int,KUNDGRUPPE,bool> func )
        {
            using (Stream s = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] b = new byte[KUNDGRUPPE.Size];
                IntPtr p = Marshal.AllocHGlobal(KUNDGRUPPE.Size);
                try
                {
                    int i = 0;
                    while( s.Read( b, 0, KUNDGRUPPE.Size ) == KUNDGRUPPE.Size )
                    {
                        Marshal.Copy( b, 0, p, KUNDGRUPPE.Size );
                        KUNDGRUPPE k = (KUNDGRUPPE)Marshal.PtrToStructure( p, typeof(KUNDGRUPPE));
                        if (!func( i , k )) return;
                        i++;
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(p);
                }    
            }
        }
    }
}
