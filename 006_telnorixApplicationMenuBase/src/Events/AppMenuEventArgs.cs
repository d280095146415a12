using System;
using telnorix.Application.MenuBase.Interfaces;
using telnorix.Application.Interfaces;

namespace telnorix.Application.MenuBase.Events
{
    #region Menu related events

    /// <summary>
    /// Menu event that provides a reference to the menu item that
    /// was being clicked
    /// </summary>
    public class AppMenuEventArgs : EventArgs
    {
        private IAppMenuItem m_menuItem;

        /// <summary>
        /// Constructor
        /// </summary>
        public AppMenuEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Constructor with information about the menu that was clicked
        /// </summary>
        /// <param name="menuItem"></param>
        public AppMenuEventArgs(IAppMenuItem menuItem)
            :this()
        {
            m_menuItem = menuItem;
        }

        /// <summary>
        /// Property to access the menu that was clicked
        /// </summary>
        public IAppMenuItem MenuItem
        {
            get { return m_menuItem; }
            set { m_menuItem = value; }
        }
    }

    /// <summary>
    /// Extends menu item event args to include
    /// a reference to the module handling the menu
    /// </summary>
    public class AppModuleMenuEventArgs : EventArgs
    {
        private IAppModuleCore m_module;
        private IAppMenuItem m_menuItem;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public AppModuleMenuEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Constructor with menu object and initial module
        /// </summary>
        /// <param name="menuItem"></param>
        /// <param name="module"></param>
        public AppModuleMenuEventArgs(IAppMenuItem menuItem, IAppModuleCore module)
            :this()
        {
            m_module = module;
            m_menuItem = menuItem;
        }

        /// <summary>
        /// Target module
        /// </summary>
        public IAppModuleCore Module
        {
            get { return m_module; }
            set { m_module = value; }
        }

        /// <summary>
        /// Property to access the menu that was clicked
        /// </summary>
        public IAppMenuItem MenuItem
        {
            get { return m_menuItem; }
            set { m_menuItem = value; }
        }
    }
    

    /// <summary>
    /// Extends menu item click event to include a cancel flag
    /// </summary>
    public class AppMenuCancelEventArgs : System.ComponentModel.CancelEventArgs
    {
        private IAppMenuItem m_menuItem;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public AppMenuCancelEventArgs()
            : base()
        { }


        /// <summary>
        /// Constructor with initial cancel indicator
        /// </summary>
        /// <param name="cancel"></param>
        public AppMenuCancelEventArgs(bool cancel)
            : base(cancel)
        {}

        /// <summary>
        /// Constructor with menu item reference
        /// </summary>
        /// <param name="menuItem">menu item to be handled</param>
        public AppMenuCancelEventArgs(IAppMenuItem menuItem)
            : this()
        {
            m_menuItem = menuItem;
        }

        /// <summary>
        /// Constructor with menu item reference
        /// </summary>
        /// <param name="menuItem">menu item to be handled</param>
        public AppMenuCancelEventArgs(IAppMenuItem menuItem, bool cancel)
            : base(cancel)
        {
            m_menuItem = menuItem;
        }

        /// <summary>
        /// Property to access the menu that was clicked
        /// </summary>
        public IAppMenuItem MenuItem
        {
            get { return m_menuItem; }
            set { m_menuItem = value; }
        }
    }


    #endregion Menu related events
}
