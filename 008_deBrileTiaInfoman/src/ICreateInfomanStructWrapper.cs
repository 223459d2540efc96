/*
 * Factories that build a wrapper for a record number at three levels of typing. Each level hides
 * the one below with new, so an implementer must also supply the inherited signatures.
 */
namespace de.BrileTia.Infoman
{
    public interface ICreateInfomanStructWrapper
    {
        IInfomanStructWrapper CreateInfomanStructWrapper(int nummer);
    }
    public interface ICreateInfomanStructWrapper<TStruct> : ICreateInfomanStructWrapper where TStruct : struct
    {
        new IInfomanStructWrapper<TStruct> CreateInfomanStructWrapper(int nummer);
    }

    public interface ICreateInfomanStructWrapper<TStruct, TObject> : ICreateInfomanStructWrapper<TStruct> where TStruct : struct where TObject : IInfomanStructWrapper<TStruct>
    {
        new TObject CreateInfomanStructWrapper(int nummer);
    }
}
