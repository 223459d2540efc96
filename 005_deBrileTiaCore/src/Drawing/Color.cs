/*
 * Holds an ARGB colour as four bytes whose setters raise change notifications, and converts it to
 * and from WinForms and WPF colours, WPF brushes and hex strings. Equality compares all four
 * channels, while the ordering operators and CompareTo compare GetLuma results, so two unequal
 * colours can still compare as 0. Every comparison operator settles null operands through
 * LrNullCheck first.
 */
using de.BrileTia.Core.Parser;
using de.BrileTia.Core.UI;
using System;
using System.Xml.Serialization;

namespace de.BrileTia.Core.Drawing
{
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("A={A} R={R} G={G} B={B} #{ToAString()}")]
    public class Color : NotifyBase, ICloneable, IComparable<Color>
    {
        /// <summary>
        /// Random is not thread-safe, so every draw from the shared generator in GetRandomByte
        /// takes this lock.
        /// </summary>
        private static readonly object randomColorGeneratorLock = new object();
        private static Random randomColorGenerator = new Random();
        /// <summary>
        /// The constructors write these fields directly, so construction raises no change
        /// notifications; only the property setters do.
        /// </summary>
        private byte _A;
        private byte _B;
        private byte _G;
        private byte _R;

        public Color()
        {

        }
        public Color(byte a, byte r, byte g, byte b)
        {
            _A = a;
            _R = r;
            _G = g;
            _B = b;
        }
        /// <summary>
        /// The three-channel form is always opaque, with alpha fixed at 255.
        /// </summary>
        public Color(byte r, byte g, byte b)
        {
            _A = 255;
            _R = r;
            _G = g;
            _B = b;
        }

        /// <summary>
        /// Alpha is random too, so the result may be partly or fully transparent, unlike Random,
        /// which keeps alpha at 255.
        /// </summary>
        public static Color ARandom
        { get { return new Color(GetRandomByte(), GetRandomByte(), GetRandomByte(), GetRandomByte()); } }

        public static Color Empty
        { get { return new Color(); } }

        public static Color Random
        { get { return new Color(255, GetRandomByte(), GetRandomByte(), GetRandomByte()); } }

        /// <summary>
        /// Each channel is serialized as an XML attribute, and its setter raises the change
        /// notification even when the value is unchanged.
        /// </summary>
        [XmlAttribute]
        public byte A
        {
            get { return _A; }
            set { _A = value; RaisePropertyChanged(nameof(A)); }
        }

        [XmlAttribute]
        public byte B
        {
            get { return _B; }
            set { _B = value; RaisePropertyChanged(nameof(B)); }
        }

        [XmlAttribute]
        public byte G
        {
            get { return _G; }
            set { _G = value; RaisePropertyChanged(nameof(G)); }
        }

        /// <summary>
        /// True for any colour whose four channels are all zero, because == compares channel values
        /// rather than references.
        /// </summary>
        public bool IsEmpty
        {
            get { return this == Empty; }
        }

        [XmlAttribute]
        public byte R
        {
            get { return _R; }
            set { _R = value; RaisePropertyChanged(nameof(R)); }
        }

        public static explicit operator Color(System.Drawing.Color c)
        { return FromARGB(c.A, c.R, c.G, c.B); }

        public static explicit operator System.Drawing.Color(Color c)
        { if (c == null) return System.Drawing.Color.Empty; return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B); }

        /// <summary>
        /// A null colour becomes opaque black, since FromRgb sets alpha to 255.
        /// </summary>
        public static explicit operator System.Windows.Media.Color(Color c)
        { if (c == null) return System.Windows.Media.Color.FromRgb(0, 0, 0); return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B); }

        public static explicit operator Color(System.Windows.Media.Color c)
        { return FromARGB(c.A, c.R, c.G, c.B); }

        public static explicit operator Color(System.Windows.Media.SolidColorBrush cb)
        { if (cb == null) return null; return (Color)cb.Color; }

        public static explicit operator System.Windows.Media.SolidColorBrush(Color c)
        { if (c == null) return null; return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)c); }

        public static Color FromARGB(byte a, byte r, byte g, byte b)
        { return new Color(a, r, g, b); }

        public static Color FromHexString(string str)
        {
            if (!TryParseFromHexString(str, out Color c))
                throw new ArgumentException("Can not Convert '" + str + "' to a color!");
            return c;
        }

        public static Color FromRGB(byte r, byte g, byte b)
        { return new Color(r, g, b); }

        public static float GetLuma(Color c)
        {
            return ((0.2126f * c.R) + (0.7152f * c.G) + (0.0722f * c.B)) * (c.A / 255f);
        }

        public static bool operator !=(Color l, Color r)
        { return !(l == r); }

        /// <summary>
        /// Brightness decides the order, not the channels one by one.
        /// </summary>
        public static bool operator <(Color l, Color r)
        {
            var nullCheck = Color.LrNullCheck(l, r);
            if (nullCheck != null)
                return nullCheck.Value;
            return l.GetLuma() < r.GetLuma();
        }

        public static bool operator <=(Color l, Color r)
        {
            var nullCheck = Color.LrNullCheck(l, r);
            if (nullCheck != null)
                return nullCheck.Value;
            return l.GetLuma() <= r.GetLuma();
        }

        public static bool operator ==(Color l, Color r)
        {
            var nullCheck = Color.LrNullCheck(l, r);
            if (nullCheck != null)
                return nullCheck.Value;
            return l.A == r.A && l.R == r.R && l.G == r.G && l.B == r.B;
        }

        public static bool operator >(Color l, Color r)
        {
            var nullCheck = Color.LrNullCheck(l, r);
            if (nullCheck != null)
                return nullCheck.Value;
            return l.GetLuma() > r.GetLuma();
        }

        public static bool operator >=(Color l, Color r)
        {
            var nullCheck = Color.LrNullCheck(l, r);
            if (nullCheck != null)
                return nullCheck.Value;
            return l.GetLuma() >= r.GetLuma();
        }

        public static Color PercentageToColor(double percentage)
        {
            return PercentageToColor(percentage, 100);
        }

        /// <summary>
        /// Ramps from red through yellow to green, with blue always 0. With maxValue 100, value 25
        /// keeps red at 255 and gives green (25/50)*255 = 127. Value 75 keeps green at 255 and
        /// gives red 256 - 127.5, which truncates to 128. Exactly half gives 255,255,0.
        /// </summary>
        public static Color PercentageToColor(double value, double maxValue)
        {
            byte rValue = 255;
            byte gValue = 255;

            var halfMax = maxValue / 2.0;

            if (value > halfMax)
            {
                rValue = (byte)(256.0 - ((value - halfMax) / (halfMax) * 255.0));
            }
            else if (value < halfMax)
            {
                gValue = (byte)((value / halfMax) * 255.0);
            }

            return FromRGB(rValue, gValue, 0);
        }

        /// <summary>
        /// Parsed einen angegebenen Farbe im Hexdezimalformat und gibt diese als <see cref="Color"/> zurück.
        /// Gültige Formate sind: a a r r g g b b, r r g g b b, a r g b, r g b, r r, r
        /// </summary>
        /// <param name="str"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool TryParseFromHexString(string str, out Color c)
        {
            // Empty is set first, so every failing path still hands back a non-null colour; an
            // empty string counts as success.
            c = Empty;

            if (str.Length == 0)
                return true;

            byte b;
            int? value;

            // The digit is doubled into both nibbles and used as a grey level, so a digit worth 10
            // gives 10*16+10 = 170 for R, G and B.
            if (str.Length == 1)  //In diesem Falle ist die Farbe als hexadezimal codiert!
            {
                value = ParserHelpers.GetHexCharValue(str[0]);
                if (value == null)
                    return false;
                b = ((byte)((value * 16) + value));
                c = new Color(b, b, b);
                return true;
            }

            if (str.Length == 2)
            {
                if (!ParserHelpers.TryParseHexString(str, out ulong temp))
                    return false;

                b = ByteExtension.ClampByte(temp);
                c = new Color(b, b, b);
                return true;
            }

            // Short RGB form: each digit is doubled as above, and alpha stays 255.
            if (str.Length == 3)
            {
                var rs = ParserHelpers.GetHexCharValue(str[0]);
                var gs = ParserHelpers.GetHexCharValue(str[1]);
                var bs = ParserHelpers.GetHexCharValue(str[2]);
                if (rs == null || gs == null || bs == null)
                    return false;
                var r = (byte)((rs * 16) + rs);
                var g = (byte)((gs * 16) + gs);
                var b1 = (byte)((bs * 16) + bs);
                c = new Color(r, g, b1);
                return true;
            }

            if (str.Length == 4)
            {
                var @as = ParserHelpers.GetHexCharValue(str[0]);
                var rs = ParserHelpers.GetHexCharValue(str[1]);
                var gs = ParserHelpers.GetHexCharValue(str[2]);
                var bs = ParserHelpers.GetHexCharValue(str[3]);
                if (@as == null || rs == null || gs == null || bs == null)
                    return false;
                var a = (byte)((@as * 16) + @as);
                var r = (byte)((rs * 16) + rs);
                var g = (byte)((gs * 16) + gs);
                var b1 = (byte)((bs * 16) + bs);
                c = new Color(a, r, g, b1);
                return true;
            }

            // The short-circuit || stops at the first pair that fails; the result is opaque.
            if (str.Length == 6)
            {
                if (!ParserHelpers.TryParseHexString(str.Substring(0, 2), out ulong rs) ||
                    !ParserHelpers.TryParseHexString(str.Substring(2, 2), out ulong gs) ||
                    !ParserHelpers.TryParseHexString(str.Substring(4, 2), out ulong bs))
                    return false;

                c = new Color(rs.ClampByte(), gs.ClampByte(), bs.ClampByte());
                return true;
            }

            // Read as AARRGGBB, the order ToAString writes, so ToAString output parses back to an
            // equal colour.
            if (str.Length == 8)
            {
                if (!ParserHelpers.TryParseHexString(str.Substring(0, 2), out ulong @as) ||
                    !ParserHelpers.TryParseHexString(str.Substring(2, 2), out ulong rs) ||
                    !ParserHelpers.TryParseHexString(str.Substring(4, 2), out ulong gs) ||
                    !ParserHelpers.TryParseHexString(str.Substring(6, 2), out ulong bs))
                    return false;

                c = new Color(@as.ClampByte(), rs.ClampByte(), gs.ClampByte(), bs.ClampByte());
                return true;
            }

            return false;
        }

        /// <summary>
        /// Addiert die übergegebene Farbe zu dieser Farbe. Es wird alpha blending der einzelnen Farbwerte (A,R,G,B) je nach Alphawert durchgeführt.
        /// </summary>
        /// <param name="add"></param>
        public void Add(Color add)
        {
            // Only this colour's own alpha weights the blend, and alpha itself stays unchanged.
            // With A 255 the channels become add's, and with A 0 they stay as they are. With A 128
            // and R 0, an add.R of 200 gives 128/255*200, which truncates to 100.
            var tmpA = (A / 255f);
            var tmpANew = 1 - tmpA;
            R = (byte)(tmpA * add.R + tmpANew * R);
            G = (byte)(tmpA * add.G + tmpANew * G);
            B = (byte)(tmpA * add.B + tmpANew * B);
        }

        public Color Clone()
        {
            return new Color(A, R, G, B);
        }

        /// <summary>
        /// Returns 0 whenever the lumas match, even if the channels differ. It also returns 0 for a
        /// null argument, because both relational operators return false when only one side is
        /// null.
        /// </summary>
        public int CompareTo(Color other)
        {
            if (this > other)
                return 1;
            else if (this < other)
                return -1;
            else
                return 0;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Color))
                return false;

            return this == (Color)obj;
        }

        public override int GetHashCode()
        {
            // Puts A, R, G and B in the four bytes of the int, so colours equal under == always
            // hash alike.
            return A | (R << 8) | (G << 16) | (B << 24);
        }

        public float GetLuma()
        {
            return GetLuma(this);
        }

        public string ToAString()
        {
            return A.ToString("X2") + R.ToString("X2") + G.ToString("X2") + B.ToString("X2");
        }

        /// <summary>
        /// Gibt einen String zurück, der die Farbe im Hexformat beinhaltet: z.B. FF0000 für eine rote Farbe
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Alpha is dropped, so parsing this string back gives an opaque colour.
            return R.ToString("X2") + G.ToString("X2") + B.ToString("X2");
        }

        #region Private Methods

        private static byte GetRandomByte()
        {
            lock (Color.randomColorGeneratorLock)
                return (byte)Color.randomColorGenerator.Next(0, 255);
        }

        /// <summary>
        /// Checkt, ob l oder r null sind, wenn ja, wird das Ergebnis entsprechend || == oder != zurückgegeben. Ansonsten wird null zurückgegeben
        /// </summary>
        /// <param name="l"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        private static bool? LrNullCheck(Color l, Color r)
        {
            // The cast to object forces a reference test, since == on Color would call back into
            // this method. The result is true when both are null, false when only one is, and null
            // when both exist.
            var ln = (l as System.Object) == null;
            var rn = (r as System.Object) == null;
            if (ln && rn)
                return true;
            if (ln || rn)
                return false;
            return null;
        }
        #endregion Private Methods

        #region System

        object ICloneable.Clone()
        { return new Color(A, R, G, B); }

        #endregion System
    }
}
