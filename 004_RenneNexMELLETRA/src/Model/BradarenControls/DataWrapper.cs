using System;
using System.ComponentModel;

namespace RenneNex.MELLETRA.Model.BradarenControls
{
    /// <summary>
    /// Data item wrapper.
    /// Useful for implementing simple properties such as HasData and IsLoading.
    /// Could also be used to encapsulate loading behaviour, etc.
    /// </summary>
    public class DataWrapper<T> : INotifyPropertyChanged where T : class
    {
        /// <summary>
        /// Fixed at construction; only Data changes over the wrapper's lifetime.
        /// </summary>
        readonly int index;
        public DataWrapper(int index)
        {
            this.index = index;
        }
        /// <summary>
        /// Index in the original collection.
        /// </summary>
        public int Index
        {
            get { return index; }
        }
        /// <summary>
        /// Item number.
        /// For display purposes only. 1-based Index.
        /// </summary>
        public int ItemNumber
        {
            get { return index + 1; }
        }
        /// <summary>
        /// Whether the data is loading.
        /// </summary>
        public bool IsLoading
        {
            // There is no separate loading flag, so setting Data back to null puts the item in the
            // loading state again.
            get { return Data == null; }
        }
        /// <summary>
        /// Item data. If this is null, the object is still loading.
        /// </summary>
        public T Data
        {
            get { return data; }
            internal set
            {
                data = value;
                // Both notifications are needed because IsLoading is derived from Data; without
                // the second, a view bound to IsLoading would not update.
                OnPropertyChanged("Data");
                OnPropertyChanged("IsLoading");
            }
        }
        T data;
        //To support UI virtualization.The collection is relieved of most of the details of the loading implementation:
        public bool IsInUse
        {
            // True while at least one handler is attached to PropertyChanged, which a binding view
            // does; once every handler detaches it reports false.
            get { return PropertyChanged != null; }
        }
        #region INotifyPropertyChanged impl
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
