/*
 * Tracks one run's progress from 0 to 1 with cancellation. The source holds the run state: a
 * CancellationTokenSource present only between OnStart and OnEnd, the current value and caption,
 * and a stopwatch that throttles ProgressChanged. Start returns a root token whose Dispose ends
 * the run. Push makes child tokens that each cover a weighted slice of the range. Token Notify
 * calls throw once Cancel has been called.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;

namespace MoNo.Ctrl
{
    public class ProgressTokenSource
    {
        /// <summary>
        /// Null outside a run, so Cancel before Start or after the root token is disposed does
        /// nothing.
        /// </summary>
        private CancellationTokenSource _cts;
        private readonly Stopwatch _watch = new Stopwatch();

        public ProgressTokenSource()
        {
            IntervalMilliseconds = 500;
        }
        public void Cancel()
        {
            if (_cts != null) _cts.Cancel();
        }
        public bool IsCancellationRequested
        {
            get { return _cts != null && _cts.IsCancellationRequested; }
        }
        public CancellationToken CancellationToken
        {
            get { return _cts == null ? CancellationToken.None : _cts.Token; }
        }
        public IProgressToken Start(string caption)
        {
            return new ProgressToken(this, caption);
        }
        public T Start<T>(string caption, Progress<T> function)
        {
            using (var prog = this.Start(caption))
                return function.Run(prog);
        }
        public Task<T> StartAsync<T>(string caption, Progress<T> function)
        {
            // Called here on the caller's thread so the token passed to StartNew is already live;
            // the inner Start then sees that _cts exists and sends no second 0.
            this.OnStart(caption);
            return Task.Factory.StartNew<T>(() => this.Start(caption, function), CancellationToken);
        }
        public bool IsBusy
        {
            get { return _cts != null; }
        }
        public int IntervalMilliseconds { get; set; }
        public event EventHandler<ProgressEventArgs> ProgressChanged;

        public double CurrentValue { get; private set; }
        public string CurrentCaption { get; private set; }

        private void OnStart(string caption)
        {
            // A cancelled source is replaced, so a run can start again after Cancel.
            if (_cts == null || _cts.IsCancellationRequested)
            {
                _cts = new CancellationTokenSource();

                _watch.Start();

                Notify(0, caption);
            }
        }
        private void OnEnd(string caption)
        {
            if (_cts != null)
            {
                Notify(1, caption);

                _cts = null;
                _watch.Reset();
            }
        }
        private void Notify(double value, string caption)
        {
            CurrentValue = value;
            CurrentCaption = caption;

            // 0 and 1 always fire; other values fire only if more than IntervalMilliseconds have
            // passed since the last event, e.g. with 500 ms, an update 300 ms after the last event
            // only sets CurrentValue.
            if (ProgressChanged != null &&
                (value == 0 || value == 1 || _watch.ElapsedMilliseconds > IntervalMilliseconds))
            {
                ProgressChanged(this, new ProgressEventArgs(value, caption));

                _watch.Reset();
                _watch.Start();
            }
        }
        private class ProgressToken : IProgressToken
        {
            private readonly ProgressTokenSource _source;
            private readonly ProgressToken _parent;
            private readonly double _startValue;
            private readonly double _weight;
            private readonly string _caption;

            public ProgressToken(ProgressTokenSource source, string caption)
            {
                this._source = source;
                this._caption = caption;
                _startValue = 0;
                _weight = 1;

                this._source.OnStart(caption);
            }
            /// <summary>
            /// Example: pushing weight 0.5 from the root when CurrentValue is 0.2 gives start 0.2
            /// and weight 0.5; Notify(0.4) moves the value to 0.2 + 0.5 * 0.4 = 0.4, and Dispose
            /// sets it to 0.7. Weights multiply, so a further Push(0.5) covers 0.25.
            /// </summary>
            private ProgressToken(ProgressToken parent, double weight, string caption)
            {
                this._source = parent._source;
                this._parent = parent;
                this._startValue = _source.CurrentValue;
                this._weight = weight;
                this._caption = string.IsNullOrEmpty(caption) ? parent._caption : caption;
            }
            public void Dispose()
            {
                if (_parent == null)
                    _source.OnEnd(_caption);
                else
                    _source.Notify(_startValue + _weight, _caption);
            }
            public void Notify(double stepweight)
            {
                _source.Notify(_source.CurrentValue + _weight * stepweight, _caption);
                _source.CancellationToken.ThrowIfCancellationRequested();
            }
            public void Notify()
            {
                _source.CancellationToken.ThrowIfCancellationRequested();
            }
            public IProgressToken Push(double weight, string caption)
            {
                return new ProgressToken(this, _weight * weight, caption);
            }
        }
    }
}
