/*
 * Special list selection markers, all with negative values, each carrying a description key.
 */
using System.ComponentModel;

namespace telnorix.Base
{
	public enum ListSelectionTypes
    {
        [Description("ID_LST_AllItems")]
        AllItems = -1,
        [Description("ID_LST_AnyItem")]
        AnyItem = -2,
        [Description("ID_LST_NoItem")]
        NoItems = -3
    }
}
