/*
 * Holds one menu entry's display data, properties, roles, children and target module class, and
 * derives its identifier and name on demand. ID uses the first one set of a localization key, a
 * numeric or GUID id prefixed with RootID, or a plain string. Name looks up a translation of that
 * ID and falls back to the stored name. Properties are filled in pairs, so PropertyName must be
 * set before PropertyValue. The module type is resolved lazily from ModuleClassName and cached
 * until the name changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using telnorix.Application.MenuBase;
using telnorix.Application.MenuBase.Interfaces;
using telnorix.Base;
using telnorix.Base.Helpers;

namespace BRISANEX.Base.Common
{
	[Serializable]
	public class BrisanexMenuEntryDefinition : IAppMenuEntryDefinition
	{
		private string _rootId;
		private string _name;
		private string _iconName;
		private string _localizationId;
		private int?	_numericId;
		private Guid?	_guidId;
		private Dictionary<string, string> _prop;
		private List<string> _roles;
		private List<IAppMenuEntryDefinition> _childMenus;
		private string _propertyNameTemp;
		private string _className;
		private Type _classType;
		private bool _useTranslationHelper;
		private string _stringID;
		private object _customData;
		private object _customDataExtra;


		#region Constructor

		/// <summary>
		/// Collections start empty and non-null, so the Has* checks and Properties writes need no
		/// setup, and translation is on by default.
		/// </summary>
		public BrisanexMenuEntryDefinition() 
		{
			_stringID = string.Empty;
			_className = string.Empty;
			_name = string.Empty;
			_prop = new Dictionary<string, string>();
			_roles = new List<string>();
			_childMenus = new List<IAppMenuEntryDefinition>();
			_useTranslationHelper = true;
			_numericId = null;
			_guidId = null;
		}

		#endregion

		#region Public Instance Properties

		public string RootID
		{
			get { return _rootId; }
			set { _rootId = value; }
		}

		/// <summary>
		/// Name of the menu entry,
		/// if the translation Helper is in use, the translation of the ID is preferred!
		/// </summary>
		public virtual string Name
		{
			get {

				string retValue = string.Empty;

				// A missing translation is turned into empty so the stored _name is used; an empty
				// ID skips the lookup and also ends with _name.
				if (_useTranslationHelper)
				{
					if (!string.IsNullOrEmpty(ID))
					{
						retValue = TranslationHelper.GetTranslation(ID);
					}

					if (TranslationHelper.IsTranslationMissing(retValue))
					{
						retValue = string.Empty;
					}
				}

				if (string.IsNullOrEmpty(retValue))
				{
					retValue = _name;
				}

				return retValue; 
			}
			set { _name = value; }
		}

		public string FullName
		{
			get { return Name; }
		}

		public string IconName
		{
			get { return _iconName; }
			set { _iconName = value; }
		}

		public bool HasProperties { get { return _prop.Keys.Count > 0; } }

		public Dictionary<string, string> Properties { get { return _prop; } }

		public bool PropertyExists(string propName)
		{
			return _prop.Keys.Contains(propName);
		}

		public string PropertyName
		{
			private get { return _propertyNameTemp; }
			set { _propertyNameTemp = value; }
		}

		public string PropertyValue
		{
			// The value is stored under the pending PropertyName, overwriting an existing key, and
			// the name is then cleared, so each value needs its own PropertyName first; with no
			// pending name the value is dropped.
			set
			{
				if (!string.IsNullOrEmpty(PropertyName))
				{
					if (PropertyExists(PropertyName))
					{
						Properties[PropertyName] = value;
					}
					else
					{
						Properties.Add(PropertyName, value); 
					}
					PropertyName = string.Empty;
				}
			}
		}

		public List<string> Roles { get { return _roles; } }

		public bool HasRoles { get { return _roles.Count > 0; } }

		public List<IAppMenuEntryDefinition> ChildMenus
		{
			get
			{
				return _childMenus;
			}
			set
			{
				_childMenus = value;
			}
		}

		/// <summary>
		/// ChildMenus can be set to null, so a null list counts as having no children.
		/// </summary>
		public bool HasChildMenus { get { return _childMenus == null ? false : _childMenus.Count > 0; } }

		public string ModuleClassName
		{
			get { return _className; }
			set
			{
				// The cached type is dropped only when the name actually changes, so
				// ModuleClassType resolves again on its next read.
				if (value != _className)
				{
					 _classType = null;
					_className = value;
				}
			}
		}

		public Type ModuleClassType
		{
			get
			{
				if (_classType == null && !string.IsNullOrEmpty(_className))
				{
					ReflectionHelper.TryCreateTypeFromClassName(ref _classType, _className);
				}
				return _classType;
			}
		}

		public string ID 
		{
			get
			{
				// Order: localization key, numeric id, GUID, then plain string. With RootID "M"
				// and NumericID 12 the result is "M12"; a null RootID adds nothing.
				if (LocalizationID != null)
				{
					return LocalizationID;
				}
				if (NumericID != null)
				{
					return String.Format("{0}{1}", RootID, NumericID.Value); 
				}
				if (GuidID != null)
				{
					return String.Format("{0}{1}", RootID, GuidID.Value);
				}
				return _stringID;	
			}
			set
			{
				// Clearing both ids lets the plain string be returned, but a set LocalizationID
				// still takes precedence.
				GuidID = null;
				NumericID = null;
				_stringID = value; 
			}
		}

		public string LocalizationID
		{
			get { return _localizationId; }
			set { _localizationId = value; }
		}

		public int? NumericID
		{
			get { return _numericId; }
			set { _numericId = value; }
		}

		public Guid? GuidID
		{
			get { return _guidId; }
			set { _guidId = value; }
		}

		public bool UseTranslationHelper
		{
			get { return _useTranslationHelper;}
			set { _useTranslationHelper = value; }
		}

		public object CustomData
		{
			get { return _customData; }
			set { _customData = value; }   
		}

		public object CustomDataExtra
		{
			get { return _customDataExtra; }
			set { _customDataExtra = value; }  
		}



		#endregion

	}
}
