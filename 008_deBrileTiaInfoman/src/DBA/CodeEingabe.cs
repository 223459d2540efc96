using System.Diagnostics.CodeAnalysis;

namespace de.BrileTia.Infoman.DBA {
    public static class CodeEingabe {
        public static CodeResult GetIdentFromString(string str, bool resolveEeanFromDB) {
            //wenn string leer oder Whitespaces nur enthällt wird null returned
            if (string.IsNullOrWhiteSpace(str))
                return null;
            //prüfen ob String ein normale Ident ist, wenn ja return normale Ident
            if (TryGetFromNormalIdent(str, out int res))
                return new CodeResult(str, res, CodeType.Normalident);
            //prüfen ob String ein Code 39 ist, wenn ja return Code 39
            else if (TryGetFromCode39(str, out res))
                return new CodeResult(str, res, CodeType.Code39);
            //prüfen ob ein EAN 13 Code ist, wenn ja return EAN 13
            else if (TryGetFromEAN13(str, resolveEeanFromDB, out res))
                return new CodeResult(str, (res > 0 ? (int?)res : null), CodeType.EAN13);

            //ansonsten unbekannter Code
            return new CodeResult(str, null, CodeType.Unknown);
        }
        public const int EAN13Length = 13;
        public static bool IsEANGueltig(string str) {
            //wenn string nicht 13 zeichen lang ist fehler
            if (str.Length != EAN13Length)
                return false;

            unsafe {
                fixed (char* ptr = str) {
                    int quersum = 0;
                    for (int i = 0; i < EAN13Length; i++) {
                        char digit = ptr[i];
                        //wenn das Zeichen nicht numerisch ist, fehler
                        if (digit < '0' || digit > '9')
                            break;
                        int digitInt = digit - '0';
                        //für die erste 12 Ziffern quersumme berechnen
                        if (i < EAN13Length - 1) {
                            //first digit *1; second *3;
                            int valueForEan13Multi = i % 2 == 0 ? 1 : 3;
                            quersum += digitInt * valueForEan13Multi;
                        }
                        //bei der 13ten ziffer prüfsumme überprüfen
                        else {
                            //((quersumme/10 + 1)* 10 - quersumme) % zehn
                            int resEan = ((quersum / 10 + 1) * 10 - quersum) % 10;
                            return digitInt == resEan;
                        }
                    }
                }
            }
            return false;
        }
        public static bool TryGetFromCode39(string str, out int res) {
            res = 0;
            if (string.IsNullOrWhiteSpace(str))
                return false;
            str = str.ToUpper();
            unsafe {
                fixed (char* ptr = str) {
                    int value = 0;
                    for (int i = 0; i < str.Length; i++) {
                        char ch = ptr[i];
                        if (ch >= 'A' && ch <= 'Z') {
                            value = 26 * value + ch - 'A';
                        } else
                            return false;
                    }
                    res = value;
                    return true;
                }
            }
        }

        public static bool TryGetFromEAN13(string str, bool resolveEanFromDB, out int res) {
            res = 0;
            if (IsEANGueltig(str)) {
                if (resolveEanFromDB)
                    res = EANData.GetLastEANData(str, false, true);
                return true;
            }
            return false;
        }

        public static bool TryGetFromNormalIdent(string str, out int res) {
            res = 0;
            if (string.IsNullOrWhiteSpace(str))
                return false;
            if (str.Length > 8)
                return false;
            //prüfen ob String eine ident ist
            if (int.TryParse(str, out res)) {
                return true;
            }
            return false;
        }
    }
    public class CodeResult {
        public CodeResult(string source, int? ident, CodeType type) {
            Source = source;
            Ident = ident;
            Type = type;
        }
        public int? Ident { get; private set; }
        public bool IdentFound { get { return Ident != null; } }
        public string Source { get; private set; }
        public CodeType Type { get; private set; }
    }
}
