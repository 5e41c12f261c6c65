using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MoteTestConfig2.Models {
    // The base class for all view models that require property changed functionality
    public class ViewModelBase : INotifyPropertyChanged {
        // This is the event that gets raised when a property we are binding to has change
        public event PropertyChangedEventHandler PropertyChanged;
        // This is called to raise the property changed event for the given property name.
        protected virtual void OnPropertyChanged(string pPropertyName = null) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(pPropertyName));
            }
        }
        /// <summary>
        /// Returns false and raises nothing when object.Equals finds the new value equal to the
        /// stored one. Without an explicit name, the calling member's name is used.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null) {
            if (object.Equals(storage, value)) {
                return false;
            }

            // Storage is assigned before the event is raised, so handlers that read the property
            // see the new value.
            storage = value;
            // Call OnPropertyChanged to raise the PropertyChanged event
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
