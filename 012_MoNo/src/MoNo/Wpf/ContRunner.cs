using System;
using Microsoft.FSharp.Core;

namespace MoNo.Wpf
{
    /// <summary>
    /// Runs continuations for a window: holds the async and progress runners, keeps the session a
    /// workflow leaves running so it can be aborted, and tells whether one is running.
    /// </summary>
    [Serializable]
    public class ContRunner : IContRunner
    {
        internal AsyncRunner AsyncRunnerValue;
        internal ProgressRunner ProgressRunnerValue;
        internal FSharpOption<ISession> CurrentSession;
        internal Reactive<bool> SessionRunning;

        public ContRunner()
        {
            AsyncRunnerValue = new AsyncRunner();
            ProgressRunnerValue = new ProgressRunner(AsyncRunnerValue);
            SessionRunning = new Reactive<bool>(false);
        }

        public AsyncRunner AsyncRunner
        {
            get { return AsyncRunnerValue; }
        }

        public ProgressRunner ProgressRunner
        {
            get { return ProgressRunnerValue; }
        }

        public virtual void OnCompleted()
        {
        }

        public virtual void OnCanceled()
        {
        }

        public virtual void OnException(Exception ex)
        {
        }

        public virtual void OnSessionStart(ISession sess)
        {
            CurrentSession = FSharpOption<ISession>.Some(sess);
            SessionRunning.Val = true;
        }

        public virtual void OnSessionFinish(ISession sess)
        {
            CurrentSession = null;
            SessionRunning.Val = false;
        }

        /// <summary>
        /// Aborts the running session, if any.
        /// </summary>
        public void AbortSession()
        {
            if (CurrentSession != null)
            {
                CurrentSession.Value.Abort();
            }
        }
    }
}
