using System;
using System.Linq;
using de.BrileTia.NetInfoman.Permissions;
using Xunit;

namespace NetInfoman.Tests.Permissions
{
    /// <summary>
    /// Login and permissions on a new SQLite database, as the login window and the user manager use them.
    /// </summary>
    public class PermissionManagerTests
    {
        // The permission commands' SQL, reached through the container's own methods.
        class UserCommands : NotifyUser
        {
            public string Add(Permission p) => GetAddPermissionCommandString(p);
            public string Remove() => GetRemovePermissionCommandString();
        }

        class GroupCommands : NotifyGroup
        {
            public string Add(Permission p) => GetAddPermissionCommandString(p);
            public string Remove() => GetRemovePermissionCommandString();
        }

        readonly PermissionManager manager = new PermissionManager(":memory:");

        [Fact]
        public void LoginComparesThePasswordAndListsTheUser()
        {
            manager.AddUser("anna", "geheim");

            Assert.False(manager.CheckLogin("anna", "falsch"));
            Assert.Null(manager.CurrentUser);
            Assert.True(manager.CheckLogin("anna", "geheim"));
            Assert.Equal("anna", manager.CurrentUser.Username);

            var listed = new UserManagerViewModel().Users.Single();
            Assert.Equal("anna", listed.Username);
            Assert.True(listed.LastLoginTime > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public void GroupAndPermissionCommandsChangeAccess()
        {
            int id = manager.AddUser("bert", "pw");
            Assert.True(manager.CheckLogin("bert", "pw"));
            IUser user = manager.CurrentUser;
            var perm = new Permission(typeof(PermissionManagerTests).FullName, "edit");
            Assert.False(user.UserHasAccessTo(typeof(PermissionManagerTests), "edit"));

            var userCommands = new UserCommands { UserID = id, SelectedPermission = perm };
            manager.ExecuteNonQuery(userCommands.Add(perm));
            Assert.True(user.UserHasAccessTo(typeof(PermissionManagerTests), "edit"));
            Assert.False(user.UserHasAccessTo(typeof(PermissionManagerTests), "delete"));
            manager.ExecuteNonQuery(userCommands.Remove());
            Assert.False(user.UserHasAccessTo(typeof(PermissionManagerTests), "edit"));

            manager.ExecuteNonQuery("INSERT INTO groups (name) VALUES (@p0)", "Lager");
            var groupCommands = new GroupCommands { GroupID = (int)manager.Connection.LastInsertRowId, SelectedPermission = perm };
            manager.ExecuteNonQuery(groupCommands.Add(perm));
            Assert.False(user.UserHasAccessTo(typeof(PermissionManagerTests), "edit"));
            // What the user's AddGroupCommand runs after the group is picked.
            manager.ExecuteNonQuery("INSERT INTO useringroup (iduser, idgroups) VALUES (" + id + ", " + groupCommands.GroupID + ")");
            Assert.True(user.UserHasAccessTo(typeof(PermissionManagerTests), "edit"));
            manager.ExecuteNonQuery(groupCommands.Remove());
            Assert.False(user.UserHasAccessTo(typeof(PermissionManagerTests), "edit"));
        }
    }
}
