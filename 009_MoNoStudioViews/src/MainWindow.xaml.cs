using System;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.ComponentModel;

using Microsoft.FSharp.Core;

using System.Windows.Threading;
using MoNo;
using MoNo.Core.NullableExtensions;
using MoNo.Wpf;
using MoNo.Graphics;
using MoNo.Framework;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Main window that registers its string resources and exposes the viewport and app
        /// context. It loads saved state from the default path when its handle is created and saves
        /// it on close unless closing was cancelled. Files dropped on it go to the context.
        /// </summary>
        public MainWindow()
        {
            // Registered before InitializeComponent, so the manager is already in place while the
            // XAML loads.
            ResourceManagers.Add(Properties.Resources.ResourceManager);
            InitializeComponent();
        }

        public StudioViewport Viewport { get { return this.viewport; } }
        /// <summary>
        /// Null when no DataContext is set. A DataContext of another type makes the cast throw.
        /// </summary>
        public QuickAppContext AppContext { get { return (QuickAppContext)this.DataContext; } }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            this.loadByDefaultPath();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            (this.DataContext as QuickAppContext).Do(con => con.OnClosing(e));
            if (!e.Cancel)
                this.saveByDefaultPath();
        }

        /// <summary>
        /// Files dropped on the window go to the app context, which opens them.
        /// </summary>
        void Window_Drop(object sender, DragEventArgs e)
        {
            // Drops that carry no file list give null and are ignored.
            var files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files != null)
                (this.DataContext as QuickAppContext).Do(con => con.OnFileDrop(files));
        }
    }
}
