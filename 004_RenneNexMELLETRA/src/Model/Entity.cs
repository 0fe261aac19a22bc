/*
 * Lets derived model objects tell listeners, such as bindings, that a property changed;
 * RaisePropertyChanged does nothing while nobody has subscribed.
 */
using System.ComponentModel;

namespace RenneNex.MELLETRA.Model
{
    public class Entity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void RaisePropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
