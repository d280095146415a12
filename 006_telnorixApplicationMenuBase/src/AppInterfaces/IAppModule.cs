using System.ComponentModel;

namespace telnorix.Application.Interfaces
{
    /// <summary>
    /// A module of the application that can be started
    /// </summary>
    public interface IAppModuleCore
    {
    }

    /// <summary>
    /// A module that is shown to the user; CallerModule is the module that opened it
    /// </summary>
    public interface IAppModuleVisual
    {
        IComponent CallerModule { get; }
    }

    /// <summary>
    /// The panel in which modules and menus are laid out
    /// </summary>
    public interface IAppWorkplace
    {
    }
}
