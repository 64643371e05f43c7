// Stand-in for Syncfusion.DataSource (Syncfusion, paid, not served here): the grouping and
// sorting that SfListView shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.DataSource.Extensions;

namespace Syncfusion.DataSource
{
    public enum ListSortDirection { Ascending }

    public class SortDescriptor
    {
        public string PropertyName { get; set; }
        public ListSortDirection Direction { get; set; }
    }

    public class GroupDescriptor
    {
        public string PropertyName { get; set; }

        internal object KeyOf(object item) => item.GetPropertyValue(PropertyName);
    }

    // Sorts Source by SortDescriptors into DisplayItems and groups them by the first GroupDescriptor.
    public class DataSource
    {
        private IEnumerable source;

        public DataSource()
        {
            GroupDescriptors.CollectionChanged += (s, e) => Refresh();
            SortDescriptors.CollectionChanged += (s, e) => Refresh();
        }

        public event EventHandler Refreshed;

        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<GroupDescriptor>();
        public ObservableCollection<SortDescriptor> SortDescriptors { get; } = new ObservableCollection<SortDescriptor>();
        public IList<object> DisplayItems { get; private set; } = new List<object>();
        public IList<GroupResult> Groups { get; private set; } = new List<GroupResult>();

        public IEnumerable Source
        {
            get => source;
            set
            {
                if (source is INotifyCollectionChanged oldSource)
                {
                    oldSource.CollectionChanged -= OnSourceChanged;
                }
                source = value;
                if (source is INotifyCollectionChanged newSource)
                {
                    newSource.CollectionChanged += OnSourceChanged;
                }
                Refresh();
            }
        }

        public void Refresh()
        {
            var items = source?.Cast<object>().ToList() ?? new List<object>();
            IOrderedEnumerable<object> sorted = null;
            foreach (var sort in SortDescriptors)
            {
                Func<object, object> key = i => i.GetPropertyValue(sort.PropertyName);
                // Direction is never read, so every sort is ascending; Syncfusion's DataSource can
                // also sort descending.
                sorted = sorted == null ? items.OrderBy(key, Comparer<object>.Default) : sorted.ThenBy(key, Comparer<object>.Default);
            }
            DisplayItems = sorted?.ToList() ?? items;

            // A group that keeps its key keeps its GroupResult, so its IsExpand survives a refresh.
            var oldGroups = Groups;
            // Only the first group descriptor is used; Syncfusion's DataSource nests a level of
            // groups for each further descriptor.
            var descriptor = GroupDescriptors.FirstOrDefault();
            Groups = descriptor == null
                ? new List<GroupResult>()
                : DisplayItems.GroupBy(descriptor.KeyOf).Select(g =>
                    {
                        var group = oldGroups.FirstOrDefault(o => Equals(o.Key, g.Key)) ?? new GroupResult(g.Key);
                        group.Items = g.ToList();
                        return group;
                    }).ToList();
            Refreshed?.Invoke(this, EventArgs.Empty);
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();
    }
}
