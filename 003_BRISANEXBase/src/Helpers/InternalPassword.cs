/*
 * Exposes one fixed password string to callers.
 */
namespace BRISANEX.Base.Helpers
{
	public class InternalPassword
	{
		/// <summary>
		/// Returns the same literal on every call.
		/// </summary>
		public static string GetValue()
		{
			return "<internal-password>";
		}
	}
}
