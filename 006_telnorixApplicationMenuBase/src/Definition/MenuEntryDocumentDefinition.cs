using System;
using telnorix.Application.MenuBase.Interfaces;

namespace telnorix.Application.MenuBase.Definition
{
    /// <summary>
    /// Menu entry definition for a document with a given type
    /// </summary>
    public class MenuEntryDocumentDefinition : AppMenuEntryDefinitionBase
    {
        private string m_docName = string.Empty;
        private string m_iconName = string.Empty;
        private Type m_type = null;

        /// <summary>
        /// Constructor with document name
        /// </summary>
        /// <param name="name"></param>
        public MenuEntryDocumentDefinition(string name)
            : base()
        {
            m_docName = name;
        }

        /// <summary>
        /// Constructor with document name and icon
        /// </summary>
        /// <param name="name"></param>
        /// <param name="iconName"></param>
        public MenuEntryDocumentDefinition(string name, string iconName)
            : this(name)
        {
            m_iconName = iconName;
        }


        /// <summary>
        /// Contructor with document name and type
        /// properties come as array of key, value pair combination
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="properties"></param>
        public MenuEntryDocumentDefinition(string name, Type type, string[] properties)
            : this(name)
        {
            m_type = type;
            //convert the properties to our structure
            InitProperties(properties);
        }

        /// <summary>
        /// Contructor with document name and type
        /// properties come as array of key, value pair combination
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="properties"></param>
        public MenuEntryDocumentDefinition(string name, string iconName, Type type, string[] properties)
            : this(name, iconName)
        {
            m_type = type;
            //convert the properties to our structure
            InitProperties(properties);
        }

        #region Helper methods

        /// <summary>
        /// convert properties from properties as array of key/value pair combination
        /// into our dictionary based structure
        /// </summary>
        /// <param name="properties"></param>
        private void InitProperties(string[] properties)
        {
            m_properties = new System.Collections.Generic.Dictionary<string, string>();
            for (int i = 0, count = properties.Length / 2; i < count; i++)
            {
                m_properties.Add(properties[i * 2], properties[i * 2 + 1]);
            }
        }

        #endregion

        #region Overriden properties

        /// <summary>
        /// Returns the name of document (only as far as the menu system is concerned)
        /// </summary>
        public override string Name
        {
            get 
            {
                return m_docName;
            }
        }

        /// <summary>
        /// Access to the icon name, not the icon itself
        /// </summary>
        public override string IconName
        {
            get { return m_iconName; }
        }

        /// <summary>
        /// Return the document type as module name
        /// </summary>
        public override string ModuleClassName
        {
            get { return m_type != null ? m_type.Name : string.Empty; }
        }

        /// <summary>
        ///  Return document type itself
        /// </summary>
        public override Type ModuleClassType
        {
            get { return m_type; }
        }

 
        #endregion
    }
}
