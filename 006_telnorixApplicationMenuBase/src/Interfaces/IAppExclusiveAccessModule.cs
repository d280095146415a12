using telnorix.Application.MenuBase.Interfaces;

namespace telnorix.Application.MenuBase.Interfaces
{
    public delegate void ModuleAllowedToCloseDelegate(IAppMenuItem menuItemToLaunch);

    /// <summary>
    /// Used to establish close notification on exclusive access
    /// modules that can notify their menus to re-enable them again when the 
    /// given question is answered with yes to close
    /// </summary>
    public interface IAppExclusiveAccessModule
    {
        /// <summary>
        /// Checks whether this module shall be
        /// closed after confirmation himself
        /// </summary>
        /// <param name="menuItem">Clicked menu</param>
        /// <param name="canCloseDelegate">Callback to the Menu</param>
        void AskCloseModule(IAppMenuItem menuItem, ModuleAllowedToCloseDelegate canCloseDelegate);
    }
}
