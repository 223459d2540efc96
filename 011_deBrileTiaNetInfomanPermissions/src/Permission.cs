/*
 * Value object pairing a permission key with its owning module. Equality covers both strings, so
 * collections find matching permissions by value.
 */
namespace de.BrileTia.NetInfoman.Permissions
{
    sealed class Permission : IPermission
    {
        public Permission(string owner, string key)
        {
            Key = key;
            Owner = owner;
        }

        public Permission(IPermission perm)
        {
            Key = perm.Key;
            Owner = perm.Owner;
        }

        public string Key { get; set; }

        public string Owner { get; set; }

        public override bool Equals(object obj)
        {
            Permission perm = obj as Permission;
            if (perm == null)
            {
                return false;
            }
            return perm.Key == Key && perm.Owner == Owner;
        }

        public override int GetHashCode()
        {
            // Multiplication binds before XOR, so this is (Owner hash * 7) XOR Key hash, and
            // swapping Owner and Key usually changes the hash.
            return Owner.GetHashCode() * 7 ^ Key.GetHashCode();
        }
    }
}
