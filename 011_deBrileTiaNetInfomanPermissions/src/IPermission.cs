namespace de.BrileTia.NetInfoman.Permissions
{
    /// <summary>
    /// A permission: a key within a module (the owner).
    /// </summary>
    public interface IPermission
    {
        string Key { get; }

        string Owner { get; }
    }
}
