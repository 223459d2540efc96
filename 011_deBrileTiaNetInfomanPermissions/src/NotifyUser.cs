/*
 * View model for one user row. Scalar properties raise change notifications, and SaveToDBCommand
 * writes the username and activity-log flag back to users. The group list loads on a worker thread
 * on first read, and the add and remove commands then update the database before the in-memory
 * collection. The PermissionContainer overrides aim the inherited permission list and commands at
 * the userpermissions rows for UserID. The IUser members for access checks and logging throw
 * NotSupportedException.
 */
using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Data.SQLite;
using System.Windows;

namespace de.BrileTia.NetInfoman.Permissions
{
    class NotifyUser : PermissionContainer, IUser
    {
        #region Public methods
        public bool AddToAccessLog(string str)
        {
            throw new NotSupportedException();
        }
        public bool UserHasAccessTo(Type module, string key)
        {
            throw new NotSupportedException();
        }
        #endregion


        #region PermissionContainer implementation

        /// <summary>
        /// Builds the INSERT for the permission picked in the base add command; Owner goes into
        /// modulename and Key into key, each with single quotes doubled.
        /// </summary>
        protected override string GetAddPermissionCommandString(Permission perm)
        {
            return "INSERT INTO userpermissions (iduser, modulename, key) VALUES (" + UserID + ", '" + SQLCommands.EscapeString(perm.Owner) + "', '" + SQLCommands.EscapeString(perm.Key) + "')";
        }


        protected override string GetPermissionCommandString()
        {
            return string.Format(@"
            SELECT
                userpermissions.modulename, userpermissions.key
            FROM
                userpermissions
            WHERE
                userpermissions.iduser = {0}", UserID);
        }

        /// <summary>
        /// Uses SelectedPermission, which the base remove command guarantees is non-null through
        /// its CanExecute.
        /// </summary>
        protected override string GetRemovePermissionCommandString()
        {
            return "DELETE FROM userpermissions WHERE iduser = " + UserID + " AND modulename = '" + SQLCommands.EscapeString(SelectedPermission.Owner) + "' AND key = '" + SQLCommands.EscapeString(SelectedPermission.Key) + "'";
        }

        #endregion

        #region Properties

        #region Private Fields
        /// <summary>
        /// Each command field stays null until its property is first read and then holds one
        /// RelayICommand for the object's lifetime.
        /// </summary>
        RelayICommand _AddGroupCommand;

        RelayICommand _ChangePasswordCommand;
        ObservableCollection<NotifyGroup> _Groups;

        DateTime _LastLoginTime;

        RelayICommand _RemoveGroupCommand;

        RelayICommand _SaveToDBCommand;
        NotifyGroup _SelectedGroup;

        int _UserID;
        string _Username;
        bool _WriteActivityLog;
        #endregion

        public ICommand AddGroupCommand
        {
            get
            {
                if (_AddGroupCommand == null)
                {
                    _AddGroupCommand = new RelayICommand(p =>
                    {
                        // The dialog receives the current list, and only a true result continues.
                        // The useringroup insert runs before Groups.Add, so the list changes only
                        // if the row was written.
                        SelectGroupWindow sGW = new SelectGroupWindow(Groups);
                        bool? erg = sGW.ShowDialog();
                        if (erg == null || erg == false)
                        {
                            return;
                        }
                        try
                        {
                            PermissionManager.CurrentManager.ExecuteNonQuery(
                                "INSERT INTO useringroup (iduser, idgroups) VALUES (" + UserID + ", " + sGW.Group.GroupID + ")");
                            Groups.Add(sGW.Group);
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(exc.Message);
                        }
                    });
                }
                return _AddGroupCommand;
            }
        }

        public ICommand ChangePasswordCommand
        {
            get
            {
                if (_ChangePasswordCommand == null)
                {
                    _ChangePasswordCommand = new RelayICommand(p =>
                    {
                        // Closing or cancelling the dialog leaves the stored password untouched.
                        // Otherwise the column receives pew.Password.GetMD5().ToHexString() rather
                        // than the entered text.
                        PasswordEnterWindow pew = new PasswordEnterWindow();
                        bool? Result = pew.ShowDialog();
                        if (Result == null || Result == false)
                        {
                            return;
                        }
                        try
                        {
                            string str = "UPDATE users SET password  = '" + pew.Password.GetMD5().ToHexString() + "' WHERE iduser = " + UserID;
                            manager.ExecuteNonQuery(str);
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(exc.Message);
                        }
                    });
                }
                return _ChangePasswordCommand;
            }
        }

        public ObservableCollection<NotifyGroup> Groups
        {
            get
            {
                // The first read with a manager returns an empty collection at once and starts the
                // query on a worker thread. Assigning _Groups first keeps later reads from
                // starting a second load. Without a manager the getter returns null and loads
                // nothing.
                if (_Groups == null && manager != null)
                {
                    _Groups = new ObservableCollection<NotifyGroup>();
                    Task.Run(() =>
                        {
                            ObservableCollection<NotifyGroup> _tmpGroups = new ObservableCollection<NotifyGroup>();
                            try
                            {
                                string str = String.Format(SQLCommands.GetUserGroups, UserID);
                                // Rows are collected in a separate collection on the worker, so
                                // the bound collection is never filled item by item off the UI
                                // thread.
                                using (SQLiteCommand com = new SQLiteCommand(str, manager.Connection))
                                {
                                    using (SQLiteDataReader reader = com.ExecuteReader())
                                    {
                                        while (reader.Read())
                                        {
                                            NotifyGroup ng = new NotifyGroup();
                                            ng.GroupID = reader["idgroups"].ChangeType<int>();
                                            ng.GroupName = reader["name"].ToString();
                                            _tmpGroups.Add(ng);
                                        }
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                // After a database error, the rows read before it still become the
                                // new list.
                                MessageBox.Show(exc.Message);
                            }
                            // Replacing the collection through the setter raises PropertyChanged,
                            // so bindings switch from the empty placeholder to the loaded list.
                            Groups = _tmpGroups;
                        });
                }
                return _Groups;
            }
            set
            {
                _Groups = value;
                RaisePropertyChanged("Groups");
            }
        }

        /// <summary>
        /// Held only in memory here; nothing in this class writes it to the database.
        /// </summary>
        public DateTime LastLoginTime
        {
            get
            {
                return _LastLoginTime;
            }
            set
            {
                _LastLoginTime = value;
                RaisePropertyChanged("LastLoginTime");
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<IPermission> ReadOnlyUserPermissions
        {
            get { throw new NotSupportedException(); }
        }

        public ICommand RemoveGroupCommand
        {
            get
            {
                if (_RemoveGroupCommand == null)
                {
                    _RemoveGroupCommand = new RelayICommand(p =>
                    {
                        // Enabled only while a group is selected, so the delete below can read
                        // SelectedGroup.GroupID.
                        return SelectedGroup != null;
                    }, p =>
                    {
                        if (MessageBox.Show(PResourceLoader.FindString("eintragWirklichLoeschenFrage"), PResourceLoader.FindString("loeschen"), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                        try
                        {
                            // The useringroup row is deleted first, and the group leaves Groups
                            // only if that succeeded.
                            manager.ExecuteNonQuery("DELETE FROM useringroup WHERE iduser = " + UserID + " AND idgroups = " + SelectedGroup.GroupID);
                            Groups.Remove(SelectedGroup);
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(exc.Message);
                        }

                    });
                }
                return _RemoveGroupCommand;
            }
        }

        public ICommand SaveToDBCommand
        {
            get
            {
                if (_SaveToDBCommand == null)
                {
                    _SaveToDBCommand = new RelayICommand(p =>
                    {
                        try
                        {
                            // Example: Username O'Neil, WriteActivityLog true and UserID 5 give
                            // UPDATE users SET username='O''Neil', logactivity=1 WHERE iduser = 5.
                            manager.ExecuteNonQuery("UPDATE users SET username='" + SQLCommands.EscapeString(Username) +
                                "', logactivity=" + (WriteActivityLog ? 1 : 0) + " WHERE iduser = " + UserID);
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(exc.Message);
                        }
                    });
                }
                return _SaveToDBCommand;
            }
        }

        /// <summary>
        /// Set from the bound list; RemoveGroupCommand reads it both in CanExecute and when
        /// deleting.
        /// </summary>
        public NotifyGroup SelectedGroup
        {
            get { return _SelectedGroup; }
            set
            {
                _SelectedGroup = value;
                RaisePropertyChanged("SelectedGroup");
            }
        }

        public int UserID
        {
            get { return _UserID; }
            set
            {
                _UserID = value;
                RaisePropertyChanged("UserID");
            }
        }

        public string Username
        {
            get { return _Username; }
            set
            {
                _Username = value;
                RaisePropertyChanged("Username");
            }
        }

        public bool WriteActivityLog
        {
            get { return _WriteActivityLog; }
            set
            {
                _WriteActivityLog = value;
                RaisePropertyChanged("WriteActivityLog");
            }
        }

        #endregion
    }
}
