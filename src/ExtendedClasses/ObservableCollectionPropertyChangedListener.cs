/*
 * Factory that creates the generic listener for a collection, letting the compiler infer T;
 * propertyName defaults to empty.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Utilities.ExtendedClasses
{
    public static class ObservableCollectionPropertyChangedListener
    {
        public static ObservableCollectionPropertyChangedListener<T> Create<T>(ObservableCollection<T> collection, string propertyName = "")
            where T : INotifyPropertyChanged
        {
            return new ObservableCollectionPropertyChangedListener<T>(collection, propertyName);
        }
    }
}
