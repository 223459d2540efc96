/*
 * Single-field helpers for any IMappable. GetValue scans all values, primary keys included, for an
 * exact case-sensitive key and throws when none matches; Map wraps one name and value in a
 * dictionary and passes it to the object's bulk Map, so the usual name matching and conversion
 * apply.
 */
using System;
using System.Collections.Generic;

namespace de.BrileTia.Core.Mapper
{
    public static class IMappableExtension
    {
        public static object GetValue(this IMappable obj, string fieldName)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            foreach (KeyValuePair<string, object> val in obj.GetValues(true))
            {
                if (val.Key == fieldName)
                    return val.Value;
            }
            throw new InvalidOperationException("Field "+fieldName+" not found on IMappable of type "+obj.GetType().FullName);
        }

        public static void Map(this IMappable obj, string fieldName, object value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            Dictionary<string, object> all = new Dictionary<string, object> { { fieldName, value } };
            obj.Map(all);
        }
    }
}
