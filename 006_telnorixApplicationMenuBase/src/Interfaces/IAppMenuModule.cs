using System.Linq;
using telnorix.Application.Interfaces;

namespace telnorix.Application.MenuBase.Interfaces
{
    /// <summary>
    /// Contract definition for modules executed from the menubase
    /// </summary>
    public interface IAppMenuModule : IAppModuleCore
    {
        /// <summary>
        /// Method that is to be called instead of IAppModuleCore.StartModule if 
        /// the module was opened directly from a menuItem
        /// </summary>
        /// <param name="menuItem"></param>
        void StartModule(IAppMenuItem menuItem);
    }

    /// <summary>
    /// Contract definition for visual modules executed from the menubase
    /// </summary>
    public interface IAppModuleMenuLinked : IAppModuleVisual, IAppModuleCore
    {
        IAppMenuItem CallingMenuItem
        {
            get;
            set;
        }
    }
}
