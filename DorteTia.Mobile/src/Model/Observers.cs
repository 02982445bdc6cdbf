using System;
using System.Collections.Generic;
using System.Linq;

namespace DorteTia.Mobile.Model
{
    /// <summary>
    /// A list of callbacks. A delegate is registered once however often it is registered, and a
    /// callback that takes no parameters is called without the notified arguments.
    /// </summary>
    public class Observers
    {
        private readonly List<Delegate> _observers = new List<Delegate>();

        public void Register(Delegate observer)
        {
            lock (_observers)
            {
                if (!_observers.Contains(observer))
                {
                    _observers.Add(observer);
                }
            }
        }

        public void Unregister(Delegate observer)
        {
            lock (_observers)
            {
                _observers.Remove(observer);
            }
        }

        public void Notify(params object[] args)
        {
            Delegate[] observers;
            lock (_observers)
            {
                observers = _observers.ToArray();
            }
            foreach (var observer in observers)
            {
                observer.DynamicInvoke(observer.Method.GetParameters().Length == 0 ? null : args);
            }
        }
    }
}
