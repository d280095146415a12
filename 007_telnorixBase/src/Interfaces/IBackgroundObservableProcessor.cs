/*
 * Adds to a background job the progress state a watcher can read, namely messages, status and step
 * counts, together with methods to advance or finish that progress.
 */
using System;
using System.Collections.ObjectModel;

namespace telnorix.Base.Interfaces
{
    public interface IBackgroundObservableProcessor : IBackgroundProcessor
    {
        ReadOnlyCollection<String> ProgressMessages { get; }
        
        ProgressStatus Status { get; }
        
        int TotalSteps { get; }
        int CurrentStep { get; }

        void UpdateProgress();
        void UpdateProgress(String message);
        void CompleteProgress(Boolean completeOk);
        void CompleteProgress(Boolean completeOk, String message);
        
        void InitializeProcessingSteps();
    }
}
