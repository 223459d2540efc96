/*
 * Sets up the number-base converter with the digits 0-9 and A-F; the shared Instance and the
 * parameterless constructor both ignore case and use FastLookup.
 */
namespace de.BrileTia.Core
{
    public class HexNumberConverter : NumberBaseConverter
    {
        public static readonly HexNumberConverter Instance = new HexNumberConverter(true, LookupType.FastLookup);

        public HexNumberConverter() : this(true, LookupType.FastLookup)
        {
        }

        public HexNumberConverter(bool ignoreCase, LookupType lookupType) : base(ignoreCase, lookupType, "0123456789ABCDEF")
        {
        }
    }
}
