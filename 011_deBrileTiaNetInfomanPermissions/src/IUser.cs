using System;
using System.Collections.ObjectModel;

namespace de.BrileTia.NetInfoman.Permissions
{
    /// <summary>
    /// A user with the permissions given to it and to its groups.
    /// </summary>
    public interface IUser
    {
        int UserID { get; }

        string Username { get; }

        bool AddToAccessLog(string str);

        bool UserHasAccessTo(Type module, string key);

        ReadOnlyCollection<IPermission> ReadOnlyUserPermissions { get; }
    }
}
