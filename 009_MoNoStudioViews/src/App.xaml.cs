/*
 * Starts the WPF application, shows any unhandled dispatcher exception in a message box, and
 * registers a highlight decoration for mesh objects at startup. RunApplication builds the App,
 * loads its XAML and runs the message loop, handing the app and main window to an optional
 * initializer once. An error thrown during startup setup is reported by its innermost cause. A
 * later unhandled exception shows its whole inner chain.
 */
using System;
using System.Text;
using System.Windows;
using MoNo.Wpf;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Follows InnerException links down to the last one, so a chain A → B → C returns C.
        /// </summary>
        static Exception GetRootException(Exception ex)
        {
            if (ex.InnerException != null)
                return App.GetRootException(ex.InnerException);
            else
                return ex;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                this.DispatcherUnhandledException +=
                (sender, ee) =>
                    {
                        MessageBox.Show(GetExceptionString(ee.Exception),
                        "Unhandled Exception", MessageBoxButton.OK, MessageBoxImage.Error);
                    };

                HighlightRegistry.RegisterHighlight(
                    typeof(MoNo.Geometries.CG.MeshObj),
                    MoNo.Geometries.Scenes.CG.highlightDecoration);
            }
            catch (Exception ex)
            {
                var rootex = GetRootException(ex);
                MessageBox.Show(rootex.ToString(),
                    rootex.GetType().Name, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Runs even when the setup above threw, so startup goes on after the error box is
            // closed.
            base.OnStartup(e);
        }

        public static int RunApplication(Action<App, MainWindow> initializer)
        {
            var initialized = false;
            var app = new App();
            // Activated fires on every activation, and the flag limits the initializer to the
            // first activation that happens after MainWindow is set.
            app.Activated += (sender, e) =>
            {
                if (!initialized && app.MainWindow != null)
                {
                    initialized = true;
                    initializer(app, (MainWindow)app.MainWindow);
                }
            };
            app.InitializeComponent();
            return app.Run();
        }

        public static int RunApplication()
        {
            // The empty initializer makes this a plain run with no extra setup.
            return RunApplication((App app, MainWindow window) => { });
        }

        /// <summary>
        /// For each exception in the chain, writes its type, message and stack trace, then recurses
        /// into the inner exception under an "InnerException:" header.
        /// </summary>
        static string GetExceptionString(Exception ex)
        {
            var sb = new StringBuilder();
            sb.AppendLine(string.Format("{0} : {1}", ex.GetType().Name, ex.Message));
            sb.AppendLine(ex.StackTrace);
            if (ex.InnerException != null)
            {
                sb.AppendLine("InnerException:");
                sb.AppendLine(GetExceptionString(ex.InnerException));
            }

            return sb.ToString();
        }
    }
}
