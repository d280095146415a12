using System;
using System.Collections.Generic;
using telnorix.Application.MenuBase.Events;
using telnorix.Application.Interfaces;


namespace telnorix.Application.MenuBase.Interfaces
{
    /// <summary>
    /// Contract definition for the controller class that deals with the handling of
    /// the menu items and process the user function requests for each menu
    /// </summary>
    public interface IAppMenuController
    {
        /// <summary>
        /// The menu definition collection implementing the menu definitions
        /// </summary>
        List<IAppMenuEntryDefinition> MenuDefinition
        {
            get;set;
        }

        /// <summary>
        /// Target panel handling the menu layout
        /// </summary>
        IAppWorkplace TargetPanel
        {
            get;set;
        }

        /// <summary>
        /// Links to the system menu element
        /// </summary>
        IAppMenu Menu
        {
            get;set;
        }

        /// <summary>
        /// String specifying main menu node
        /// </summary>
        string MenuDefinitionFile
        {
            get;
            set;
        }

        /// <summary>
        /// Method which will create all target menu items on the menu panel
        /// </summary>
        void ActivateMenu();

        /// <summary>
        /// Event that is fired when a menu item is clicked
        /// </summary>
        event AppMenuEventHandler MenuItemClick;

        /// <summary>
        /// Fires before module is loaded
        /// </summary>
        event AppMenuCancelEventHandler BeforeLaunchModule;

        /// <summary>
        /// Fires after module has been loaded
        /// </summary>
        event AppModuleMenuEventHandler ModuleLaunched;
    }
}
