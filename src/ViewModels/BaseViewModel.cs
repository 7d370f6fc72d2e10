/*
 * Raises PropertyChanged for a named property so bound views reread it; the setters of derived
 * view models call it.
 */
using System.ComponentModel;

namespace WELROTRA.App.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void UpdateProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
