/*
 * Single test shared by the record structs: whether the slot holds a used record.
 */
namespace de.BrileTia.Infoman.DBA
{
    public interface IIsUsed
    {
        bool IsUsed { get; }
    }
}
