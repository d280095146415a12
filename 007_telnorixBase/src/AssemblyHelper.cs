using System;
using System.IO;
using System.Reflection;

namespace telnorix.Base
{
    public class AssemblyHelper
    {
        /// <summary>
        /// Return the version of the specified type assembly.
        /// </summary>
        public static string AssemblyVersion(Type t)
        {
            string moduleFullName = t.Module.FullyQualifiedName;
            return System.Reflection.AssemblyName.GetAssemblyName(moduleFullName).Version.ToString();
        }
        
        /// <summary>
        /// Return the definition name of the assembly containing the Type {t}
        /// </summary>
        public static string AssemblyName(Type t)
        {
            string fileName = t.Assembly.ManifestModule.Name;
            return Path.GetFileNameWithoutExtension(fileName);
        }
    }
}
