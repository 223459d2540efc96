/*
 * Static SQL helpers. GetPermission runs a query and hands each row to a callback as a Permission,
 * and EscapeString doubles single quotes for string literals. The constants are String.Format
 * templates whose placeholders take user or group ids.
 */
using System;
using System.Data.SQLite;

namespace de.BrileTia.NetInfoman.Permissions
{
    static class SQLCommands
    {
        /// <summary>
        /// The query must return columns named modulename and key. The callback runs synchronously
        /// for each row while the reader is still open, and the command and reader are disposed
        /// afterwards, even on an exception.
        /// </summary>
        public static void GetPermission(string command, SQLiteConnection connection, Action<Permission> action)
        {
            using (var readCommand = new SQLiteCommand(command, connection))
            {
                using (var reader = readCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var ownerName = reader["modulename"].ToString();
                        var key = reader["key"].ToString();
                        action.Invoke(new Permission(ownerName, key));
                    }
                }
            }
        }

        public static string EscapeString(string value)
        {
            // Example: O'Neil becomes O''Neil; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }


        public const string GetGroupPermissions = @"
            SELECT
                grouppermissions.modulename, grouppermissions.key
            FROM
                grouppermissions
            WHERE
                grouppermissions.idgroups = {0}";


        /// <summary>
        /// Joins users, useringroup and grouppermissions to list the permissions a user gets
        /// through group membership.
        /// </summary>
        public const string GetUserGroupPermissions = @"
            SELECT
                grouppermissions.modulename, grouppermissions.key
            FROM
                users,
                useringroup,
                grouppermissions
            WHERE
                users.iduser = useringroup.iduser AND
                useringroup.idgroups = grouppermissions.idgroups AND
                users.iduser = {0}";


        public const string GetUserGroups = @"
            SELECT
                groups.name, groups.idgroups
            FROM
                groups,
                useringroup
            WHERE
                groups.idgroups = useringroup.idgroups AND
                useringroup.iduser = {0}";


        public const string GetUserPermissions = @"
            SELECT
                userpermissions.modulename, userpermissions.key
            FROM
                userpermissions
            WHERE
                userpermissions.iduser = {0}";


        /// <summary>
        /// {0} takes the new lastlogin value and {1} the user id.
        /// </summary>
        public const string SetUserLastLoginTime = "UPDATE users SET lastlogin = {0} WHERE iduser = {1}";
    }
}
