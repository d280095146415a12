using System.Collections.Generic;


namespace telnorix.Application.MenuBase.Interfaces
{
    /// <summary>
    /// Contract for custom menu creator utilities that can 
    /// be utilized by the menu definitions. The menu definitions must
    /// implement the method GenerateMenuDefinition which returns
    /// a list of IAppMenuEntryDefinition items
    /// </summary>
    public interface IAppCustomMenuCreator
    {
        /// <summary>
        /// Must be implemented to return list of child menu definition when queried
        /// </summary>
        /// <returns></returns>
        List<IAppMenuEntryDefinition> GenerateMenuDefinition();
    }


}
