using de.BrileTia.Core;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace de.BrileTia.NetInfoman.Permissions
{
    /// <summary>
    /// Users, groups and their permissions in a SQLite database: login, the logged-in user and the
    /// catalogue of permissions the program knows.
    /// </summary>
    public class PermissionManager
    {
        #region Schema

        const string CreateTables = @"
            CREATE TABLE IF NOT EXISTS users (iduser INTEGER PRIMARY KEY AUTOINCREMENT, username TEXT NOT NULL, password TEXT, logactivity INTEGER NOT NULL DEFAULT 0, lastlogin INTEGER);
            CREATE TABLE IF NOT EXISTS groups (idgroups INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT NOT NULL);
            CREATE TABLE IF NOT EXISTS useringroup (iduser INTEGER NOT NULL, idgroups INTEGER NOT NULL, PRIMARY KEY (iduser, idgroups));
            CREATE TABLE IF NOT EXISTS userpermissions (iduser INTEGER NOT NULL, modulename TEXT NOT NULL, key TEXT NOT NULL, PRIMARY KEY (iduser, modulename, key));
            CREATE TABLE IF NOT EXISTS grouppermissions (idgroups INTEGER NOT NULL, modulename TEXT NOT NULL, key TEXT NOT NULL, PRIMARY KEY (idgroups, modulename, key));
            CREATE TABLE IF NOT EXISTS accesslog (iduser INTEGER NOT NULL, time INTEGER NOT NULL, text TEXT);";

        #endregion

        readonly List<Permission> registeredPermissions = new List<Permission>();

        /// <summary>
        /// Opens (and creates, when new) the database file and makes this the current manager.
        /// </summary>
        public PermissionManager(string databaseFile)
        {
            Connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = databaseFile }.ToString());
            Connection.Open();
            ExecuteNonQuery(CreateTables);
            CurrentManager = this;
        }

        public static PermissionManager CurrentManager { get; private set; }

        public SQLiteConnection Connection { get; private set; }

        /// <summary>
        /// The user of the last successful <see cref="CheckLogin"/>.
        /// </summary>
        public IUser CurrentUser { get; private set; }

        /// <summary>
        /// Runs a command; the values are bound to @p0, @p1, ...
        /// </summary>
        public void ExecuteNonQuery(string command, params object[] values)
        {
            using (var com = CreateCommand(command, values))
            {
                com.ExecuteNonQuery();
            }
        }

        internal SQLiteCommand CreateCommand(string command, params object[] values)
        {
            var com = new SQLiteCommand(command, Connection);
            for (int i = 0; i < values.Length; i++)
            {
                com.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return com;
        }

        /// <summary>
        /// Compares the MD5 hex of the password with the stored one; on success the user becomes
        /// <see cref="CurrentUser"/> and its last login time is set.
        /// </summary>
        public bool CheckLogin(string user, string pw)
        {
            User loggedIn = null;
            using (var com = CreateCommand("SELECT iduser, username, logactivity FROM users WHERE username = @p0 AND password = @p1", user, (pw ?? "").GetMD5().ToHexString()))
            using (var reader = com.ExecuteReader())
            {
                if (!reader.Read())
                {
                    return false;
                }
                loggedIn = new User(this, reader["iduser"].ChangeType<int>(), reader["username"].ToString(), reader["logactivity"].ChangeType<bool>());
            }
            ExecuteNonQuery(string.Format(SQLCommands.SetUserLastLoginTime, DateTime.Now.Ticks, loggedIn.UserID));
            CurrentUser = loggedIn;
            return true;
        }

        /// <summary>
        /// Shows the login window; true when a user has logged in.
        /// </summary>
        public bool Login()
        {
            return new LoginWindow(this).ShowDialog() == true;
        }

        /// <summary>
        /// Shows the window that edits users, groups and permissions.
        /// </summary>
        public void ShowUserManager()
        {
            new UserManager().ShowDialog();
        }

        /// <summary>
        /// Adds a user with the MD5 hex of the password; returns its id.
        /// </summary>
        public int AddUser(string username, string password)
        {
            ExecuteNonQuery("INSERT INTO users (username, password) VALUES (@p0, @p1)", username, password.GetMD5().ToHexString());
            return (int)Connection.LastInsertRowId;
        }

        /// <summary>
        /// Makes a permission the program checks with <see cref="IUser.UserHasAccessTo"/> selectable in the user manager.
        /// </summary>
        public void RegisterPermission(Type module, string key)
        {
            var perm = new Permission(module.FullName, key);
            if (!registeredPermissions.Contains(perm))
            {
                registeredPermissions.Add(perm);
            }
        }

        /// <summary>
        /// The registered permissions and those already given to a user or group.
        /// </summary>
        internal List<Permission> GetAvailablePermissions()
        {
            var ret = new List<Permission>(registeredPermissions);
            SQLCommands.GetPermission("SELECT modulename, key FROM userpermissions UNION SELECT modulename, key FROM grouppermissions", Connection, p =>
            {
                if (!ret.Contains(p))
                {
                    ret.Add(p);
                }
            });
            return ret.OrderBy(p => p.Owner).ThenBy(p => p.Key).ToList();
        }

        internal List<NotifyUser> GetUsers()
        {
            var ret = new List<NotifyUser>();
            using (var com = CreateCommand("SELECT iduser, username, logactivity, lastlogin FROM users ORDER BY username"))
            using (var reader = com.ExecuteReader())
            {
                while (reader.Read())
                {
                    ret.Add(new NotifyUser
                    {
                        UserID = reader["iduser"].ChangeType<int>(),
                        Username = reader["username"].ToString(),
                        WriteActivityLog = reader["logactivity"].ChangeType<bool>(),
                        LastLoginTime = reader["lastlogin"] is DBNull ? default(DateTime) : new DateTime(reader["lastlogin"].ChangeType<long>())
                    });
                }
            }
            return ret;
        }

        internal List<NotifyGroup> GetGroups()
        {
            var ret = new List<NotifyGroup>();
            using (var com = CreateCommand("SELECT idgroups, name FROM groups ORDER BY name"))
            using (var reader = com.ExecuteReader())
            {
                while (reader.Read())
                {
                    ret.Add(new NotifyGroup { GroupID = reader["idgroups"].ChangeType<int>(), GroupName = reader["name"].ToString() });
                }
            }
            return ret;
        }
    }
}
