using System;

namespace de.BrileTia.Core.Threading {
    /// <summary>
    /// Defines an interface for a <see cref="BackgroundQueue">Background Queue Worker</see> based on a <see cref="Thread">Thread</see>.
    /// </summary>
    public interface IBackgroundQueueWorker {
        /// <summary>
        /// Gets the current progress the worker is at if working.
        /// </summary>
        BackgroundQueueWorkerProgress CurrentProgress { get; }
        /// <summary>
        /// True while a work item is being executed.
        /// </summary>
        bool IsWorking { get; }
        /// <summary>
        /// Gets the name of this worker.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Gets the current work item a worker is assigned to.
        /// </summary>
        IWorkItem WorkItem { get; }
        /// <summary>
        /// Sets the <see cref="IWorkItem">work</see> a worker is assigned to.
        /// </summary>
        void SetWork(BackgroundQueueWorkerPoolItemHandle worker, IWorkItem work);
    }
    /// <summary>
    /// Defines an interface for an item which can be done by a <see cref="BackgroundQueue">Background Queue Worker</see> based on a <see cref="Thread">Thread</see>.
    /// </summary>
    public interface IWorkItem {
        /// <summary>
        /// Executes the work defined by the type deriving from this interface.
        /// </summary>
        void Execute(BackgroundQueue queue, IProgress progress);
    }
}
