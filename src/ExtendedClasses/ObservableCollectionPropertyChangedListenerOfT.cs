using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Utilities.ExtendedClasses
{
    /// <summary>
    /// Follows PropertyChanged of every item in a collection, also of items added later, and stops
    /// following removed items. PropertyChanged is raised, with the item as sender, when the item's
    /// property named propertyName changes, or any of its properties when propertyName is empty.
    /// </summary>
    public class ObservableCollectionPropertyChangedListener<T>
        where T : INotifyPropertyChanged
    {
        private readonly ObservableCollection<T> m_Collection;
        private readonly string m_PropertyName;
        private readonly List<T> m_FollowedItems = new List<T>();

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollectionPropertyChangedListener(ObservableCollection<T> collection, string propertyName)
        {
            m_Collection = collection;
            m_PropertyName = propertyName;
            Follow(collection);
            collection.CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A reset (Clear) names no old items, so everything followed so far is dropped and the
            // collection's current items are followed again.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                Unfollow(m_FollowedItems.ToArray());
                Follow(m_Collection);
                return;
            }

            if (e.OldItems != null)
            {
                Unfollow(e.OldItems);
            }
            if (e.NewItems != null)
            {
                Follow(e.NewItems);
            }
        }

        private void Follow(IEnumerable items)
        {
            foreach (T item in items)
            {
                if (item != null)
                {
                    item.PropertyChanged += OnItemPropertyChanged;
                    m_FollowedItems.Add(item);
                }
            }
        }

        private void Unfollow(IEnumerable items)
        {
            foreach (T item in items)
            {
                if (item != null && m_FollowedItems.Remove(item))
                {
                    item.PropertyChanged -= OnItemPropertyChanged;
                }
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(m_PropertyName) || m_PropertyName == e.PropertyName)
            {
                PropertyChanged?.Invoke(sender, e);
            }
        }
    }
}
