using System;
using System.Threading;

namespace BusinessObjects
{
    /// <summary>
    /// Portable form of the winmm multimedia timer (timeSetEvent), built on System.Threading.Timer.
    /// Tick runs on a pool thread. Ticks never overlap: a tick that comes due while the previous
    /// handler still runs is skipped. Stop and Start may be called from inside the Tick handler.
    /// </summary>
    public sealed class MMTimer : IDisposable
    {
        private readonly Timer _Timer;
        private readonly object _Lock = new object();
        private bool _Running;
        private bool _Disposed;
        private int _InTick;

        public event EventHandler Tick;

        public MMTimerMode Mode { get; set; }

        /// <summary>
        /// Milliseconds between ticks, or before the single tick of a OneShot timer.
        /// </summary>
        public int Period { get; set; }

        public bool IsRunning
        {
            get { return _Running; }
        }

        public MMTimer()
        {
            Mode = MMTimerMode.Periodic;
            Period = 10;
            _Timer = new Timer(OnTimer, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// No-op while the timer runs.
        /// </summary>
        public void Start()
        {
            lock (_Lock)
            {
                if (_Running || _Disposed)
                    return;
                _Running = true;
                _Timer.Change(Period, Mode == MMTimerMode.Periodic ? Period : Timeout.Infinite);
            }
        }

        public void Stop()
        {
            lock (_Lock)
            {
                if (!_Running || _Disposed)
                    return;
                _Running = false;
                _Timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        private void OnTimer(object state)
        {
            // A tick that arrives while the handler still runs is dropped, like winmm's.
            if (Interlocked.Exchange(ref _InTick, 1) == 1)
                return;
            try
            {
                lock (_Lock)
                {
                    if (!_Running)
                        return;
                    if (Mode == MMTimerMode.OneShot)
                        _Running = false;
                }
                EventHandler handler = Tick;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            finally
            {
                Interlocked.Exchange(ref _InTick, 0);
            }
        }

        public void Dispose()
        {
            lock (_Lock)
            {
                if (_Disposed)
                    return;
                _Disposed = true;
                _Running = false;
                _Timer.Dispose();
            }
        }
    }
}
