using System;
using System.Collections.Generic;
using telnorix.Application.MenuBase.Interfaces;
using telnorix.Base;
using telnorix.Base.Helpers;

namespace telnorix.Application.MenuBase.Definition
{
    /// <summary>
    /// Base implementation of the menu entry definition interface
    /// </summary>
    public abstract class AppMenuEntryDefinitionBase : IAppMenuEntryDefinition
    {
        #region Variables

        //parent related information
        private string m_Id = string.Empty;
        private string m_parentName = string.Empty;
        private string m_name = string.Empty;

        protected Dictionary<string, string> m_properties = new Dictionary<string, string>();
        private List<string> m_roles = new List<string>();
        private List<IAppMenuEntryDefinition> m_childMenus = null;

        //information for object creation
        private string m_iconName = string.Empty;
        private string m_moduleClassName = string.Empty;

        #endregion
        /// <summary>
        /// Base class constructor
        /// </summary>
        public AppMenuEntryDefinitionBase()
        {
            m_Id = Guid.NewGuid().ToString();
            UseTranslationHelper = true;
        }
        #region Content methods

        /// <summary>
        /// Reset the name for the menu entry
        /// </summary>
        /// <param name="name"></param>
        public virtual void SetName(string name)
        {
            m_name = name;
        }


        /// <summary>
        /// Reset the parent name for this menu item
        /// </summary>
        /// <param name="name"></param>
        public virtual void SetParentName(string name)
        {
            if (string.IsNullOrEmpty(name))
                m_parentName = name;
            else
                m_parentName = string.Format("{0} - ", name);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Name of the menu item
        /// </summary>
        public virtual string Name
        {
            get
            {
                string translated = string.Empty;
                if (UseTranslationHelper)
                {
                    if (!string.IsNullOrEmpty(ID))
                        translated = TranslationHelper.GetTranslation(ID);
                    if (TranslationHelper.IsTranslationMissing(translated))
                        translated = string.Empty;
                }

                if (string.IsNullOrEmpty(translated))
                    translated = m_name;

                return translated;
            }
        }

        public virtual string FullName
        {
            get
            {
                return string.Format("{0}{1}", m_parentName, Name);
            }
        }

        /// <summary>
        /// Icon of the menu item
        /// </summary>
        public virtual string IconName{
            get
                {
                    return m_iconName;
                }
            set
            {
                m_iconName = value;
            }}

        #region Property extension methods

        /// <summary>
        /// Indicated if there are properties assigned to this menu item
        /// </summary>
        public bool HasProperties
        {
            get
            {
                return m_properties != null && m_properties.Count > 0;
            }
        }

        /// <summary>
        /// List of properties string for this menu item
        /// </summary>
        public Dictionary<string, string> Properties
        {
            get
            {
                if (m_properties == null)
                    m_properties = new Dictionary<string, string>();
                return m_properties;
            }
        }

        /// <summary>
        /// Check if given property exists for this menu
        /// </summary>
        /// <param name="propName"></param>
        /// <returns></returns>
        public bool PropertyExists(string propName)
        {
            return Properties.ContainsKey(propName);
        }

        #endregion 

        #region Roles extensions 

        /// <summary>
        /// Flag that indicates whether this menu item is limited to any roles
        /// </summary>
        public bool HasRoles
        {
            get
            {
                return m_roles != null && m_roles.Count > 0;
            }
        }


        /// <summary>
        /// List of roles of this menu
        /// </summary>
        public virtual List<string> Roles
        {
            get
            {
                return m_roles;
            }
        }

        #endregion 

        #region Child menu handling

        /// <summary>
        /// Return module class name or module template name
        /// </summary>
        public virtual string ModuleClassName
        {
            get 
            {
                return m_moduleClassName;
            }
            set
            {
                m_moduleClassName = value;
            }
        }

        /// <summary>
        /// Property that returns the content type as type that is
        /// to be loaded when the menu is invoked
        /// </summary>
        public virtual Type ModuleClassType { 
            get 
            {
                Type retVal = null;
                if (!string.IsNullOrEmpty(ModuleClassName))
                    ReflectionHelper.TryCreateTypeFromClassName(ref retVal, ModuleClassName);
                return retVal;
            }
        }

        /// <summary>
        /// Return a list of children menu items
        /// </summary>
        public List<IAppMenuEntryDefinition> ChildMenus
        {
            get
            {
                if (m_childMenus == null)
                    m_childMenus = new List<IAppMenuEntryDefinition>();
                return m_childMenus;
            }
            set
            {
                if (m_childMenus != null && m_childMenus != value)
                {
                    m_childMenus.Clear();
                    m_childMenus = null;
                }
                m_childMenus = value;
            }
        }

        /// <summary>
        /// Flag that indicates whether there are child menu items
        /// or not
        /// </summary>
        public bool HasChildMenus
        {
            get
            {
                return m_childMenus != null && m_childMenus.Count > 0;
            }
        }


        #endregion


        /// <summary>
        /// Returns unique identifier for the menu item
        /// </summary>
        public virtual string ID
        {
            get
            {
                if (string.IsNullOrEmpty(m_Id))
                    m_Id = Guid.NewGuid().ToString();
                return m_Id;
            }
        }

        /// <summary>
        /// Get /Set flag on whether to use translation helper or not
        /// </summary>
        public bool UseTranslationHelper
        {
            get;
            set;
        }


        #endregion


        #region IAppMenuEntry Members

        public virtual object CustomData { get; set; }

        #endregion


    }
}
