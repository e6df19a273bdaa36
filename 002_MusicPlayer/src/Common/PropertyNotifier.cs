using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MusicPlayer.Common
{
    /// <summary>
    /// Base of the bindable models and view models: a changed property raises PropertyChanged.
    /// </summary>
    public class PropertyNotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return false;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
