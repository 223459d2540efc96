using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;

namespace de.BrileTia.Core.UI {
    /// <summary>
    /// Provides an interface for describing an assembly.
    /// </summary>
    public interface IAboutAssembly: IComparable, IComparable<IAboutAssembly> {
        /// <summary>
        /// The described assembly and its parsed name, plus extra display entries; implementations
        /// compare each other to sort them.
        /// </summary>
        Assembly Assembly { get; }
        AssemblyName AssemblyName { get; }
        IEnumerable<IAboutAssemblyInfo> Infos { get; }
    }
    /// <summary>
    /// Provides an interface for a list of items.
    /// </summary>
    /// <typeparam name="T">Type of items in the list.</typeparam>
    /// <typeparam name="TSelectedValue">The selected value.</typeparam>
    public interface IItemsList<out T, TSelectedValue>: IItemsList {
        /// <summary>
        /// Typed views that hide the untyped members of the base interface.
        /// </summary>
        new IEnumerable<T> Items { get; }
        new T SelectedItem { get; }
        new TSelectedValue SelectedValue { get; set; }
    }
    /// <summary>
    /// Provides an interface for an editable list of items.
    /// </summary>
    public interface IItemsEditList: IItemsList {
        #region Send updates about:
        /// <summary>
        /// The user is requesting to add a new item.
        /// </summary>
        ICommand AddCommand { get; }
        /// <summary>
        /// The user is requesting to change the selected item.
        /// </summary>
        ICommand ChangeCommand { get; }
        /// <summary>
        /// The user is requesting to remove the selected item.
        /// </summary>
        ICommand DeleteCommand { get; }
        #endregion
    }
    /// <summary>
    /// Provides an interface for a list of items.
    /// </summary>
    public interface IItemsList: INotifyPropertyChanged {
        /// <summary>
        /// Gets the items to display in the list.
        /// </summary>
        IEnumerable Items { get; }
        /// <summary>
        /// Gets the selected item in the list.
        /// </summary>
        INotifyPropertyChanged SelectedItem { get; }
        /// <summary>
        /// Gets the selected value in the list.
        /// </summary>
        object SelectedValue { get; set; }
        /// <summary>
        /// Gets the total count of items needed to be loaded
        /// from source to display all items.
        /// </summary>
        long TotalItemCount { get; }
    }
    /// <summary>
    /// Provides an interface for asynchronous operation which can
    /// get in a loading state when accessng its Item property.
    /// </summary>
    public interface IAsyncLazy : IIsLoading {
        /// <summary>
        /// Value that can be loading; WaitForValue blocks until it is loaded.
        /// </summary>
        object Item { get; }
        object WaitForValue();
    }
    /// <summary>
    /// Provides an interface for asynchronous operation which can
    /// get in a loading state when accessng its Item property.
    /// </summary>
    public interface IAsyncLazy<out T> : IIsLoading, IAsyncLazy {
        new T Item { get; }
        new T WaitForValue();
    }
    /// <summary>
    /// Provides an interface for object whose source has the ability
    /// to export.
    /// </summary>
    public interface IHaveExportCommand {
        /// <summary>
        /// Gets the command used to carry out the export.
        /// </summary>
        ICommand ExportCommand { get; }
    }
    /// <summary>
    /// Provides an interface for an event notifer, bound
    /// to the IsLoading property.
    /// </summary>
    public interface IIsLoading {
        /// <summary>
        /// Raised after the IsLoading property has changed.
        /// </summary>
        event LSValueEventHandler<IIsLoading, bool> IsLoadingChanged;
        /// <summary>
        /// Gets whether or not the respective object is in a loading state.
        /// </summary>
        bool IsLoading { get; }
    }
    /// <summary>
    /// Provides an interface for an event notifer, bound
    /// to the IsLoading property and the ability to set it
    /// manually.
    /// </summary>
    public interface IIsLoadingSettable : IIsLoading {
        /// <summary>
        /// Gets or sets whether or not the respective object is in a loading state.
        /// </summary>
        new bool IsLoading { get; set; }
    }
}
