using System;
using System.Collections.Generic;

namespace telnorix.Base.Interfaces
{
    /// <summary>
    /// Provider interface for ServiceLocator utilities
    /// </summary>
    public interface IServiceLocatorProvider
    {
        void InitProvider(String appDomains);
        
        /// <summary>
        /// This method returns an enumerable of the specified type that implements
        /// the defined iface and may ignore any exceptions that may arise in the
        /// process of finding types
        /// </summary>
        IEnumerable<T> GetClassesImplementingInterface<T>(Boolean ignoreExceptions);
        
        /// <summary>
        /// This method returns an enumerable of the specified type that implements
        /// the defined iface and may ignore any exceptions that may arise in the
        /// process of finding types
        /// </summary>
        IEnumerable<T> GetClassesImplementingInterface<T>(String interfaceName, Boolean ignoreExceptions);
        
        IEnumerable<Type> GetTypesImplementingInterface<T>(Boolean ignoreExceptions);
        IEnumerable<Type> GetTypesImplementingInterface(String interfaceName, Boolean ignoreExceptions);
    }
}
