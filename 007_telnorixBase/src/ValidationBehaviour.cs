namespace telnorix.Base
{
	/// <summary>
	/// Summary description for ValidationBehaviour.
	/// </summary>
	public enum ValidationBehaviour
	{
		ThrowException = 0,
		ReturnFalse = 1
	}
}
