/*
 * Holds the string constants the menu loader shares: keys looked up in the application settings,
 * and the element and attribute names the XML menu definition reader matches when it walks
 * MenuItem nodes.
 */
namespace telnorix.Application.MenuBase
{
    public class Settings
    {
        #region Settings keys

        public const string KEY_AutoDisableIfNoModule = "AutoDisableIfNoModule";
        public const string KEY_DefaultMenuIcon = "DefaultMenuIcon";
        public const string KEY_DefaultBackIcon = "DefaultBackIcon";
        public const string KEY_DefaultMenuIconAssemblyClass = "DefaultMenuIconAssemblyClass";
        /// <summary>
        /// Read from AppSettings once and cached by the definition controller.
        /// </summary>
        public const string KEY_FallbackMenuModule = "FallbackMenuModule";

        #endregion

        #region Element and attributes key names

        public const string Element_MainMenu = "MainMenu";
        public const string Attribute_SecurityHandlerClass = "SecurityHandlerClass";
        public const string Attribute_DefaultAccesMode = "DefaultAccesMode";
        /// <summary>
        /// Used as a relative XPath for direct children, and prefixed with // to search the whole
        /// document by ID.
        /// </summary>
        public const string Element_MenuItem = "MenuItem";
        public const string Attribute_Name = "Name";
        public const string Attribute_ID = "ID";
        /// <summary>
        /// A MenuItem with Ref reuses the definition registered under that ID; a missing target
        /// throws during loading.
        /// </summary>
        public const string Reference_ID = "Ref";
        public const string Attribute_Icon = "Icon";
        public const string Attribute_RunMode = "RunMode";
        public const string Attribute_Type = "Type";
        public const string Attribute_Roles = "Roles";
        /// <summary>
        /// Only the exact value "1" marks a placeholder.
        /// </summary>
        public const string Attribute_IsPlaceholder = "IsPlaceholder";
        public const string Attribute_CustomMenuCreator = "CustomMenuCreator";

        #endregion
    }
}
