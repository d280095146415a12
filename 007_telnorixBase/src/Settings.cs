/*
 * Holds string constants used as setting key names; each constant's value equals its name after
 * the KEY_ prefix, so renaming a value changes the key that is looked up.
 */
using System;

namespace telnorix.Base
{
	/// <summary>
	/// Summary description for Settings.
	/// </summary>
	public class Settings
	{
        public const String KEY_UICultures = "UICultures";
        public const String KEY_ApplicationName = "ApplicationName";
        public const String KEY_ApplicationCulture = "ApplicationCulture";
        public const String KEY_ServiceLocatorProvider = "ServiceLocatorProvider";
        public const String KEY_SupportEmail = "SupportEmail";
        [Obsolete("Must be moved to security")]
        public const String KEY_ShowLanguageSelectionOnLogin = "ShowLanguageSelectionOnLogin";
        
    }
}
