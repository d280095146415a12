using System.Xml;
using telnorix.Application.MenuBase.Interfaces;
using telnorix.Base;
using telnorix.Application.SecurityBase;

namespace telnorix.Application.MenuBase.Definition
{
    /// <summary>
    /// Root element of the xml definition of the menu
    /// Includes definition of security handling of the menu
    /// </summary>
    public class AppMenuRootDefinitionXml
    {
        private XmlElement m_nodeSetting;
        private IAppMenuSecurityHandler m_securityHandler;

        /// <summary>
        /// Constructor
        /// </summary>
        public AppMenuRootDefinitionXml()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeSetting">The xml node of the root element of the menu. MainMenu</param>
        public AppMenuRootDefinitionXml(XmlElement nodeSetting)
            : this()
        {
            m_nodeSetting = nodeSetting;
        }


        #region Public access to configuration

        /// <summary>
        /// Get security handler class of the menu
        /// </summary>
        public IAppMenuSecurityHandler SecurityHandler
        {
            get
            {
                if (m_securityHandler == null)
                {
                    IAppMenuSecurityHandler handler = null;
                    string handlerClass = this.m_nodeSetting.GetAttribute(Settings.Attribute_SecurityHandlerClass);
                    if (!string.IsNullOrEmpty(handlerClass))
                    {
                        handler = (IAppMenuSecurityHandler)ReflectionHelper.CreateObjectFromClassName(handlerClass);
                    }

                    m_securityHandler = handler;
                }
                return m_securityHandler;
            }
        }

        /// <summary>
        /// Returns the default access mode to menu items.
        /// This default can be overriden by the security handler method
        /// </summary>
        public virtual ObjectAccessMode DefaultAccessMode
        {
            get
            {
                ObjectAccessMode mode = ObjectAccessMode.Deny;

                string defVal = this.m_nodeSetting.GetAttribute(Settings.Attribute_DefaultAccesMode);
                if (!string.IsNullOrEmpty(defVal))
                {
                    if (defVal == ObjectAccessMode.Allow.ToString())
                        mode = ObjectAccessMode.Allow;
                    else if (defVal == ObjectAccessMode.Deny.ToString())
                        mode = ObjectAccessMode.Deny;
                }
                return mode;
            }
        }


        #endregion
    }
}
