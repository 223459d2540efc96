/*
 * Carries the exception and its terminating flag to each crash collector, which appends
 * CrashInformation items to one shared list that the CrashInfoCollected handlers then consume.
 */
using System;
using System.Collections.Generic;

namespace de.BrileTia.Core.Diagnostics
{
    public class CollectCrashInformationEventArgs : EventArgs
    {
        internal CollectCrashInformationEventArgs(Exception exception, bool isTerminating)
        {
            Exception = exception;
            IsTerminating = isTerminating;
            CrashInformation = new List<CrashInformation>();
        }
        public List<CrashInformation> CrashInformation { get; }
        public Exception Exception { get; }
        public bool IsTerminating { get; }

        public void Add(CrashInformation item)
        {
            this.CrashInformation.Add(item);
        }
    }
}
