using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MusicPlayer.ViewModels
{
    /// <summary>
    /// The items a list shows; the list follows its changes.
    /// </summary>
    internal class ListViewModel<T> : ObservableCollection<T>
    {
        public ListViewModel()
        {
        }

        public ListViewModel(IEnumerable<T> items) : base(items)
        {
        }
    }
}
