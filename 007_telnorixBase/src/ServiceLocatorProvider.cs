/*
 * Finds concrete, non-generic classes that match an interface in a set of assemblies and creates
 * one instance of each with its parameterless constructor. InitProvider must run first, because it
 * fills the assembly list that FindTypes walks. CreateAll then instantiates what FindTypes
 * returns. ignoreExceptions decides whether a type-load or construction failure is rethrown or the
 * item is skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using telnorix.Base.Interfaces;

namespace telnorix.Base
{
    /// <summary>
    /// Service locator provider over the assemblies of the current AppDomain and those in the
    /// folders (';'-separated) given to InitProvider
    /// </summary>
    public class ServiceLocatorProvider : IServiceLocatorProvider
    {
        List<Assembly> _assemblies = new List<Assembly>();

        public void InitProvider(String appDomains)
        {
            // Calling InitProvider again replaces the list instead of adding to it; a null
            // argument means no extra folders.
            _assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToList();
            foreach (string folder in (appDomains ?? String.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Directory.Exists(folder))
                    continue;
                foreach (string file in Directory.GetFiles(folder, "*.dll").Concat(Directory.GetFiles(folder, "*.exe")))
                {
                    try
                    {
                        string fullName = AssemblyName.GetAssemblyName(file).FullName;
                        // GetAssemblyName reads the file's identity without loading it, and a
                        // non-.NET file throws here and is only logged. Comparing full names loads
                        // an assembly once even when it is already in the AppDomain or sits in two
                        // folders.
                        if (!_assemblies.Any(a => a.FullName == fullName))
                            _assemblies.Add(Assembly.LoadFrom(file));
                    }
                    catch (Exception e)
                    {
                        Gurock.SmartInspect.SiAuto.Main.LogDebug("ServiceLocatorProvider: {0} skipped: {1}", file, e.Message);
                    }
                }
            }
        }

        public IEnumerable<T> GetClassesImplementingInterface<T>(Boolean ignoreExceptions)
        {
            return CreateAll(GetTypesImplementingInterface<T>(ignoreExceptions), ignoreExceptions).Cast<T>().ToList();
        }

        public IEnumerable<T> GetClassesImplementingInterface<T>(String interfaceName, Boolean ignoreExceptions)
        {
            // Types are matched by interface name, either short or full, so "IFoo" matches an
            // interface of that name in any namespace. OfType then drops instances that are not T
            // instead of throwing.
            return CreateAll(GetTypesImplementingInterface(interfaceName, ignoreExceptions), ignoreExceptions).OfType<T>().ToList();
        }

        public IEnumerable<Type> GetTypesImplementingInterface<T>(Boolean ignoreExceptions)
        {
            return FindTypes(t => typeof(T).IsAssignableFrom(t), ignoreExceptions);
        }

        public IEnumerable<Type> GetTypesImplementingInterface(String interfaceName, Boolean ignoreExceptions)
        {
            return FindTypes(t => t.GetInterfaces().Any(i => i.Name == interfaceName || i.FullName == interfaceName), ignoreExceptions);
        }

        IEnumerable<Type> FindTypes(Func<Type, bool> match, bool ignoreExceptions)
        {
            List<Type> found = new List<Type>();
            foreach (Assembly assembly in _assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    if (!ignoreExceptions)
                        throw;
                    // On a partial load the types that did load are kept, and the null entries for
                    // those that failed are dropped.
                    types = e.Types.Where(t => t != null).ToArray();
                }
                // Interfaces, abstract classes and open generic types are excluded before match
                // runs, so every type returned can be passed to Activator.CreateInstance.
                found.AddRange(types.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && match(t)));
            }
            return found;
        }

        static IEnumerable<object> CreateAll(IEnumerable<Type> types, bool ignoreExceptions)
        {
            List<object> objects = new List<object>();
            foreach (Type type in types)
            {
                try
                {
                    objects.Add(Activator.CreateInstance(type));
                }
                catch (Exception e)
                {
                    if (!ignoreExceptions)
                        throw;
                    ErrorHandler.LogError(string.Format("ServiceLocatorProvider: cannot create {0}", type), e);
                }
            }
            return objects;
        }
    }
}
