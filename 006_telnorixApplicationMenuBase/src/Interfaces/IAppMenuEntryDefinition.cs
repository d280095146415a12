using System;
using System.Collections.Generic;
using System.Linq;


namespace telnorix.Application.MenuBase.Interfaces
{
    /// <summary>
    /// Contract definition for objects encapsulating all information needed
    /// to create a single menu item in the target menu
    /// Information comes from the instantiating controller (MenuController) that
    /// utilizes the MenuDefinition creator to create the context
    /// </summary>
    public interface IAppMenuEntryDefinition
    {
        /// <summary>
        /// Content for IAppMenuEntry.Name, menu text //
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Return full name of the menu item including its path
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// icon related to module / menu item
        /// </summary>
        string IconName { get; }

        #region Property extensions

        #region Properties

        /// <summary>
        /// Indicated if there are properties to be supplied to the module that is to be created
        /// </summary>
        bool HasProperties { get; }

        /// <summary>
        /// List of properties string for this menu item
        /// </summary>
        Dictionary<string, string> Properties { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Check the existence of a property by name
        /// </summary>
        /// <param name="propName">Name of property</param>
        /// <returns>True if exists, otherwise false</returns>
        bool PropertyExists(string propName);

        #endregion 

        #endregion

        #region Additional roles

        /// <summary>
        /// List of (menu) specific roles. Each menu can provide specific roles
        /// i.e. this menu item only for users that abelong to the role "Administrator"
        /// </summary>
        List<string> Roles { get; }

        /// <summary>
        /// Indicates if we have roles in this menu
        /// </summary>
        bool HasRoles { get; }

        #endregion

        #region Child menu handling

        /// <summary>
        /// Contains a list of child menus for this item or null
        /// </summary>
        List<IAppMenuEntryDefinition> ChildMenus { get; }

        /// <summary>
        /// Indicates if child menus are available or not
        /// </summary>
        bool HasChildMenus { get; }

        /// <summary>
        /// return module class name or module template name
        /// </summary>
        string ModuleClassName { get; set; }

        /// <summary>
        /// Property that returns the content type as type that is
        /// to be loaded when the menu is invoked
        /// </summary>
        Type ModuleClassType { get; }

        /// <summary>
        /// Returns the id of this menu item
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Getter Setter to enable (true - default) or disable the module
        /// from using the TranslationHelper
        /// Setting to false results in retrieving always untranslated strings
        /// </summary>
        bool UseTranslationHelper
        { get; set; }


        #endregion

        #region IAppMenuEntry Members

        /// <summary>
        /// Declaration to access custom user data
        /// </summary>
        object CustomData
        {
            get; set;
        }

        #endregion
    }
}
