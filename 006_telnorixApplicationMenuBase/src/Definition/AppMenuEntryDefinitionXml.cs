using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using telnorix.Application.MenuBase.Interfaces;
using telnorix.Base.Helpers;
using telnorix.Base;

namespace telnorix.Application.MenuBase.Definition
{
    /// <summary>
    /// Represents a single menu item with all its menu items from
    /// the xml definition file when the menu is loaded
    /// </summary>
    public class AppMenuEntryDefinitionXml : AppMenuEntryDefinitionBase
    {
        private XmlElement m_nodeSetting;
        private string m_customCreatorClassname = string.Empty;
        private IAppCustomMenuCreator m_customCreator;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeSetting"></param>
        /// <param name="useTranlation"></param>
        public AppMenuEntryDefinitionXml(XmlElement nodeSetting, bool useTranlation)
        {
            this.CustomData = nodeSetting;
            this.UseTranslationHelper = useTranlation;
            m_nodeSetting = nodeSetting;
            InitRoles();
            InitProperties();
            this.ModuleClassName = m_nodeSetting.GetAttribute(Settings.Attribute_Type);
        }

        #region Initialization

        /// <summary>
        /// Optional list of roles that can be assigned to menus
        /// If given only menu items will get activated if the current active user
        /// is one of the given roles for the menu item. All other items are dis-/invisible
        /// depending on the menu layout
        /// </summary>
        private void InitRoles()
        {
            string roleString = m_nodeSetting.GetAttribute(Settings.Attribute_Roles);
            if (!string.IsNullOrEmpty(roleString))
            {
                roleString = roleString.Trim();
                // allow Multiple Roles
                string[] roles = roleString.Split(',');
                for (int i = 0; i < roles.Length; i++)
                    roles[i] = roles[i].Trim();
                Roles.AddRange(roles);
            }
        }

        /// <summary>
        /// Initialize properties that are transmitted to the 
        /// ModuleManager after selection is finished
        /// </summary>
        private void InitProperties()
        {
            m_properties = new Dictionary<string, string>();

            foreach (XmlAttribute prop in m_nodeSetting.Attributes)
            {
                m_properties.Add(prop.Name, prop.Value);
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Returns the direct ID of the menu item
        /// </summary>
        private string InternalID
        {
            get
            {
                return m_nodeSetting.GetAttribute(Settings.Attribute_ID);
            }
        }

        /// <summary>
        /// Return the reference to another menu item
        /// </summary>
        public string Reference
        {
            get
            {
                return m_nodeSetting.GetAttribute(Settings.Reference_ID);
            }
        }


        /// <summary>
        /// Override Name property to pick up configured name in menu file
        /// </summary>
        public override string Name
        {
            get
            {
                string translated = string.Empty;
                if (UseTranslationHelper)
                {
                    if (!string.IsNullOrEmpty(Reference))
                    {
                        translated = TranslationHelper.GetTranslation(Reference);
                    }
                    else if (!string.IsNullOrEmpty(this.InternalID))
                        translated = TranslationHelper.GetTranslation(InternalID);
                    if (TranslationHelper.IsTranslationMissing(translated))
                        translated = string.Empty;
                }

                if (string.IsNullOrEmpty(translated))
                    translated = m_nodeSetting.GetAttribute(Settings.Attribute_Name);

                return translated;
            }
        }


        /// <summary>
        /// Set name 
        /// </summary>
        /// <param name="name"></param>
        public override void SetName(string name)
        {
            m_nodeSetting.SetAttribute(Settings.Attribute_Name, name);
        }

        /// <summary>
        /// Override ID property to pick up configured ID in menu file
        /// </summary>
        public override string ID
        {
            get
            {
                string retVal = this.InternalID;

                if (string.IsNullOrEmpty(retVal) && string.IsNullOrEmpty(Reference))
                    throw new ArgumentException(string.Format(
                        "Must provide ID for menu item {0} or must reference to another menu item",
                        Name));

                return retVal;
            }
        }


        /// <summary>
        /// Name of the icon associated with this menu
        /// </summary>
        public override string IconName
        {
            get
            {
                return m_nodeSetting.GetAttribute(Settings.Attribute_Icon);
            }
        }

        /// <summary>
        /// Some necessary methods have no attached handler (Settings, Change Password, Log OFF, Exit)
        /// This flag indicates this kind of menus
        /// </summary>
        public bool IsPlaceholder
        {
            get
            {
                return m_nodeSetting.GetAttribute(Settings.Attribute_IsPlaceholder) == "1";
            }
        }

        #region CustomMenuCreator

        /// <summary>
        /// Return custom menu handler - otherwise null
        /// </summary>
        public IAppCustomMenuCreator CustomMenuCreator
        {
            get
            {
                if (m_customCreator == null && m_customCreatorClassname == string.Empty)
                {
                    IAppCustomMenuCreator creator = null;

                    m_customCreatorClassname = m_nodeSetting.GetAttribute(Settings.Attribute_CustomMenuCreator);
                    if (m_customCreatorClassname != string.Empty)
                    {
                        try
                        {
                            creator = (IAppCustomMenuCreator)ReflectionHelper.CreateObjectFromClassName(m_customCreatorClassname);
                        }
                        catch (Exception ex)
                        {
                            ErrorHandler.LogError(string.Format("Error creating custom menu creator for class {0}", m_customCreatorClassname), ex);
                            creator = null;
                        }
                    }
                    m_customCreator = creator;
                }
                return m_customCreator;
            }
        }

        #endregion
        #endregion
    }
}
