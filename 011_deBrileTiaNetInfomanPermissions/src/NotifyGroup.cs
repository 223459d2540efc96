/*
 * View model for one group: GroupID and GroupName raise change notifications, and SpeicherCommand
 * writes the name back to the groups table. The three overrides point PermissionContainer's load,
 * add and remove logic at the grouppermissions rows for GroupID.
 */
using System;
using System.Windows;
using System.Windows.Input;
using de.BrileTia.Core.UI;

namespace de.BrileTia.NetInfoman.Permissions
{
    class NotifyGroup : PermissionContainer
    {
        #region PrivateFields

        int _GroupID;

        string _GroupName;
        RelayICommand _SpeicherCommand;
        #endregion

        #region Property
        public int GroupID
        {
            get { return _GroupID; }
            set
            {
                _GroupID = value;
                RaisePropertyChanged("GroupID");
            }
        }

        public string GroupName
        {
            get { return _GroupName; }
            set
            {
                _GroupName = value;
                RaisePropertyChanged("GroupName");
            }
        }

        public ICommand SpeicherCommand
        {
            get
            {
                if (_SpeicherCommand == null)
                {
                    // Created once on first access. The UPDATE uses the current GroupName and
                    // GroupID with single quotes in the name doubled, and a database error is
                    // shown in a message box instead of propagating.
                    _SpeicherCommand = new RelayICommand(p =>
                    {
                        try
                        {
                            manager.ExecuteNonQuery("UPDATE groups SET name = '" + SQLCommands.EscapeString(GroupName) + "' WHERE idgroups = " + GroupID);
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(exc.Message);
                        }
                    });
                }
                return _SpeicherCommand;
            }
        }
        #endregion

        protected override string GetAddPermissionCommandString(Permission perm)
        {
            return "INSERT INTO grouppermissions (idgroups, modulename, key) VALUES (" + GroupID + ", '" + SQLCommands.EscapeString(perm.Owner) + "', '" + SQLCommands.EscapeString(perm.Key) + "')";
        }

        protected override string GetPermissionCommandString()
        {
            // Same query text as SQLCommands.GetGroupPermissions, filled with GroupID; for GroupID
            // 4 the filter becomes idgroups = 4.
            return string.Format(@"
            SELECT
                grouppermissions.modulename, grouppermissions.key
            FROM
                grouppermissions
            WHERE
                grouppermissions.idgroups = {0}", GroupID);
        }

        /// <summary>
        /// Reads SelectedPermission, which the base remove command's CanExecute requires to be
        /// non-null.
        /// </summary>
        protected override string GetRemovePermissionCommandString()
        {
            return "DELETE FROM grouppermissions WHERE idgroups = " + GroupID + " AND modulename = '" + SQLCommands.EscapeString(SelectedPermission.Owner) + "' AND key = '" + SQLCommands.EscapeString(SelectedPermission.Key) + "'";
        }
    }
}
