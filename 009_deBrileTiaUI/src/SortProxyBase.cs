/*
 * Exposes a set of named getters as dynamic members, matched by name regardless of case, so that a
 * sort can read values through dynamic access.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;

namespace de.BrileTia.UI
{
    /// <summary>
    /// Provides a base for custom sorting proxies.
    /// </summary>
    public abstract class SortProxyBase : DynamicObject
    {
        #region Fields

        Dictionary<string, Func<object>> _Properties;

        #endregion Fields

        #region Properties

        public Dictionary<string, Func<object>> Properties
        {
            get
            {
                if (_Properties == null)
                {
                    _Properties = new Dictionary<string, Func<object>>();
                    foreach (var item in GetProperties())
                    {
                        // Keys are upper-cased as they are stored, so two names that differ only
                        // in case make Add throw ArgumentException.
                        _Properties.Add(item.Key.ToUpper(), item.Value);
                    }
                }
                return _Properties;
            }
        }

        #endregion Properties

        #region Methods

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            var name = binder.Name.ToUpper();
            if (!Properties.TryGetValue(name, out var func))
            {
                result = null;
                return false;
            }
            // The getter runs on each access, so the value returned is current rather than
            // captured when the dictionary was built.
            result = func();
            return true;
        }

        protected abstract Dictionary<string, Func<object>> GetProperties();

        #endregion Methods
    }
}
