// Stand-in for Syncfusion.SfListView.XForms (Syncfusion, paid, not served here): a list that makes
// a view per item from its templates, grouped and sorted through its DataSource.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Syncfusion.DataSource.Extensions;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    using DataSource = Syncfusion.DataSource.DataSource;

    public enum AutoFitMode { None, Height }

    public enum SelectionMode { None, Single, Multiple }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object itemData) => ItemData = itemData;

        public object ItemData { get; }
    }

    public class ItemSelectionChangingEventArgs : CancelEventArgs
    {
        public IList<object> AddedItems { get; set; }
        public IList<object> RemovedItems { get; set; }
    }

    public class ListViewLoadedEventArgs : EventArgs { }

    // Content is a StackLayout of: the header, then per group its header and item views.
    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView),
            propertyChanged: (b, o, n) => ((SfListView)b).DataSource.Source = (IEnumerable)n);

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
            nameof(SelectedItem), typeof(object), typeof(SfListView), defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfListView)b).OnSelectedItemChanged(n));

        /// <summary>
        /// Every item gets its own view in this one StackLayout, with no recycling and no
        /// scrolling, while the real list virtualizes its items inside a scrolling view.
        /// </summary>
        private readonly StackLayout stack = new StackLayout();
        private readonly List<object> selected = new List<object>();
        private DataSource dataSource;
        private DataTemplate itemTemplate, selectedItemTemplate, groupHeaderTemplate, headerTemplate;
        private bool loaded;

        public SfListView()
        {
            Content = stack;
            DataSource = new DataSource();
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<ItemSelectionChangingEventArgs> SelectionChanging;
        public event EventHandler<ListViewLoadedEventArgs> Loaded;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        public DataSource DataSource
        {
            get => dataSource;
            set
            {
                if (dataSource != null)
                {
                    dataSource.Refreshed -= OnRefreshed;
                    dataSource.Source = null;
                }
                dataSource = value;
                dataSource.Refreshed += OnRefreshed;
                dataSource.Source = ItemsSource;
            }
        }

        public DataTemplate ItemTemplate { get => itemTemplate; set { itemTemplate = value; Build(); } }
        public DataTemplate SelectedItemTemplate { get => selectedItemTemplate; set { selectedItemTemplate = value; Build(); } }
        public DataTemplate GroupHeaderTemplate { get => groupHeaderTemplate; set { groupHeaderTemplate = value; Build(); } }
        public DataTemplate HeaderTemplate { get => headerTemplate; set { headerTemplate = value; Build(); } }
        public bool AllowGroupExpandCollapse { get; set; }
        public Thickness ItemSpacing { get; set; }
        /// <summary>
        /// AutoFitMode is only stored in this stub. In the real list, Height makes each item as
        /// tall as its content.
        /// </summary>
        public AutoFitMode AutoFitMode { get; set; }
        public SelectionMode SelectionMode { get; set; } = SelectionMode.Single;
        /// <summary>
        /// IsScrollingEnabled has no effect in this stub, whose content never scrolls. The real
        /// list stops scrolling when it is false.
        /// </summary>
        public bool IsScrollingEnabled { get; set; } = true;

        public void ExpandGroup(GroupResult group) => group?.IsExpand = true;

        public void CollapseAll()
        {
            foreach (var group in DataSource.Groups)
            {
                group.IsExpand = false;
            }
        }

        // What a touch on an item (or on a group header, given its GroupResult) does.
        public void TapItem(object item)
        {
            if (item is GroupResult group)
            {
                // The list expands or collapses the group itself, whatever a tap handler did.
                ItemTapped?.Invoke(this, new ItemTappedEventArgs(group));
                if (AllowGroupExpandCollapse)
                {
                    group.IsExpand = !group.IsExpand;
                }
                return;
            }
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
            var wasSelected = selected.Contains(item);
            if (SelectionMode == SelectionMode.None || (wasSelected && SelectionMode == SelectionMode.Single))
            {
                return;
            }
            var args = new ItemSelectionChangingEventArgs
            {
                AddedItems = wasSelected ? new List<object>() : new List<object> { item },
                RemovedItems = wasSelected ? new List<object> { item } : SelectionMode == SelectionMode.Single ? selected.ToList() : new List<object>()
            };
            SelectionChanging?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }
            selected.RemoveAll(args.RemovedItems.Contains);
            selected.AddRange(args.AddedItems);
            SelectedItem = selected.LastOrDefault();
            UpdateItemViews();
        }

        private void OnSelectedItemChanged(object item)
        {
            if (item == null)
            {
                selected.Clear();
            }
            else if (!selected.Contains(item))
            {
                if (SelectionMode != SelectionMode.Multiple)
                {
                    selected.Clear();
                }
                selected.Add(item);
            }
            UpdateItemViews();
        }

        private void OnRefreshed(object sender, EventArgs e) => Build();

        private void Build()
        {
            stack.Children.Clear();
            if (HeaderTemplate != null)
            {
                stack.Children.Add(CreateView(HeaderTemplate, null));
            }
            if (DataSource.GroupDescriptors.Count == 0)
            {
                AddItemViews(DataSource.DisplayItems, null);
            }
            foreach (var group in DataSource.Groups)
            {
                stack.Children.Add(new ContentView { BindingContext = group, Content = CreateView(GroupHeaderTemplate, group) });
                AddItemViews(group.Items, group);
            }
            UpdateItemViews();

            // A renderer raises Loaded once the list is on screen with its items: after this build.
            if (!loaded && DataSource.DisplayItems.Count > 0)
            {
                loaded = true;
                Device.BeginInvokeOnMainThread(() => Loaded?.Invoke(this, new ListViewLoadedEventArgs()));
            }
        }

        private void AddItemViews(IEnumerable<object> items, GroupResult group)
        {
            foreach (var item in items)
            {
                var cell = new ItemView { Item = item, BindingContext = item, Padding = ItemSpacing };
                if (group != null)
                {
                    cell.SetBinding(IsVisibleProperty, new Binding(nameof(GroupResult.IsExpand), source: group));
                }
                stack.Children.Add(cell);
            }
        }

        private void UpdateItemViews()
        {
            foreach (var cell in stack.Children.OfType<ItemView>())
            {
                var template = SelectedItemTemplate != null && selected.Contains(cell.Item) ? SelectedItemTemplate : ItemTemplate;
                if (cell.Content == null || cell.Template != template)
                {
                    cell.Template = template;
                    cell.Content = CreateView(template, cell.Item);
                }
            }
        }

        private View CreateView(DataTemplate template, object item)
        {
            if (template == null)
            {
                return new Label { Text = item?.ToString() };
            }
            var content = ((template as DataTemplateSelector)?.SelectTemplate(item, this) ?? template).CreateContent();
            return content as View ?? ((ViewCell)content).View;
        }

        private class ItemView : ContentView
        {
            public object Item;
            public DataTemplate Template;
        }
    }
}
