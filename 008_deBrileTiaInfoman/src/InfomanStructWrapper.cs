/*
 * Wraps a native record struct in a class that raises property change notifications and carries a
 * lookup number, Nummer, with -1 meaning none assigned. Derived wrappers read and write the struct
 * through InternesItem. They use PrepareString to strip characters that would disturb C string
 * handling and to cut text to the native field length. Cloning, CreateInstance and UpdateWith all
 * copy the struct by value together with the number. The non-generic interface members route to
 * the generic ones, so either view works on the same data.
 */
using System;
using System.Linq;
using System.Text;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Core;
using de.BrileTia.Core.UI;

namespace de.BrileTia.Infoman
{
    /// <summary>
    /// A wrapper around a DBA structure
    /// </summary>
    /// <typeparam name="T">Stored type</typeparam>
    [Serializable]
    public abstract class InfomanStructWrapper<T> : NotifyBase, IInfomanStructWrapper<T> where T : struct
    {
        /// <summary>
        /// Internal stored object
        /// </summary>
        protected T InternesItem;

        /// <summary>
        /// -1 stands for no lookup number; it stays when a constructor without a number is used or
        /// when CreateInstance is passed -1.
        /// </summary>
        private Int32 _Nummer = -1;
        /// <summary>
        /// Value of lookup array used for searching this stored item
        /// </summary>
        public virtual Int32 Nummer
        {
            get { return _Nummer; }
            // Setting always raises PropertyChanged, even when the value does not change.
            set
            {
                _Nummer = value;
                RaisePropertyChanged("Nummer");
            }
        }

        /// <summary>
        /// Wrapping c-tor
        /// </summary>
        /// <param name="mm">Item to wrap</param>
        public InfomanStructWrapper(T mm)
        {
            // The struct is copied in, so later changes to the caller's mm are not seen here.
            InternesItem = mm;
        }

        /// <summary>
        /// Wrapping c-tor with number given
        /// </summary>
        /// <param name="mm">Item to wrap</param>
        /// <param name="nummer">Lookup number used for storing this item</param>
        public InfomanStructWrapper(T mm, Int32 nummer)
        {
            InternesItem = mm;
            // Written to the field directly, so no PropertyChanged is raised during construction.
            _Nummer = nummer;
        }

        /// <summary>
        /// Empty c-tor
        /// </summary>
        public InfomanStructWrapper()
        {
            // A zero-filled struct, with Nummer left at -1.
            InternesItem = new T();
        }

        /// <summary>
        /// Creates an instance of a type with an internal object. NOT FOR DIRECT USE. Overwrite in <typeparamref name="W"/> to allow users to create instances of their own type safely!
        /// </summary>
        /// <typeparam name="W"><see cref="InfomanStructWrapper{T}"/> derived type to create.</typeparam>
        /// <typeparam name="S">Struct of stored type for Infoman engine.</typeparam>
        /// <param name="baseObj">The stored struct</param>
        /// <param name="nummer">Assigned lookup number for this instance. Use -1 to let default..</param>
        /// <returns>A valid instance of type <typeparamref name="W"/>.</returns>
        public static W CreateInstance<W, S>( S baseObj, int nummer )
            where W : InfomanStructWrapper<S>, new()
            where S : struct
        {
            // W's parameterless constructor runs first; then the struct and the number are written
            // straight to the fields, overwriting whatever that constructor set and raising no
            // change notification.
            W res = new W();
            ( (InfomanStructWrapper<S>)res ).InternesItem = baseObj;
            ( (InfomanStructWrapper<S>)res )._Nummer = nummer;
            return res;
        }

        /// <summary>
        /// Removes characters from <paramref name="str"/> that interfere with C language.
        /// </summary>
        /// <param name="str">String to clean</param>
        /// <returns>Cleand string</returns>
        protected virtual String RemoveCEscapeChars( String str )
        {
            // Null, empty and whitespace-only input comes back unchanged, without filtering.
            if ( String.IsNullOrWhiteSpace( str ) )
                return str;

            // Keeps characters above code 31 except the double quote and the percent sign; for
            // example, 50% "off" followed by a tab becomes 50 off.
            return RemoveInvalidChars( str, ( c ) => {
                switch ( c )
                {
                    case '"':
                    case '%':
                        return false;
                }
                return c > 31;
            } );
        }

        protected String RemoveInvalidChars( String str, Func<char, bool> check )
        {
            if ( String.IsNullOrWhiteSpace( str ) )
                return str;

            // The input length is enough capacity because characters are only ever dropped.
            StringBuilder sb = new StringBuilder( str.Length );
            for ( int i = 0; i < str.Length; i++ )
                if ( check( str[i] ) )
                    sb.Append( str[i] );
            return sb.ToString();
        }

        /// <summary>
        /// Removes C-escape characters and trims a string to fit in an buffer.
        /// </summary>
        /// <param name="str">String to clean.</param>
        /// <param name="maxLength">Maximum allowed length.</param>
        /// <returns>Clean string.</returns>
        protected String PrepareString( String str, Int32 maxLength )
        {
            // Filtering comes before clamping so the length limit counts only kept characters:
            // with maxLength 5, a%b%cdef filters to abcdef and clamps to abcde, whereas clamping
            // first would leave only abc.
            str = this.RemoveCEscapeChars( str );
            str = this.ClampStringLength( str, maxLength );
            return str;
        }

        /// <summary>
        /// Clamps a string to a specific length.
        /// </summary>
        /// <param name="str">The string to clamp.</param>
        /// <param name="length">Maximum allowed length.</param>
        /// <returns>Clamped string value.</returns>
        public String ClampStringLength( String str, Int32 length )
        {
            // Null, empty and whitespace-only input is returned as it is.
            if ( String.IsNullOrWhiteSpace( str ) )
                return str;
            // Keeps the first length characters and drops the rest.
            if ( str.Length > length )
                return str.Substring( 0, length );
            return str;
        }

        /// <summary>
        /// Creates a clone. NOT FOR DIRECT USE. Overwrite with :new in derived classes.
        /// </summary>
        /// <returns></returns>
        public virtual InfomanStructWrapper<T> Clone()
        {
            // Builds an instance of the runtime derived type, not of this base, which needs a
            // public parameterless constructor on that type.
            InfomanStructWrapper<T> it = (InfomanStructWrapper<T>)Activator.CreateInstance( this.GetType() );
            // Struct assignment copies the fields, but any arrays or other references inside the
            // struct are shared with the original.
            it.InternesItem = this.InternesItem;
            // Goes through the Nummer property, so a derived override of Nummer takes part.
            it.Nummer = this.Nummer;

            return it;
        }

        /// <summary>
        /// Create a clone to the specified type. Basically calls <see cref="Clone"/> and casts.
        /// </summary>
        /// <typeparam name="I">Type to clone to</typeparam>
        /// <returns>Clone</returns>
        public I Clone<I>() where I : InfomanStructWrapper<T>
        {
            // Throws InvalidCastException when the clone's runtime type is not I.
            return (I)this.Clone();
        }

        #region ICloneable Member

        /// <summary>
        /// All three interface clones return the same virtual Clone, so an override changes every
        /// path.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        IInfomanStructWrapper Core.ICloneable<IInfomanStructWrapper>.Clone()
        {
            return Clone();
        }

        IInfomanStructWrapper<T> Core.ICloneable<IInfomanStructWrapper<T>>.Clone()
        {
            return Clone();
        }
        #endregion

        #region IComparable
        public virtual Int32 CompareTo(object obj)
        {
            // Anything that is not an IInfomanStructWrapper, including null, returns -1, which
            // orders this instance before it.
            IInfomanStructWrapper it = obj as IInfomanStructWrapper;
            if (it == null)
                return -1;
            // Orders by lookup number only: 3 compared with 7 is negative, and the struct contents
            // are ignored, so different records with equal numbers compare as 0.
            return this.Nummer.CompareTo(it.Nummer);
        }
        #endregion

        #region IInfomanStructWrapper Member

        /// <summary>
        /// Returns a non-generic version of <see cref="GetGenericBaseObject"/>
        /// </summary>
        /// <returns>Copy of struct contained in this instance.</returns>
        public object GetBaseObject()
        {
            // The returned struct is boxed, so changing it does not affect this wrapper.
            return GetGenericBaseObject();
        }

        /// <summary>
        /// Returns the struct contained in this instance.
        /// </summary>
        /// <returns>Copy of struct contained in this instance.</returns>
        public T GetGenericBaseObject()
        {
            // Returns a copy; to change the record, modify the copy and pass it to SetBaseObject.
            return this.InternesItem;
        }

        /// <summary>
        /// Non-generic version of <see cref="SetBaseObject(T)"/>.
        /// Requires <paramref name="obj"/> to by a struct of type <typeparamref name="T"/>.
        /// </summary>
        /// <param name="obj">New  struct of type <typeparamref name="T"/>.</param>
        /// <exception cref="ArgumentException"><paramref name="obj"/> is not of type <typeparamref name="T"/></exception>
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        public void SetBaseObject( object obj )
        {
            if ( obj == null )
                throw new ArgumentNullException( "obj" );
            // The exact type is required, so only a boxed T passes.
            if ( obj.GetType() != typeof( T ) )
                throw new ArgumentException( "object is not of type " + typeof( T ).FullName );
            SetBaseObject( (T)obj );
        }

        /// <summary>
        /// Sets the struct contained in this instance.
        /// </summary>
        /// <param name="obj">New struct.</param>
        public virtual void SetBaseObject( T obj )
        {
            // Replaces the whole struct; Nummer is left as it was.
            this.InternesItem = obj;
            this.RaisePropertyChanged( String.Empty ); //invalidate everything
        }

        /// <summary> 
        /// Replaces this instance's stored struct and lookup number with that of another.
        /// </summary>
        /// <param name="item">New item.</param>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is null.</exception>
        public virtual void UpdateWith( IInfomanStructWrapper item )
        {
            if ( item == null )
                throw new ArgumentNullException( "item" );

            // Takes the number first and then the struct through the object overload, so item must
            // wrap the same struct type T or an ArgumentException follows; each step raises its
            // own change notification.
            this.Nummer = item.Nummer;
            this.SetBaseObject( item.GetBaseObject() );
        }
        #endregion
    }

}
