using System;
using System.Collections.Generic;
using System.Linq;
using telnorix.Application.MenuBase.Interfaces;


namespace telnorix.Application.MenuBase.Definition
{
    /// <summary>
    /// Implementation of the IAppMenuEntryDefinition to be generated from code or database stored layout
    /// </summary>
    public class AppMenuEntryDefinitionGeneric : IAppMenuEntryDefinition
    {
        #region Variables

        private Dictionary<string, string> _prop;
        private List<string> _roles;
        private List<IAppMenuEntryDefinition> _childMenus;

        private Type _classType;
        private string _className = string.Empty;

        #endregion


        /// <summary>
        /// Constructor
        /// </summary>
        public AppMenuEntryDefinitionGeneric()
        {
            _prop = new Dictionary<string, string>();
            _roles = new List<string>();
            _childMenus = new List<IAppMenuEntryDefinition>();
            this.UseTranslationHelper = true;
        }

        #region Public properties

        /// <summary>
        /// Return name of the menu entry
        /// </summary>
        public string Name {get;set;}

        /// <summary>
        /// Return the full name of the menu incl. parent relations
        /// This is the generic form. Derived classes may provide the
        /// parent path scheme
        /// </summary>
        public string FullName
        {
            get { return Name; }
        }
        /// <summary>
        /// Name of the icon relative to the application icon directory. Can be null
        /// </summary>
        public string IconName 
        {get;set;}

        /// <summary>
        /// Indicated if there are properties assigned to this menu item
        /// </summary>
        public bool HasProperties
        {
            get
            {
                return _prop.Keys.Count > 0;
            }
        }

        /// <summary>
        /// List of properties string for this menu item
        /// </summary>
        public Dictionary<string, string> Properties
        {
            get
            {
                return _prop;
            }
        }

        /// <summary>
        /// Check if given property exists for this menu
        /// </summary>
        /// <param name="propName"></param>
        /// <returns></returns>
        public bool PropertyExists(string propName)
        {
            return _prop.Keys.Contains(propName);
        }

        /// <summary>
        /// List of (menu) specific roles.
        /// </summary>
        public List<string> Roles
        {
            get { return _roles; }
        }

        /// <summary>
        /// Indicated if there are roles to be checked for this menu item
        /// </summary>
        public bool HasRoles
        {
            get { return _roles.Count > 0; }
        }

        /// <summary>
        /// List of a sub menu items
        /// </summary>
        public List<IAppMenuEntryDefinition> ChildMenus
        {
            get 
            {
                return _childMenus;
            }
        }

        /// <summary>
        /// Indicates if there are sub menu items for this menu item
        /// </summary>
        public bool HasChildMenus
        {
            get { return _childMenus.Count > 0; }
        }

        /// <summary>
        /// Name of the module to be loaded when this menu is activated. Can be empty
        /// </summary>
        public string ModuleClassName
        {
            get { return _className; }
            set
            {
                if (value != _className)
                {
                    //reset the cached type and store new class name for type retrieval
                    _classType = null;
                    _className = value;
                }
            }
        }

        /// <summary>
        /// Type information for the module to be started
        /// </summary>
        public Type ModuleClassType
        {
            get 
            {
                if (_classType == null && !string.IsNullOrEmpty(_className))
                {
                    Base.ReflectionHelper.TryCreateTypeFromClassName(ref _classType, _className);
                }
                return _classType;
            }
        }

        /// <summary>
        /// Initialization for this menu entry.
        /// </summary>
        public string ID 
        {get;set;}

        /// <summary>
        /// Reference to the ILocalizableResource class
        /// If set to false translation aware methods like Name getters will return untranslated strings
        /// </summary>
        public bool UseTranslationHelper
        { get; set; }

        #endregion

        #region IAppMenuEntry Members

        /// <summary>
        /// Custom user data for menu derived from DefinitionBase
        /// </summary>
        public virtual object CustomData { get; set; }

        #endregion
    }
}
