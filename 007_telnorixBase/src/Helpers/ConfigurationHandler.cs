/*
 * Loads XML documents from a file or a ResourceManager and can prefer a localized variant whose
 * name comes from LocalizationHelper.LocalizedFileName. A relative file path is resolved against
 * the application base directory. A resource lookup falls back to the plain name and accepts byte
 * arrays or any object whose string form is XML.
 */
using System;
using System.IO;
using System.Resources;
using System.Xml;

namespace telnorix.Base.Helpers
{
    /// <summary>
    /// Loads XML configurations (schemas) from files or resources; localized ones are looked up
    /// first under LocalizationHelper.LocalizedFileName (name_xx.ext), then under the plain name
    /// </summary>
    public class ConfigurationHandler
    {
        public static XmlDocument GetSchemaFromFile(string fileName, bool useLocalized)
        {
            if (!Path.IsPathRooted(fileName))
                fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            if (useLocalized)
            {
                // The localized name is joined to the original file's directory, and when no such
                // file exists the plain path stays; a missing plain file makes Load throw.
                string localized = Path.Combine(Path.GetDirectoryName(fileName), LocalizationHelper.LocalizedFileName(fileName));
                if (File.Exists(localized))
                    fileName = localized;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            return doc;
        }

        public static XmlDocument GetSchemaFromResource(ResourceManager resManager, string resourceName, bool useLocalized)
        {
            object content = null;
            if (useLocalized)
                content = resManager.GetObject(LocalizationHelper.LocalizedFileName(resourceName));
            if (content == null)
                content = resManager.GetObject(resourceName);
            if (content == null)
                throw new ArgumentException(string.Format("Resource {0} not found", resourceName));

            XmlDocument doc = new XmlDocument();
            // Byte arrays are parsed as a stream, so any byte order mark or encoding declaration
            // in them applies; any other object goes through ToString and LoadXml.
            if (content is byte[])
                doc.Load(new MemoryStream((byte[])content));
            else
                doc.LoadXml(content.ToString());
            return doc;
        }
    }
}
