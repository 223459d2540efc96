/*
 * Runs login and permission checks against an SQLite database held in memory. xUnit builds a new
 * instance for each test, so every test gets its own manager and its own empty database.
 * CheckLogin sets CurrentUser only when the password matches, and it stores the login time as
 * ticks. UserHasAccessTo matches on the module's full type name and a key string, through direct
 * user rows or through group rows reached by group membership. Rows the tests insert or delete
 * change the result of the next check on the same user object.
 */
using System;
using de.BrileTia.NetInfoman.Permissions;
using Xunit;

namespace NetInfoman.Tests.Permissions
{
    /// <summary>
    /// Login and permissions on a new SQLite database, through the manager's public calls; the rows the
    /// user manager writes are put in with <see cref="PermissionManager.ExecuteNonQuery"/>.
    /// </summary>
    public class PermissionManagerTests
    {
        /// <summary>
        /// ":memory:" creates a database that lives only as long as this manager's connection.
        /// </summary>
        readonly PermissionManager manager = new PermissionManager(":memory:");

        [Fact]
        public void LoginComparesThePasswordAndRecordsTheTime()
        {
            int id = manager.AddUser("anna", "geheim");

            // A failed login leaves CurrentUser null.
            Assert.False(manager.CheckLogin("anna", "falsch"));
            Assert.Null(manager.CurrentUser);
            Assert.True(manager.CheckLogin("anna", "geheim"));
            Assert.Equal("anna", manager.CurrentUser.Username);
            Assert.Equal(id, manager.CurrentUser.UserID);

            using (var com = manager.Connection.CreateCommand())
            {
                com.CommandText = "SELECT lastlogin FROM users WHERE iduser = " + id;
                // lastlogin holds DateTime ticks, so the long converts straight back to a
                // DateTime.
                Assert.True(new DateTime((long)com.ExecuteScalar()) > DateTime.Now.AddMinutes(-1));
            }
        }

        [Fact]
        public void UserAndGroupPermissionsGiveAccess()
        {
            int id = manager.AddUser("bert", "pw");
            Assert.True(manager.CheckLogin("bert", "pw"));
            IUser user = manager.CurrentUser;
            // Permission rows are keyed by the type's full name, so the inserts below use this
            // same string.
            string module = typeof(PermissionManagerTests).FullName;
            Assert.False(user.UserHasAccessTo(typeof(PermissionManagerTests), "edit"));

            manager.ExecuteNonQuery("INSERT INTO userpermissions (iduser, modulename, key) VALUES (@p0, @p1, 'edit')", id, module);
            // The same user object sees the new row, so access is not fixed at login.
            Assert.True(user.UserHasAccessTo(typeof(PermissionManagerTests), "edit"));
            Assert.False(user.UserHasAccessTo(typeof(PermissionManagerTests), "delete"));
            manager.ExecuteNonQuery("DELETE FROM userpermissions");
            Assert.False(user.UserHasAccessTo(typeof(PermissionManagerTests), "edit"));

            manager.ExecuteNonQuery("INSERT INTO groups (name) VALUES ('Lager')");
            // The row id of the insert just run is the new group's id.
            long group = manager.Connection.LastInsertRowId;
            manager.ExecuteNonQuery("INSERT INTO grouppermissions (idgroups, modulename, key) VALUES (@p0, @p1, 'edit')", group, module);
            // A group permission alone grants nothing until the user is put in the group.
            Assert.False(user.UserHasAccessTo(typeof(PermissionManagerTests), "edit"));
            manager.ExecuteNonQuery("INSERT INTO useringroup (iduser, idgroups) VALUES (@p0, @p1)", id, group);
            Assert.True(user.UserHasAccessTo(typeof(PermissionManagerTests), "edit"));
        }
    }
}
