namespace telnorix.Application.MenuBase.Interfaces
{
    /// <summary>
    /// Defines the contract definition for a class that wants to implement
    /// menu security handling.
    /// The implementor can determine if a menu item as defined in the menu definition
    /// shall be visible for a certain security or world state of the application
    /// Returning indicate whether to show or hide it.
    /// If the menu needs to be based on roles it can contain a list of roles that
    /// are to be examined by some logic inside the method.
    /// </summary>
    public interface IAppMenuSecurityHandler
    {
        /// <summary>
        /// This method is called for each menu entry defined in the
        /// menu structure. Hiding or displaying of menu won't occur.
        /// Security handler returns true, in case a given menu shall
        /// be displayed or false if not.
        /// </summary>
        /// <param name="menuDefinition">Defintion object containing all information about
        /// a menu, menu hierarchy etc.,</param>
        /// <returns></returns>
        bool IsObjectAllowedForCurrentUser(IAppMenuEntryDefinition menuDefinition);

        void ResetSecurityHandler();

    }
}
