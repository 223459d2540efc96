/*
 * Collects, once per closed type T, one instance of each type reported by EnumerateAllTypes that
 * can be created without parameters and is assignable to T. It then sorts these instances and
 * caches them as a read-only list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using de.BrileTia.Core;

namespace de.BrileTia.UI.UIAction
{
    public class UIActions<T> where T : UIActionBase //To use it it in XAML
    {
        #region Fields

        /// <summary>
        /// Static in a generic class, so each T has its own cache.
        /// </summary>
        static ReadOnlyCollection<T> _All;

        #endregion Fields

        #region Constructor

        protected UIActions() { }

        #endregion Constructor

        #region Properties
        public static ReadOnlyCollection<T> All
        {
            get
            {
                if (_All == null)
                {
                    var ret = new List<T>();

                    AppDomain.CurrentDomain.EnumerateAllTypes((assembly, type) =>
                    {
                        if (!type.CanBeConstructedWithoutParameters())
                            return true;

                        if (!typeof(T).IsAssignableFrom(type))
                            return true;

                        var att = type.CreateInstance<T>();
                        ret.Add(att);

                        return true;
                    }, ErrorHandling.Ignore);
                    // Sorting uses UIActionBase.CompareTo, so the list is ordered by Info.Name.
                    ret.Sort();

                    _All = ret.AsReadOnly();
                }
                return _All;
            }
        }
        #endregion Properties
    }
}
