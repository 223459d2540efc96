/*
 * Base for user and group view models that holds a permission list and the commands that edit it.
 * Subclasses supply the SELECT, INSERT and DELETE text. The list loads on a worker thread on first
 * read, and the add and remove commands run their SQL first, touching the collection only when it
 * succeeds. Database errors are shown in message boxes rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using de.BrileTia.Core.UI;

namespace de.BrileTia.NetInfoman.Permissions
{
    abstract class PermissionContainer : NotifyBase
    {
        #region PrivateFields

        /// <summary>
        /// Each command field is created on first read of its property and then reused.
        /// </summary>
        RelayICommand _AddPermissionCommand;

        ObservableCollection<Permission> _Permissions;

        RelayICommand _RemovePermissionCommand;

        Permission _SelectedPermission;
        #endregion

        public ICommand AddPermissionCommand
        {
            get
            {
                if (_AddPermissionCommand == null)
                {
                    _AddPermissionCommand = new RelayICommand(p =>
                    {
                        // The dialog receives the current list; a null or false result ends the
                        // command without any database call.
                        SelectPermissionWindow sPW = new SelectPermissionWindow(Permissions);
                        bool? erg = sPW.ShowDialog();
                        if (erg == null || erg == false)
                        {
                            return;
                        }
                        try
                        {
                            // Uses PermissionManager.CurrentManager directly, so an override of
                            // manager does not change where this insert goes.
                            PermissionManager.CurrentManager.ExecuteNonQuery(GetAddPermissionCommandString(sPW.Permission));
                            Permissions.Add(sPW.Permission);
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(exc.Message);
                        }
                    });
                }
                return _AddPermissionCommand;
            }
        }

        protected abstract string GetAddPermissionCommandString(Permission perm);

        public ObservableCollection<Permission> Permissions
        {
            get
            {
                // Assigning an empty collection before starting the task makes later reads return
                // it instead of starting another load. Without a manager the getter returns null.
                if (_Permissions == null && manager != null)
                {
                    _Permissions = new ObservableCollection<Permission>();
                    Task.Run(() =>
                        {
                            var ret = new ObservableCollection<Permission>();
                            try
                            {
                                // Rows go into a local collection, which the setter then swaps in
                                // while raising PropertyChanged so bindings see the loaded list.
                                // After an error, the rows read so far are still assigned.
                                SQLCommands.GetPermission(GetPermissionCommandString(), manager.Connection, p => ret.Add(p));
                            }
                            catch (Exception exc)
                            {
                                MessageBox.Show(exc.Message);
                            }
                            this.Permissions = ret;
                        });
                }
                return _Permissions;
            }
            set
            {
                _Permissions = value;
                RaisePropertyChanged("Permissions");
            }
        }

        protected abstract string GetPermissionCommandString();

        public ICommand RemovePermissionCommand
        {
            get
            {
                if (_RemovePermissionCommand == null)
                {
                    _RemovePermissionCommand = new RelayICommand(p =>
                    {
                        return SelectedPermission != null;
                    }, p =>
                    {
                        if (MessageBox.Show(PResourceLoader.FindString("eintragWirklichLoeschenFrage"), PResourceLoader.FindString("loeschen"), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                        try
                        {
                            // The DELETE is built from SelectedPermission before Remove runs, and
                            // Remove finds the entry through Permission.Equals, by Owner and Key.
                            manager.ExecuteNonQuery(GetRemovePermissionCommandString());
                            Permissions.Remove(SelectedPermission);
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(exc.Message);
                        }
                       
                    });
                }
                return _RemovePermissionCommand;
            }
        }

        protected abstract string GetRemovePermissionCommandString();

        public Permission SelectedPermission
        {
            get { return _SelectedPermission; }
            set
            {
                _SelectedPermission = value;
                RaisePropertyChanged("SelectedPermission");
            }
        }

        /// <summary>
        /// Loading and removal go through this property, which returns
        /// PermissionManager.CurrentManager unless overridden.
        /// </summary>
        protected virtual PermissionManager manager
        {
            get { return PermissionManager.CurrentManager; }
        }
    }
}
