/*
 * Runs a callback once after a delay and then again after each period until cancelled, using
 * Task.Delay; the object is itself the cancellation source that stops it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DorteTia.Mobile.Threading
{
    public sealed class Timer : CancellationTokenSource, IDisposable
    {
        private TimerCallback _callback;
        private object _state;
        private int _dueTime;
        private int _period;
        private bool _waitForCallbackBeforeNextPeriod;

        public Timer(TimerCallback callback, object state, int dueTime, int period = -1, bool waitForCallbackBeforeNextPeriod = true)
        {
            _callback = callback;
            _state = state;
            _dueTime = dueTime;
            _period = period;
            _waitForCallbackBeforeNextPeriod = waitForCallbackBeforeNextPeriod;

            // If the timer is cancelled before dueTime elapses, the delay ends cancelled and
            // OnlyOnRanToCompletion skips the continuation, so the callback never runs.
            Task.Delay(_dueTime, Token)
                .ContinueWith(async (t, s) =>
                {
                    var tuple = (Tuple<TimerCallback, object>)s;

                    while (!IsCancellationRequested)
                    {
                        if (_waitForCallbackBeforeNextPeriod)
                            tuple.Item1(tuple.Item2);
                        else
                            await Task.Run(() => tuple.Item1(tuple.Item2));

                        // With the default period of -1 this delay waits until cancellation, so
                        // the callback fires once; cancellation during the delay throws and leaves
                        // the lambda before the call after the loop.
                        await Task.Delay(_period, Token).ConfigureAwait(false);
                    }

                    tuple.Item1(tuple.Item2);

                }, Tuple.Create(_callback, _state),
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously, 
                TaskScheduler.Default);
        }

        /// <summary>
        /// IDisposable is redeclared on this class, so a using block also reaches this method and
        /// cancels the loop.
        /// </summary>
        public new void Dispose()
        {
            Cancel();
        }
    }
}
