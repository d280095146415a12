// Stand-in for Be.Timvw.Framework.ComponentModel.SortableBindingList<T>: a BindingList that sorts
// its items by a property (IComparable values, else their text; nulls first).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Be.Timvw.Framework.ComponentModel
{
    /// <summary>
    /// Sorts a copy of Items (nulls first, then same-type IComparable values, else their text),
    /// writes it back in place and raises one Reset. RemoveSortCore leaves the items in sorted
    /// order.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        bool _isSorted;
        PropertyDescriptor _sortProperty;
        ListSortDirection _sortDirection = ListSortDirection.Ascending;

        public SortableBindingList() { }

        public SortableBindingList(IEnumerable<T> items) : base(items.ToList()) { }

        protected override bool SupportsSortingCore => true;
        protected override bool IsSortedCore => _isSorted;
        protected override PropertyDescriptor SortPropertyCore => _sortProperty;
        protected override ListSortDirection SortDirectionCore => _sortDirection;

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            var sorted = Items.ToList();
            sorted.Sort((a, b) => Compare(prop.GetValue(a), prop.GetValue(b)) * (direction == ListSortDirection.Ascending ? 1 : -1));
            for (int i = 0; i < sorted.Count; i++) Items[i] = sorted[i];
            _sortProperty = prop;
            _sortDirection = direction;
            _isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            _isSorted = false;
            _sortProperty = null;
        }

        static int Compare(object a, object b)
        {
            if (a == null) return b == null ? 0 : -1;
            if (b == null) return 1;
            if (a is IComparable c && a.GetType() == b.GetType()) return c.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        }
    }
}
