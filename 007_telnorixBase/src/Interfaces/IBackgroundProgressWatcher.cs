/*
 * Progress display that a background processor reports into: it is set up with a title and step
 * count, receives updates, and raises StartBackgroundProcessor to launch the attached processor.
 */
using System;

namespace telnorix.Base.Interfaces
{
    public interface IBackgroundProgressWatcher
    {
		void InitProgress(String title, String progressMessage, int maxSteps);
		void UpdateProgress(String progressMessage);
		void CompleteProgress(Boolean failed);
		void CompleteProgress(String completeMessage);
		
		event EventHandler StartBackgroundProcessor;

		IBackgroundObservableProcessor BackgroundProcessor { get; set; }
		
        void InitUpdateUI(string title, string message);
		void StartProgressWatcher();
		
		[Obsolete]
		void StopProgress();
    }
}
