/*
 * Wraps one inner exception in a distinct AggregateException type for targeted catching.
 */
using System;

using de.BrileTia.Core;

namespace de.BrileTia.UI.SaveWindowState
{
    public class GetAdditionalDataException : AggregateException
    {
        public GetAdditionalDataException(Exception innerException) : base(innerException) { }
    }
}
