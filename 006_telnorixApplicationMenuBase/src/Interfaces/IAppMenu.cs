using System;
using System.Collections.Generic;
using System.Linq;
using telnorix.Application.Interfaces;
using telnorix.Application.MenuBase.Events;


namespace telnorix.Application.MenuBase.Interfaces
{
    /// <summary>
    /// Delegate Activator for MenuItems
    /// Shall return true if clicked menu items shall be processed (opening empty form)
    /// </summary>
    /// <param name="item"></param>
    public delegate bool MenuItemActivator(IAppMenuItem item);

    /// <summary>
    /// Contract definition for specialized MenuHandler that have the interface contract
    /// like the Infragistics UltraNavigationBar or the Infragistics UltraPopupControll
    /// </summary>
    public interface IAppMenu
    {
        /// <summary>
        /// If you need to determine the default menu handler
        /// </summary>
        Type DefaultMenuHandler { get; set; }

        /// <summary>
        /// Target window container
        /// </summary>
        IAppModuleVisual Host
        {
            get;
            set;
        }

        /// <summary>
        /// shall the form be hidden if we close a form that was shown with our menu system
        /// </summary>
        bool AutoHideModules
        {
            get;set;
        }

        /// <summary>
        /// shall menu be enabled/disabled if the mainContainer is capable to display modules? 
        /// </summary>
        bool AutoDisableIfNoModule
        {
            get;set;
        }

        /// <summary>
        /// Gets a list of Child Menus
        /// </summary>
        IEnumerable<IAppMenuItem> ChildMenuItems
        {
            get;
        }

        #region Methods

        /// <summary>
        /// will initialziie target menu
        /// th emenu items are the associated definitions of IAppMenuEntryDefinition types
        /// If Host is not set and EnableAutoHide is set result in exception
        /// </summary>
        /// <param name="menuDefinition"></param>
        void InitMenu(List<IAppMenuEntryDefinition> menuDefinition);

        /// <summary>
        /// Automatically remove parent information of the form if the form is closed
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        bool DetachModule(IAppModuleVisual module);

        /// <summary>
        /// Fired whenever a menu item is clicked
        /// </summary>
        event AppMenuEventHandler MenuItemClick;

        /// <summary>
        /// called whenever a menu item has been added from base class
        /// </summary>
        event AppMenuEventHandler MenuItemAdded;

        /// <summary>
        /// Activate the first menu item where the activator function returns true
        /// If none, activate the first menu item
        /// </summary>
        /// <param name="activator"></param>
        /// <returns></returns>
        IAppMenuItem ActivateMenuItem(MenuItemActivator activator);
        #endregion
    }
}
