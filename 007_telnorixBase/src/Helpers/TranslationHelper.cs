/*
 * Turns a string ID into localized text using the ILocalizableResource implementations obtained
 * from ServiceLocator. GetTranslation first asks the resource whose HostAssembly is the given
 * type's assembly, then the fallback containers through GetFallbackTranslation, and finally builds
 * an error text starting with STR_Error, which IsTranslationMissing detects. Both resource lists
 * are fetched on first use and kept in static fields shared by all callers. GetLocalizedReportName
 * separately picks a report file name for a language, falling back to English and then to the bare
 * name.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Globalization;
using Gurock.SmartInspect;

using telnorix.Base.Interfaces;

namespace telnorix.Base.Helpers
{
    public class TranslationHelper
    {
        /// <summary>
        /// Prefix of every missing-translation text; IsTranslationMissing tests for it, so changing
        /// it changes what callers recognise as a missing translation.
        /// </summary>
        const String STR_Error = "Translation Error:";
        
        static IEnumerable<ILocalizableResource> _fallback;
        static IEnumerable<ILocalizableResource> _localizators;
        
        
        static IEnumerable<ILocalizableResource> Localizators
        {
            get
            {
                // Fetched once, after which every lookup reuses the same sequence.
                if (_localizators == null)
                {
                    _localizators = ServiceLocator.GetClassesImplementingInterface<ILocalizableResource>(true);
                }
                
                return _localizators;
            }
        }
        
        static IEnumerable<ILocalizableResource> FallBackLocalizators
        {
            get
            {
                // The cached value is a deferred LINQ query, so its filter and the file-time
                // ordering run again each time it is enumerated, including the Count() call in
                // GetFallbackTranslation.
                if (_fallback == null)
                {
                    /*
                     * There might be more than one assembly representing the fallback container.
                     * Prefer the latest one.
                     * */ 
                    _fallback = Localizators.Where(x => x.FallbackContainer)
                            .OrderByDescending(x => File.GetLastWriteTime(x.HostAssembly.Location));
                }
                
                return _fallback;
            }
        }


        public static bool IsTranslationMissing(string translation)
        {
            // Expects a non-null string, such as a GetTranslation result.
            return translation.StartsWith(STR_Error);
        }

        public static string GetTranslation(string strID)
        {
            return GetTranslation(strID, null, null);
        }

        public static string GetTranslation(string strID, Type type)
        {
            return GetTranslation(strID, null, type);
        }
        
        public static string GetTranslation(string strID, object obj)
        {
            // obj must not be null, because its runtime type selects the resource assembly.
            return GetTranslation(strID, null, obj.GetType());
        }
        
        public static string GetTranslation(string strID, CultureInfo culture)
        {
            return GetTranslation(strID, culture, null);
        }
        
        public static string GetTranslation(string strID, CultureInfo culture, object obj)
        {
            return GetTranslation(strID, culture, obj.GetType());
        }

        public static string GetTranslation(string strID, CultureInfo culture, Type type)
        {
            if (culture == null)
                culture = Thread.CurrentThread.CurrentUICulture;

            string translation = String.Empty;
            try
            {
                // With no type the assembly-specific lookup is skipped and the search starts at
                // the fallbacks; otherwise only the first resource registered for that assembly is
                // asked.
                if (type != null)
                {
                    ILocalizableResource ressource = Localizators
                        .Where(x => x.HostAssembly == type.Assembly)
                        .FirstOrDefault();

                    if (ressource != null)
                        translation = ressource.GetLocalizedString(strID, culture);
                }
         
                // Null and empty are treated alike, so a resource returning an empty string still
                // falls through to the fallbacks.
                if (string.IsNullOrEmpty(translation))
                    translation = GetFallbackTranslation(strID, culture);

                if (string.IsNullOrEmpty(translation))
                {
                    // With strID "ID_X" and no type this yields "Translation Error: ID_X missing "
                    // with a trailing space; with a type it appends " in assembly" and the
                    // assembly's full name.
                    translation = GetTranslationError(type, strID);
                    
                    SiAuto.Main.LogError("TranslationHelper.GetTranslation(strID={0}, culture={1}, type={2}) return:{3}", strID, culture, type, translation);
                }
            }
            catch (Exception e1)
            {
                // Exceptions are logged and not rethrown, so the caller receives the error text
                // instead.
                ErrorHandler.LogError(e1);
                translation = GetTranslationError(type, strID);
                
                SiAuto.Main.LogError("TranslationHelper.GetTranslation(strID={0}, culture={1}, type={2})", strID, culture, type);
                SiAuto.Main.LogException(e1);
            }

            return translation;
        }
        
        static string GetFallbackTranslation(string strID, CultureInfo culture)
        {
            string translation = String.Empty;
            // Newest host assembly first; the first non-empty string wins and ends the search.
            foreach (ILocalizableResource localizator in FallBackLocalizators)
            {
                SiAuto.Main.LogDebug("TranslationHelper.GetFallbackTranslation(strID={0}, culture={1}) - FallBackLocalizator = {2}", strID, culture, localizator);
                
                translation = localizator.GetLocalizedString(strID, culture);
                if (!string.IsNullOrEmpty(translation))
                    return translation;
            }

            if (FallBackLocalizators.Count() == 0)
                SiAuto.Main.LogError("TranslationHelper.GetFallbackTranslation(strID={0}, culture={1}) - no FallBackLocalizator found", strID, culture);
            else
                SiAuto.Main.LogError("TranslationHelper.GetFallbackTranslation(strID={0}, culture={1}) - empty localized string", strID, culture);

            // Reached only when no fallback gave text, returning what the last fallback returned,
            // or String.Empty when there were none.
            return translation;
        }
        
        static string GetTranslationError(Type t, string strID)
        {
            return String.Format("{0} {1} missing {2}", STR_Error, strID, t == null ? String.Empty : String.Format(" in assembly {0}", t.Assembly.FullName));
        }
        
        public static string GetLocalizedReportName(string rootReportName, string rootpath, string langCode)
        {
            string rootName = Path.GetFileNameWithoutExtension(rootReportName);
            string rootExt = Path.GetExtension(rootReportName);

            // For rootReportName "Sales.rpt" and langCode "de", this checks Sales_de.rpt under
            // rootpath, then Sales_en.rpt, and returns "Sales_de", "Sales_en" or "Sales"; any
            // directory or extension in rootReportName is dropped from the result.
            string localizedReportName = String.Format("{0}_{1}", rootName, langCode);

            string filePath = Path.Combine(rootpath, String.Format("{0}{1}", localizedReportName, rootExt));
            FileInfo fi = new FileInfo(filePath);
            if (!fi.Exists)
            {
                // try with default culture
                localizedReportName = String.Format("{0}_{1}", rootName, "en");
                filePath = Path.Combine(rootpath, String.Format("{0}{1}", localizedReportName, rootExt));
                fi = new FileInfo(filePath);
                if (!fi.Exists)
                {
                    // cannot find matching culture, set root report name
                    localizedReportName = rootName;
                }                
            }

            return localizedReportName;
        }
    }
}
