// Stand-in for Syncfusion.DataSource.Extensions (Syncfusion, paid, not served here): the group
// result and the property reader that grouping and sorting use.
using System.Collections.Generic;
using System.ComponentModel;

namespace Syncfusion.DataSource.Extensions
{
    // One group: its key, its items in display order, and whether its items are shown.
    public class GroupResult : INotifyPropertyChanged
    {
        private bool isExpand = true;

        public GroupResult(object key)
        {
            Key = key;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Key { get; }
        public IList<object> Items { get; internal set; }

        public bool IsExpand
        {
            get => isExpand;
            set
            {
                if (isExpand == value)
                {
                    return;
                }
                isExpand = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpand)));
            }
        }

        public override string ToString() => Key?.ToString();
    }

    public static class ObjectExtensions
    {
        public static object GetPropertyValue(this object item, string propertyName) => item.GetType().GetProperty(propertyName).GetValue(item);
    }
}
