using System;
using System.Collections.Generic;
using System.Linq;
using telnorix.Application.Interfaces;


namespace telnorix.Application.MenuBase.Interfaces
{
    /// <summary>
    /// Contract definition for visual menu item classes.
    /// Classes are created by the controller using the IMenuEntryDefinition as contract defintion
    /// Objects are added to the panel directly or as child objects using Interface based controller calls to the panel 
    /// or the sub menu items
    /// Controller will build up the full list of childmenus and then add the root objects in a final step
    /// to the target panel host
    /// </summary>
    public interface IAppMenuItem
    {
        /// <summary>
        /// Link back to the definition that lead to the creation of this menu item
        /// </summary>
        IAppMenuEntryDefinition MenuEntryDefinition { get; set; }
        #region Menu related properties

        /// <summary>
        /// Determines if the menu item shall be enabled (button) or checked (checkbutton)
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Text of the menu item to be shown
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Returns the parent window panel that owns this menu item
        /// </summary>
        IAppMenu Parent { get; }

        /// <summary>
        /// Window that is loaded from this menu item
        /// </summary>
        IAppModuleVisual LinkedModule
        {
            get;set;
        }

        /// <summary>
        /// String that identifies the menu item
        /// </summary>
        string MenuItemID { get; }

        /// <summary>
        /// Return all child menuitems to this menuitem
        /// Collection of IMenuItem
        /// </summary>
        IEnumerable<IAppMenuItem> ChildMenuItems
        {
            get;
        }


        #endregion Menu related properties
    }

    /// <summary>
    /// Extends basic menuitem with capability to auto check menu items or to change
    /// radiogroup state
    /// </summary>
    public interface IAppMenuItemChecked : IAppMenuItem
    {
        /// <summary>
        /// Flag that determines whether this item is checked or not
        /// </summary>
        bool Checked { get; set; }

        /// <summary>
        /// Flag that determines if this item is part of the radiogroup that gets activated
        /// Means that all other menuitems check values in a collection get unchecked
        /// </summary>
        bool RadioChecked { get; set; }
    }
}
