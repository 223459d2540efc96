/*
 * Contract for record wrappers that are numbered, comparable, cloneable and bindable. The wrapped
 * struct is read and written as object, or as T in the generic form, and UpdateWith takes another
 * wrapper.
 */
using de.BrileTia.Core;
using System;
using System.ComponentModel;

namespace de.BrileTia.Infoman
{
    public interface IInfomanStructWrapper : IComparable, INotifyPropertyChanged, ICloneable<IInfomanStructWrapper>
    {
        int Nummer
        {
            get;
            set;
        }

        object GetBaseObject();

        void SetBaseObject(object obj);

        void UpdateWith(IInfomanStructWrapper item);
    }
    public interface IInfomanStructWrapper<T> : IInfomanStructWrapper, ICloneable<IInfomanStructWrapper<T>> where T : struct
    {
        T GetGenericBaseObject();

        void SetBaseObject(T obj);

    }
}
