/*
 * User control around an inner viewport. SceneGraph, which is also its XAML content, is forwarded
 * to the inner viewport, and the control exposes that viewport's view and a message receiver. On
 * Loaded it makes itself the owner of an AutoContextMenu, so menu shortcuts bind to its window. On
 * a DataContext change it moves its ContextMenuItems subscription from the old context to the new
 * one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.ComponentModel;
using MoNo;
using MoNo.Core.NullableExtensions;
using MoNo.Wpf;
using MoNo.Graphics;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// StudioViewport.xaml の相互作用ロジック
    /// </summary>
    [ContentProperty("SceneGraph")]
    public partial class StudioViewport : UserControl
    {
        public SceneGraph SceneGraph
        {
            get { return (SceneGraph)GetValue(SceneGraphProperty); }
            set { SetValue(SceneGraphProperty, value); }
        }
        public static readonly DependencyProperty SceneGraphProperty
            = PropertyHelper<StudioViewport>.Register<SceneGraph>(o => o.SceneGraph,
            (self, e) =>
            {
                // Runs only when the value changes, pushing the new scene graph into the wrapped
                // viewport.
                self.viewport.SceneGraph = e.NewValue;
            });

        public MessageReceiver MessageReceiver { get { return receiver; } }
        public IView View { get { return viewport.View; } }
        public StudioViewport()
        {
            InitializeComponent();
            Loaded += (sender, e) =>
            {
                (viewport.ContextMenu as AutoContextMenu).Do(menu => menu.OwnerControl = this);
            };
            DataContextChanged += (sender, e) =>
            {
                (e.OldValue as StudioAppContext).Do(con => con.ContextMenuItems.PropertyChanged -= OnContextMenuItemsChanged);
                (e.NewValue as StudioAppContext).Do(con => con.ContextMenuItems.PropertyChanged += OnContextMenuItemsChanged);
            };
        }

        void OnContextMenuItemsChanged(object sender, PropertyChangedEventArgs e)
        {
            // A context menu lies outside the visual tree and does not inherit DataContext, so it
            // is copied from the viewport whenever the items change.
            this.viewport.ContextMenu.DataContext = this.viewport.DataContext;
        }
    }
}
