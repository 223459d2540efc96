using System;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Holds one <typeparamref name="T"/> per feature list type (<see cref="MERKMALTYPE.MIN"/>..<see cref="MERKMALTYPE.MAX"/>).
    /// </summary>
    [Serializable]
    public class MerkmalStorage<T>
    {
        private readonly T[] items = new T[(int)MERKMALTYPE.MAX + 1];

        public T this[MERKMALTYPE type]
        {
            get => items[(int)type];
            set => items[(int)type] = value;
        }
    }
}
