/*
 * Batches edits to an observable collection: while suspended, each collection-changed event is
 * dropped, and resuming raises a single Reset so listeners reload the whole list.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace DorteTia.Mobile.Model
{
    /// <summary>
    /// An ObservableCollection whose change notifications can be suspended; resuming raises one
    /// Reset.
    /// </summary>
    public class SmartObservableCollection<T> : ObservableCollection<T>
    {
        private bool _suspended;

        public void _SuspendCollectionChangeNotification()
        {
            _suspended = true;
        }

        /// <summary>
        /// Suspends are not counted, so one resume ends any number of them.
        /// </summary>
        public void _ResumeCollectionChangeNotification()
        {
            _suspended = false;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_suspended)
            {
                base.OnCollectionChanged(e);
            }
        }
    }
}
