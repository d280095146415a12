using System.Collections.Generic;
using telnorix.Application.MenuBase.Interfaces;

namespace telnorix.Application.MenuBase.Common
{
    /// <summary>
    /// Helper class dealing with common MenuBase tasks
    /// </summary>
    public class MenuHelper
    {

        /// <summary>
        /// Recursively translate all menu elements
        /// </summary>
        /// <param name="menu"></param>
        public static void TranslateMenu(IAppMenu menu)
        {
            TranslateMenu(menu.ChildMenuItems);
        }

        /// <summary>
        /// Recursively translate all menu elements
        /// </summary>
        /// <param name="menuItems"></param>
        private static void TranslateMenu(IEnumerable<IAppMenuItem> menuItems)
        {
            if (menuItems != null)
            {
                foreach (IAppMenuItem menuItem in menuItems)
                {
                    menuItem.Text = menuItem.MenuEntryDefinition.Name;
                    TranslateMenu(menuItem.ChildMenuItems);
                }
            }
        }
    }
}
