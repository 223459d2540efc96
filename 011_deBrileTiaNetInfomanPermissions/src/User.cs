using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace de.BrileTia.NetInfoman.Permissions
{
    /// <summary>
    /// The logged-in user; its permissions are read from the database on every question, so changes
    /// in the user manager count at once.
    /// </summary>
    sealed class User : IUser
    {
        readonly PermissionManager manager;

        public User(PermissionManager manager, int userID, string username, bool writeActivityLog)
        {
            this.manager = manager;
            UserID = userID;
            Username = username;
            WriteActivityLog = writeActivityLog;
        }

        public int UserID { get; private set; }

        public string Username { get; private set; }

        public bool WriteActivityLog { get; private set; }

        /// <summary>
        /// Writes the text to the access log if the user's activity is logged.
        /// </summary>
        public bool AddToAccessLog(string str)
        {
            if (!WriteActivityLog)
            {
                return false;
            }
            manager.ExecuteNonQuery("INSERT INTO accesslog (iduser, time, text) VALUES (@p0, @p1, @p2)", UserID, DateTime.Now.Ticks, str);
            return true;
        }

        public bool UserHasAccessTo(Type module, string key)
        {
            return ReadOnlyUserPermissions.Any(p => p.Owner == module.FullName && p.Key == key);
        }

        /// <summary>
        /// The user's own permissions and those of its groups.
        /// </summary>
        public ReadOnlyCollection<IPermission> ReadOnlyUserPermissions
        {
            get
            {
                var perms = new List<IPermission>();
                SQLCommands.GetPermission(string.Format(SQLCommands.GetUserPermissions, UserID), manager.Connection, perms.Add);
                SQLCommands.GetPermission(string.Format(SQLCommands.GetUserGroupPermissions, UserID), manager.Connection, perms.Add);
                return perms.AsReadOnly();
            }
        }
    }
}
