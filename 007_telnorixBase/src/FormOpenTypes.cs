namespace telnorix.Base
{
	/// <summary>
	/// Summary description for FormOpenTypes.
	/// </summary>
	public enum FormOpenTypes
	{
		Show = 0,
		ShowDialog = 1,
		ShowPopup = 2
    }
}
