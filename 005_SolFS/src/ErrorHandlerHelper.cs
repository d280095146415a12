/*
 * Exposes one static, mutable Hashtable shared process-wide; nothing here fills or locks it.
 */
using System.Collections;

public class ErrorHandlerHelper
{
	public static Hashtable g_ErrorMessages = new Hashtable();
}
