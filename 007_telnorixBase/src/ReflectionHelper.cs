/*
 * Resolves a class name to a Type and instantiates it through its parameterless constructor.
 * Type.GetType runs first, and for types outside the calling assembly and mscorlib it needs an
 * assembly-qualified name. When that gives nothing, every assembly loaded in the AppDomain is
 * scanned for the part of the name before the first comma.
 */
using System;

namespace telnorix.Base
{
    /// <summary>
    /// Creates types and objects from class names ("Namespace.Class" or "Namespace.Class, Assembly")
    /// </summary>
    public class ReflectionHelper
    {
        public static bool TryCreateTypeFromClassName(ref Type type, string className)
        {
            type = null;
            if (string.IsNullOrEmpty(className))
                return false;
            try
            {
                // Some malformed names throw even with throwOnError false; the exception is logged
                // and the assembly scan below still runs.
                type = Type.GetType(className, false);
            }
            catch (Exception e)
            {
                ErrorHandler.LogError(string.Format("ReflectionHelper: bad class name {0}", className), e);
            }
            if (type == null)
            {
                string name = className.Split(',')[0].Trim();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(name, false);
                    if (type != null)
                        break;
                }
            }
            return type != null;
        }

        public static object CreateObjectFromClassName(string className)
        {
            Type type = null;
            if (!TryCreateTypeFromClassName(ref type, className))
                throw new TypeLoadException(string.Format("Class {0} not found", className));
            // Throws when the type is abstract or has no public parameterless constructor.
            return Activator.CreateInstance(type);
        }
    }
}
