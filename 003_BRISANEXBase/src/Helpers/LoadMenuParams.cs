/*
 * Holds a fixed set of options for loading a menu, given either as a menu identifier (with an
 * optional type number and flags) or as an existing menu item. Every constructor chains back to
 * the parameterless one, which sets the defaults, and each overload then overwrites only the
 * values it receives. The values are read through get-only properties and do not change after
 * construction.
 */
using telnorix.Application.MenuBase.Interfaces;
using SmartInspectPostSharp;
using BRISANEX.Base.Enums;

namespace BRISANEX.Base.Helpers
{
    public class LoadMenuParams
    {
        [Loggable]
        public LoadMenuParams()
        {
            _menuItem = null;
            _menuID = BRISANEXMenuIDS.NONE;
            _typeID = 0;
            _forceMenuGeneration = false;
            // Module launch defaults to true, so callers must pass false explicitly to suppress
            // it.
            _launchModule = true;
        }

        [Loggable]
        public LoadMenuParams(BRISANEXMenuIDS menuID)
            :this()
        {
            _menuID = menuID;
        }


        [Loggable]
        public LoadMenuParams(BRISANEXMenuIDS menuID, int typeID)
            : this(menuID)
        {
            _typeID = typeID;
        }

        /// <summary>
        /// Chains through the identifier-and-type overload, so for example (X, 5, true) yields
        /// MenuID X, TypeID 5, forced generation and the default launch.
        /// </summary>
        [Loggable]
        public LoadMenuParams(BRISANEXMenuIDS menuID, int typeID, bool forceMenuGeneration)
            : this(menuID, typeID)
        {
            _forceMenuGeneration = forceMenuGeneration;
        }

        [Loggable]
        public LoadMenuParams(BRISANEXMenuIDS menuID, int typeID, bool forceMenuGeneration, bool launchModule)
            : this(menuID, typeID, forceMenuGeneration)
        {
            _launchModule = launchModule;
        }

        /// <summary>
        /// With a bool as second argument this overload is chosen instead of the type one, so
        /// TypeID stays 0.
        /// </summary>
        [Loggable]
        public LoadMenuParams(BRISANEXMenuIDS menuID, bool forceMenuGeneration)
            : this(menuID)
        {
            _forceMenuGeneration = forceMenuGeneration;
        }

        [Loggable]
        public LoadMenuParams(BRISANEXMenuIDS menuID, bool forceMenuGeneration, bool launchModule)
            : this(menuID, forceMenuGeneration)
        {
            _launchModule = launchModule;
        }

        /// <summary>
        /// Only this constructor sets MenuItem; MenuID stays NONE and TypeID stays 0 here, while
        /// every other overload leaves MenuItem null.
        /// </summary>
        [Loggable]
        public LoadMenuParams(IAppMenuItem menuItem, bool forceMenuGeneration, bool launchModule)
            : this()
        {
            _menuItem = menuItem;
            _forceMenuGeneration = forceMenuGeneration;
            _launchModule = launchModule;
        }

        [Loggable]
        public IAppMenuItem MenuItem
        {
            get { return _menuItem; }
        }

        [Loggable]
        public BRISANEXMenuIDS MenuID
        {
            get { return _menuID; }
        }

        [Loggable]
        public int TypeID
        {
            get { return _typeID; }
        }

        [Loggable]
        public bool ForceMenuGeneration
        {
            get { return _forceMenuGeneration; }
        }

        [Loggable]
        public bool LaunchModule
        {
            get { return _launchModule; }
        }


        /// <summary>
        /// Written only by the constructors.
        /// </summary>
        private IAppMenuItem _menuItem;
        private BRISANEXMenuIDS _menuID;
        private int _typeID;
        private bool _forceMenuGeneration;
        private bool _launchModule;
    }
}
