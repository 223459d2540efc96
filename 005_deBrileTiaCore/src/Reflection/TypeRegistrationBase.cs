/*
 * Finds types to register by reading TRegistrationAttribute instances from assembly attributes,
 * and hands each listed type to the derived class through Register. The constructor scans every
 * assembly already loaded into the current application domain. When dynamic is set, it also
 * handles every assembly loaded later, until Dispose unsubscribes. Register and
 * TypeCanBeRegistered are virtual calls made from this constructor, so overrides run before the
 * derived constructor bodies and can rely only on field initializers.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace de.BrileTia.Core.Reflection
{
    /// <summary>
    /// Base class for type registrations.
    /// </summary>
    /// <typeparam name="TRegistrationAttribute">The type of the registration attribute.</typeparam>
    public abstract class TypeRegistrationBase<TRegistrationAttribute> : IDisposable where TRegistrationAttribute : TypeRegistrationAttribute
    {
        /// <summary>
        /// Initializes this object.
        /// </summary>
        /// <param name="dynamic">Specifies whether assemblies loaded later are registered as well.</param>
        public TypeRegistrationBase(bool dynamic)
        {
            // Subscribing before the scan means an assembly loaded while the scan runs is not
            // missed. Such an assembly can then be processed twice, so the derived class must
            // tolerate duplicates.
            if (dynamic)
            {
                AppDomain.CurrentDomain.AssemblyLoad += CurrentDomain_AssemblyLoad;
            }
            // GetAssemblies returns a snapshot array, so assemblies loaded during this loop are
            // covered only by the event.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                AddTypesFrom(assembly);
            }
        }

        /// <summary>
        /// Returns the state of the registration.
        /// </summary>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                Dispose(true);
                // The flag is set only after Dispose(true) returns, so a derived override still
                // sees IsDisposed as false while it cleans up.
                IsDisposed = true;
            }
            // No finalizer is declared here, so this call matters only for subclasses that add
            // one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs actual dispose.
        /// </summary>
        /// <param name="disposing">Specifies whether managed resources are released.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing the handler ends dynamic registration and drops the application
                // domain's reference to this object. The removal does nothing harmful when dynamic
                // was false.
                AppDomain.CurrentDomain.AssemblyLoad -= CurrentDomain_AssemblyLoad;
            }
        }

        /// <summary>
        /// Performs the actual registration.
        /// </summary>
        /// <param name="attribute">The registration attribute.</param>
        /// <param name="type">The type to register.</param>
        protected abstract void Register(TRegistrationAttribute attribute, Type type);

        /// <summary>
        /// Returns the state of whether a type can be used for registration.
        /// </summary>
        /// <param name="attribute">The registration attribute.</param>
        /// <param name="type">The type to verify.</param>
        /// <returns><see langword="true"/> if the type can be registered.</returns>
        protected virtual bool TypeCanBeRegistered(TRegistrationAttribute attribute, Type type)
        {
            // Every type is accepted unless a subclass filters.
            return true;
        }

        private void AddTypesFrom(Assembly assembly)
        {
            // Every attribute of type TRegistrationAttribute or a subclass of it is returned and
            // walked with its own types, so a type listed twice is passed to Register twice.
            foreach (TRegistrationAttribute attribute in assembly.GetCustomAttributes(typeof(TRegistrationAttribute)))
            {
                foreach (var type in attribute)
                {
                    // Null entries, which the attribute constructor allows, are skipped before the
                    // filter sees them.
                    if (type == null || !TypeCanBeRegistered(attribute, type))
                    {
                        continue;
                    }
                    Register(attribute, type);
                }
            }
        }

        /// <summary>
        /// This handler runs on the thread that loaded the assembly, so registration may run
        /// concurrently with the initial scan or with other loads.
        /// </summary>
        void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            AddTypesFrom(args.LoadedAssembly);
        }
    }
}
