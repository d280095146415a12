namespace telnorix.Base
{
	/// <summary>
	/// Summary description for ProgressStatus.
	/// </summary>
	public enum ProgressStatus
	{
		NotStarted = 0,
		InProgress,
		Completed,
		Failed
	}
}
