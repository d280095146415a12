namespace telnorix.Base
{
	/// <summary>
	/// Summary description for ProcessStatus.
	/// </summary>
	public enum ProgressStatus
	{
		NotStarted = 0,
		InProgress,
		Completed,
		Failed
	}
}
