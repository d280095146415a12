using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using telnorix.Application.MenuBase.Definition;
using telnorix.Application.MenuBase.Interfaces;
using telnorix.Application.SecurityBase;
using telnorix.Base.Helpers;
using System.Configuration;

namespace telnorix.Application.MenuBase.Controllers
{
    /// <summary>
    /// Class deals with loading the definition of our menu items
    /// as defined in the menu definition xml file
    /// </summary>
    public class AppMenuDefinitionController
    {
        #region Variables

        private string _menuName = string.Empty;
        private bool _useTranslationHelper = true;
        private IDictionary<string, AppMenuEntryDefinitionXml> _menuDefList;
        private XmlDocument _menuConfigXml;

        #endregion

        #region constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public AppMenuDefinitionController()
        {
            this.SecurityHandler = null;
        }

        /// <summary>
        /// Constructor providing initial menu definition file
        /// </summary>
        /// <param name="menuConfigFile">Filename of menu configuration</param>
        public AppMenuDefinitionController(string menuConfigFile)
            : this()
        {
            this._menuName = menuConfigFile;
            this._menuConfigXml = ConfigurationHandler.GetSchemaFromFile(menuConfigFile, false);
        }

        /// <summary>
        /// Constructor providing initial menu definition file
        /// </summary>
        /// <param name="menuConfigFile">Filename of menu configuration</param>
        /// <param name="useLocalized">Flag to indicate whether language resolution is applied or not</param>
        public AppMenuDefinitionController(string menuConfigFile, bool useLocalized)
            : this()
        {
            this._menuName = menuConfigFile;
            this._menuConfigXml = ConfigurationHandler.GetSchemaFromFile(menuConfigFile, useLocalized);
        }

        /// <summary>
        /// Constructor providing initial menu definition file
        /// </summary>
        /// <param name="resManager">ResourceManager to retrieve resources from</param>
        /// <param name="menuConfigFile">Resource name of the configuration to load</param>
        public AppMenuDefinitionController(System.Resources.ResourceManager resManager, string menuConfigFile)
            : this()
        {
            this._menuName = menuConfigFile;
            this._menuConfigXml = ConfigurationHandler.GetSchemaFromResource(resManager, menuConfigFile, false);
        }

        /// <summary>
        /// Constructor providing initial menu definition file
        /// </summary>
        /// <param name="resManager">ResourceManager to retrieve resources from</param>
        /// <param name="menuConfigFile">Resource name of the configuration to load</param>
        /// <param name="useLocalized">Flag to indicate whether language resolution is applied or not</param>
        public AppMenuDefinitionController(System.Resources.ResourceManager resManager, string menuConfigFile, bool useLocalized)
            : this()
        {
            this._menuName = menuConfigFile;
            this._menuConfigXml = ConfigurationHandler.GetSchemaFromResource(resManager, menuConfigFile, useLocalized);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets/Sets whether to use ILocalizableResource for name translation
        /// Default is true
        /// </summary>
        public bool UseTranslationHelper
        {
            get { return _useTranslationHelper; }
            set { _useTranslationHelper = value; }
        }

        /// <summary>
        /// Property that return the fallback module class name from the AppSettings
        /// </summary>
        protected static string FallbackModuleClassName
        {
            get
            {
                if (_fallbackModuleClassName == null)
                {
                    _fallbackModuleClassName = ConfigurationManager.AppSettings[Settings.KEY_FallbackMenuModule];
                }
                return _fallbackModuleClassName;
            }
        }

        /// <summary>
        /// Security handler for the menu system
        /// Default is set, but may be overwritten when the Menu definition is read
        /// </summary>
        public IAppMenuSecurityHandler SecurityHandler
        {
            get;
            set;
        }

        private static string _fallbackModuleClassName;

        #endregion


        #region Menu loading 

        /// <summary>
        /// Loads the menu configuration and returns a list of IAppMenuEntryDefinition based structures
        /// Definition is loaded from child elements
        /// of menu definition root or an alternatively specified menu definition file
        /// </summary>
        /// <returns></returns>
        public List<IAppMenuEntryDefinition> InitMenuConfiguration()
        {
            return InitMenuConfiguration(this._menuConfigXml.DocumentElement);
        }

        /// <summary>
        /// Loads the menu configuration and returns a list of IAppMenuEntryDefinition based structures
        /// Definition is loaded from the given Xml element of type
        /// </summary>
        /// <returns></returns>
        private List<IAppMenuEntryDefinition> InitMenuConfiguration(XmlElement menuConfigNode)
        {
            List<IAppMenuEntryDefinition> menuList;
            string prefix = string.Empty;
            _menuDefList = new Dictionary<string, AppMenuEntryDefinitionXml>();

            
            AppMenuRootDefinitionXml rootMenu = new AppMenuRootDefinitionXml(menuConfigNode);
            this.SecurityHandler = rootMenu.SecurityHandler;

            // keep a list of all defined menu entries
            LoadMenuItems(menuConfigNode);

            // now retrieve all menu entries underneath the main menu element (or other menu) entry //
            menuList = LoadMenuConfiguration(prefix, menuConfigNode, rootMenu.DefaultAccessMode);

            _menuDefList.Clear();
            _menuDefList = null;

            return menuList;
        }

        /// <summary>
        /// Scans the xml nodes for menu items
        /// </summary>
        /// <param name="menuConfigNode"></param>
        private void LoadMenuItems(XmlElement menuConfigNode)
        {
            AppMenuEntryDefinitionXml menuDefition;

            XmlNodeList MenuNodes = menuConfigNode.SelectNodes(Settings.Element_MenuItem);
            foreach (XmlElement MenuNode in MenuNodes)
            {
                // create menu entry //
                menuDefition = new AppMenuEntryDefinitionXml(MenuNode, UseTranslationHelper);
                // make sure we only add menu items as menu items. 
                // References however must still be resolved
                if (string.IsNullOrEmpty(menuDefition.Reference))
                {
                    this._menuDefList.Add(menuDefition.ID, menuDefition);

                    // check for children
                    if (MenuNode.HasChildNodes)
                    {
                        LoadMenuItems(MenuNode);
                    }
                }
            }
        }
        /// <summary>
        /// Iterates through menus and child menus and prepares a tree structure of
        /// IAppMenuEntryDefinition types that can be applied to a UI level component
        /// </summary>
        /// <param name="parentName"></param>
        /// <param name="menuConfigNode"></param>
        /// <param name="defaultAccessMode"></param>
        private List<IAppMenuEntryDefinition> LoadMenuConfiguration(string parentName, XmlElement menuConfigNode
            , ObjectAccessMode defaultAccessMode)
        {
            AppMenuEntryDefinitionXml menuDefition;
            List<IAppMenuEntryDefinition> menuList = new List<IAppMenuEntryDefinition>();

            XmlNodeList MenuNodes = menuConfigNode.SelectNodes(Settings.Element_MenuItem);
            foreach (XmlElement MenuNode in MenuNodes)
            {
                // create menu entry //
                menuDefition = new AppMenuEntryDefinitionXml(MenuNode, UseTranslationHelper);
                // set the parent name //
                menuDefition.SetParentName(parentName);

                if (!string.IsNullOrEmpty(menuDefition.Reference))
                {
                    if (!_menuDefList.ContainsKey(menuDefition.Reference))
                    {
                        throw new ArgumentException(string.Format(
                            "Menu item ID {0} referenced by {1} is missing from configuration file",
                            menuDefition.Reference,
                            menuDefition.Name));
                    }
                    else
                    {
                        string name = menuDefition.Name;

                        menuDefition = this._menuDefList[menuDefition.Reference];
                        if (menuDefition.Name != name)
                        {
                            // rename a copy, so that other places of the referenced item keep their name //
                            menuDefition = new AppMenuEntryDefinitionXml((XmlElement)((XmlElement)menuDefition.CustomData).CloneNode(true), UseTranslationHelper);
                            menuDefition.SetName(name);
                        }
                    }
                }


                if (menuDefition.CustomMenuCreator != null)
                {
                    if (menuDefition.IsPlaceholder)
                    {
                        // drop placeholder //
                        menuList.AddRange(menuDefition.CustomMenuCreator.GenerateMenuDefinition());
                    }
                    else
                    {
                        // assign results to children //
                        menuDefition.ChildMenus = menuDefition.CustomMenuCreator.GenerateMenuDefinition();
                    }
                }
                else
                    if (MenuNode.HasChildNodes)
                    {
                        menuDefition.ChildMenus = LoadMenuConfiguration(menuDefition.FullName, MenuNode, defaultAccessMode);
                    }


                // Add menu description to following tree only //
                if (!menuDefition.IsPlaceholder || menuDefition.HasChildMenus)
                {
                    
                    menuList.Add(menuDefition);
                }
            }
            return menuList;
        }




        /// <summary>
        /// Tries to retrieve the menu entry from the list of all defined menu entries
        /// </summary>
        /// <param name="menuID">unique menu ID (from definition file)</param>
        /// <returns>null if not found</returns>
        public IAppMenuEntryDefinition GetMenuEntryDefinitionByID(string menuID)
        {
            AppMenuEntryDefinitionXml definition = null;

            // search all menu items and compare their ID attribute //
            string xpath = string.Format("//{0}", Settings.Element_MenuItem);
            XmlElement searchNode = null;
            foreach (XmlElement node in _menuConfigXml.DocumentElement.SelectNodes(xpath))
            {
                if (node.HasAttribute(Settings.Attribute_ID) && node.GetAttribute(Settings.Attribute_ID) == (menuID ?? string.Empty))
                {
                    searchNode = node;
                    break;
                }
            }
            if (searchNode != null)
            {
                definition = new AppMenuEntryDefinitionXml(searchNode, this.UseTranslationHelper);
            }

            return definition;
        }



        #endregion 
    }
}
