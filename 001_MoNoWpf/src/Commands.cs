/*
 * Exposes static WPF commands that run camera fit and align animations on the IView given as the
 * command parameter. Any other parameter makes CanExecute false, and Execute then does nothing.
 */
using System;
using System.Windows.Input;
using MoNo.Core.NullableExtensions;
using MoNo.Graphics;

namespace MoNo.Wpf
{
    public static class Commands
    {
        private class ViewCommand : ICommand
        {
            private readonly Action<IView> _action;

            public ViewCommand(Action<IView> action)
            {
                _action = action;
            }

            public void Execute(object parameter)
            {
                (parameter as IView).Do(view => _action(view));
            }

            public bool CanExecute(object parameter)
            {
                return parameter is IView;
            }

            /// <summary>
            /// Forwards to CommandManager.RequerySuggested, so WPF re-queries CanExecute whenever
            /// it suggests a requery instead of the command raising its own event.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add { CommandManager.RequerySuggested += value; }
                remove { CommandManager.RequerySuggested -= value; }
            }
        }
        public static readonly ICommand ViewFit = new ViewCommand(
                    view => view.RunFitAnimation());
        /// <summary>
        /// Each plane variant passes the two axis vectors named in its name, for example Ex and Ey
        /// for XY.
        /// </summary>
        public static readonly ICommand ViewFitXY = new ViewCommand(
                    view => view.RunFitAnimation(Vector3d.Ex, Vector3d.Ey));

        public static readonly ICommand ViewFitYZ = new ViewCommand(
                    view => view.RunFitAnimation(Vector3d.Ey, Vector3d.Ez));

        public static readonly ICommand ViewFitZX = new ViewCommand(
                    view => view.RunFitAnimation(Vector3d.Ez, Vector3d.Ex));

        public static readonly ICommand ViewAlign = new ViewCommand(
                    view => view.RunAlignAnimation(400));
    }
}
