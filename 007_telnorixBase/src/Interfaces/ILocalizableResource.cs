/*
 * Localized string source tied to one assembly; TranslationHelper matches HostAssembly against a
 * type's assembly and turns to FallbackContainer entries when that lookup gives nothing.
 */
using System;
using System.Reflection;
using System.Globalization;

namespace telnorix.Base.Interfaces
{
    /// <summary>
    /// Interface definition for localizable resources
    /// </summary>
    public interface ILocalizableResource
    {
        String GetLocalizedString(String stringID, CultureInfo culture);
        
        Assembly HostAssembly { get; }
        
        Boolean FallbackContainer { get; }
    }
}
