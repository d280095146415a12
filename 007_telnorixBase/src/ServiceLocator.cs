/*
 * Holds one process-wide IServiceLocatorProvider and forwards interface lookups to it. On first
 * access the provider is built from the class named in the app setting, or is the built-in
 * ServiceLocatorProvider when the setting is empty.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using telnorix.Base.Interfaces;

namespace telnorix.Base
{
    /// <summary>
    /// Finds the classes that implement an interface through the IServiceLocatorProvider that the
    /// ServiceLocatorProvider setting names (ServiceLocatorProvider when it is not set)
    /// </summary>
    public class ServiceLocator
    {
        static IServiceLocatorProvider _provider;

        public static IServiceLocatorProvider Provider
        {
            get
            {
                if (_provider == null)
                {
                    string className = ConfigurationManager.AppSettings[Settings.KEY_ServiceLocatorProvider];
                    IServiceLocatorProvider provider = string.IsNullOrEmpty(className)
                        ? new ServiceLocatorProvider()
                        : (IServiceLocatorProvider)ReflectionHelper.CreateObjectFromClassName(className);
                    // The provider is stored only after InitProvider returns, so a failing
                    // initialization leaves the field null and the next access tries again. The
                    // base directory is passed as the single folder to scan.
                    provider.InitProvider(AppDomain.CurrentDomain.BaseDirectory);
                    _provider = provider;
                }
                return _provider;
            }
        }

        public static IEnumerable<T> GetClassesImplementingInterface<T>(Boolean ignoreExceptions)
        {
            return Provider.GetClassesImplementingInterface<T>(ignoreExceptions);
        }
    }
}
