/*
 * Defines an exception reporting that a named database is not initialized, with the name placed in
 * its message.
 */
namespace de.BrileTia.Infoman.DBA
{
    public class DBNotInitializedException : InfomanException
    {
        /// <summary>
        /// Passes null as the inner exception to the two-argument constructor, so both constructors
        /// build the same message.
        /// </summary>
        public DBNotInitializedException(string dbName) : this(dbName, null)
        {
        }

        public DBNotInitializedException(string dbName, System.Exception innerException) : base("Database " + dbName + " is not initialized!", innerException)
        {
        }
    }
}
