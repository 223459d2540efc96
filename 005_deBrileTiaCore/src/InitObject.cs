/*
 * Tracks whether an object is inside an initialization phase: BeginInit stores a guard, disposing
 * it through EndInit or the returned IDisposable ends the phase, and subclasses react in
 * OnIsInitializingChanged.
 */
using System;
using System.Xml.Serialization;

namespace de.BrileTia.Core
{
    [Serializable]
    public abstract class InitObject : IInit
    {
        internal sealed class InitGuard : DisposableGuard<InitObject>
        {
            public InitGuard(InitObject obj) : base(obj)
            {
                // This runs before BeginInit stores the guard, so IsInitializing still reads false
                // inside the callback.
                obj.OnIsInitializingChanged(true);
            }

            protected override void Dispose(bool disposing, InitObject obj)
            {
                // Cleared before the callback, so IsInitializing already reads false when the
                // callback receives false.
                obj.currentInitGaurd = null;
                obj.OnIsInitializingChanged(false);
            }
        }

        [NonSerialized]
        private InitGuard currentInitGaurd;

        [XmlIgnore]
        public bool IsInitializing
        {
            get { return currentInitGaurd != null; }
        }

        public IDisposable BeginInit()
        {
            if (currentInitGaurd != null)
            {
                throw new InvalidOperationException("A initialization is already running!");
            }

            currentInitGaurd = new InitGuard(this);

            return currentInitGaurd;
        }

        public void EndInit()
        {
            currentInitGaurd?.Dispose();
        }

        protected virtual void OnIsInitializingChanged(bool isInitializing)
        { 
        }
    }
}
