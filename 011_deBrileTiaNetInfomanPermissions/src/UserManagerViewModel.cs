using de.BrileTia.Core.UI;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace de.BrileTia.NetInfoman.Permissions
{
    /// <summary>
    /// Lists the users and groups of the current manager and adds and removes them; each user and group
    /// edits itself through its own commands.
    /// </summary>
    class UserManagerViewModel : NotifyBase
    {
        #region PrivateFields
        RelayICommand _AddGroupCommand;
        RelayICommand _AddUserCommand;
        ObservableCollection<NotifyGroup> _Groups;
        RelayICommand _RemoveGroupCommand;
        RelayICommand _RemoveUserCommand;
        NotifyGroup _SelectedGroup;
        NotifyUser _SelectedUser;
        ObservableCollection<NotifyUser> _Users;
        #endregion

        public UserManagerViewModel()
        {
            if (manager != null)
            {
                Users = new ObservableCollection<NotifyUser>(manager.GetUsers());
                Groups = new ObservableCollection<NotifyGroup>(manager.GetGroups());
            }
        }

        PermissionManager manager
        {
            get { return PermissionManager.CurrentManager; }
        }

        #region Property
        /// <summary>
        /// Adds a group; the parameter is its name.
        /// </summary>
        public ICommand AddGroupCommand
        {
            get
            {
                if (_AddGroupCommand == null)
                {
                    _AddGroupCommand = new RelayICommand(p => !string.IsNullOrWhiteSpace(p as string), p =>
                    {
                        try
                        {
                            manager.ExecuteNonQuery("INSERT INTO groups (name) VALUES (@p0)", p);
                            var group = new NotifyGroup { GroupID = (int)manager.Connection.LastInsertRowId, GroupName = (string)p };
                            Groups.Add(group);
                            SelectedGroup = group;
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

        /// <summary>
        /// Adds a user; the parameter is its name, the password is asked for.
        /// </summary>
        public ICommand AddUserCommand
        {
            get
            {
                if (_AddUserCommand == null)
                {
                    _AddUserCommand = new RelayICommand(p => !string.IsNullOrWhiteSpace(p as string), p =>
                    {
                        PasswordEnterWindow pew = new PasswordEnterWindow();
                        if (pew.ShowDialog() != true)
                        {
                            return;
                        }
                        try
                        {
                            var user = new NotifyUser { UserID = manager.AddUser((string)p, pew.Password), Username = (string)p };
                            Users.Add(user);
                            SelectedUser = user;
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(exc.Message);
                        }
                    });
                }
                return _AddUserCommand;
            }
        }

        public ObservableCollection<NotifyGroup> Groups
        {
            get { return _Groups; }
            set
            {
                _Groups = value;
                RaisePropertyChanged("Groups");
            }
        }

        public ICommand RemoveGroupCommand
        {
            get
            {
                if (_RemoveGroupCommand == null)
                {
                    _RemoveGroupCommand = new RelayICommand(p => SelectedGroup != null, p =>
                    {
                        if (MessageBox.Show(PResourceLoader.FindString("eintragWirklichLoeschenFrage"), PResourceLoader.FindString("loeschen"), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                        try
                        {
                            manager.ExecuteNonQuery("DELETE FROM useringroup WHERE idgroups = @p0; DELETE FROM grouppermissions WHERE idgroups = @p0; DELETE FROM groups WHERE idgroups = @p0", SelectedGroup.GroupID);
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

        public ICommand RemoveUserCommand
        {
            get
            {
                if (_RemoveUserCommand == null)
                {
                    _RemoveUserCommand = new RelayICommand(p => SelectedUser != null, p =>
                    {
                        if (MessageBox.Show(PResourceLoader.FindString("eintragWirklichLoeschenFrage"), PResourceLoader.FindString("loeschen"), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                        try
                        {
                            manager.ExecuteNonQuery("DELETE FROM useringroup WHERE iduser = @p0; DELETE FROM userpermissions WHERE iduser = @p0; DELETE FROM users WHERE iduser = @p0", SelectedUser.UserID);
                            Users.Remove(SelectedUser);
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(exc.Message);
                        }
                    });
                }
                return _RemoveUserCommand;
            }
        }

        public NotifyGroup SelectedGroup
        {
            get { return _SelectedGroup; }
            set
            {
                _SelectedGroup = value;
                RaisePropertyChanged("SelectedGroup");
            }
        }

        public NotifyUser SelectedUser
        {
            get { return _SelectedUser; }
            set
            {
                _SelectedUser = value;
                RaisePropertyChanged("SelectedUser");
            }
        }

        public ObservableCollection<NotifyUser> Users
        {
            get { return _Users; }
            set
            {
                _Users = value;
                RaisePropertyChanged("Users");
            }
        }
        #endregion
    }
}
