/*
 * Tracks the progress of a computation run on the calling thread as a fraction from 0 to 1 plus a
 * caption, and raises PropertyChanged for the percentage, the caption and IsBusy. Run creates a
 * root Token covering the whole range. Each token can push child tokens that cover a share of its
 * own range. Each weighted Notify adds to the shared value and checks the async runner's
 * cancellation token. Disposing a token moves the value to the end of its range.
 */
using System;
using System.ComponentModel;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MoNo
{
    /// <summary>
    /// Runs progress computations with a token whose weighted steps move
    /// CurrentProgressPercentage; the step caption is CurrentProgressState. Cancelling the async
    /// runner makes the token throw at its next notification.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class ProgressRunner : IProgressSource
    {
        internal AsyncRunner asyncRunner;
        internal double value;
        internal object state;
        /// <summary>
        /// Counts Run calls in progress; IsBusy is true while it is above zero.
        /// </summary>
        internal int running;
        internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> propertyChanged;

        public ProgressRunner(AsyncRunner asyncRunner)
        {
            this.asyncRunner = asyncRunner;
            this.propertyChanged = new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();
        }

        public AsyncRunner AsyncRunner
        {
            get { return this.asyncRunner; }
        }

        public int CurrentProgressPercentage
        {
            // The fraction is scaled and truncated: 0.257 gives 25, and 1.0 gives 100.
            get { return (int)(this.value * 100.0); }
        }

        public object CurrentProgressState
        {
            get { return this.state; }
        }

        public bool IsBusy
        {
            get { return this.running > 0; }
        }

        /// <summary>
        /// Runs p on this thread with a root token spanning the whole progress.
        /// </summary>
        public T Run<T>(Progress<T> p)
        {
            this.running++;
            // Each run starts the shown progress at 0 with no caption.
            this.Report(0.0, null);
            this.Raise("IsBusy");
            try
            {
                // The root token spans 0 to 1, so its Dispose reports 1.0 even if p throws, before
                // IsBusy is raised again.
                using (var token = new Token(this, null, 0.0, 1.0, null))
                    return p.Run(token);
            }
            finally
            {
                this.running--;
                this.Raise("IsBusy");
            }
        }

        internal void Report(double value, object state)
        {
            this.value = value;
            this.state = state;
            this.Raise("CurrentProgressPercentage");
            this.Raise("CurrentProgressState");
        }

        internal void Raise(string name)
        {
            this.propertyChanged.Trigger(this, new PropertyChangedEventArgs(name));
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { this.propertyChanged.Publish.AddHandler(value); }
            remove { this.propertyChanged.Publish.RemoveHandler(value); }
        }

        /// <summary>
        /// Covers weight of the whole from start; a step of stepweight adds weight * stepweight.
        /// </summary>
        internal sealed class Token : IProgressToken
        {
            internal ProgressRunner owner;
            internal Token parent;
            internal double start;
            internal double weight;
            internal string caption;

            internal Token(ProgressRunner owner, Token parent, double start, double weight, string caption)
            {
                this.owner = owner;
                this.parent = parent;
                this.start = start;
                this.weight = weight;
                this.caption = caption;
            }

            public void Notify(double stepweight)
            {
                // Example: a token of weight 0.5 notified with 0.2 adds 0.1 to the current value.
                // The cancellation check then throws OperationCanceledException if the runner was
                // cancelled.
                owner.Report(owner.value + weight * stepweight, caption);
                owner.asyncRunner.CancellationToken.ThrowIfCancellationRequested();
            }

            public void Notify()
            {
                owner.asyncRunner.CancellationToken.ThrowIfCancellationRequested();
            }

            public IProgressToken Push(double stepweight, string caption)
            {
                // The child starts at the current value and covers this token's weight times
                // stepweight; without a caption it takes the parent's. Example: weight 0.5 and
                // stepweight 0.4 give a child of weight 0.2.
                return new Token(owner, this, owner.value, weight * stepweight, string.IsNullOrEmpty(caption) ? this.caption : caption);
            }

            public void Dispose()
            {
                // Jumps to the end of this token's range, so steps whose weights sum below 1 still
                // finish at start + weight.
                owner.Report(start + weight, caption);
            }
        }
    }
}
