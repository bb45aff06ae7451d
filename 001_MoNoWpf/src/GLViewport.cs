/*
 * WPF control that hosts a Windows Forms view and ties it to scene data. The constructor fills
 * fixed scene collections and a light collection, hands them to the view's scene graph, and
 * registers the control with Builder through a weak reference. A DataContext change moves event
 * subscriptions, view registration and the scene graph from the old context to the new one. A
 * SceneGraph change detaches and attaches the view and keeps the logical tree in step. Builds run
 * on Loaded and whenever the loaded control becomes visible again.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using WinFormInt = System.Windows.Forms.Integration;
using WinForm = System.Windows.Forms;
using WPFMedia = System.Windows.Media;
using MoNo.Graphics;
using MoNo.Core;
using MoNo.Core.NullableExtensions;
using System.Collections.Generic;

namespace MoNo.Wpf {
	[ContentProperty("SceneGraph")]
	public partial class GLViewport : IDependent, IBreath {

		public GLViewport () {
			InitializeComponent();
			
			Loaded += (sender,e) => {
				// Writes the hosted view into ViewProperty so bindings can read it; the property
				// callback accepts only this exact value.
				this.SetValue(ViewProperty,View);
				(DataContext as ISceneGraphContext).Do(
					con =>  {
						if(SceneGraph != null && SceneGraph != con.SceneGraph) {
							con.SceneGraph = SceneGraph;
						}
					});
				CoreUT.Build(this);
			};
			
			// Forwards mouse wheel messages from the hosted forms child.
			new MessageForwarder(formsHost.Child, Api.WM_MOUSEWHEEL);
			
			View.Events.MouseClick +=
				(sender,e) => {
					if(ContextMenu != null &&
					   !View.Operation.IsOperating &&
					   e.Button == System.Windows.Forms.MouseButtons.Right) {
						
						ContextMenu.DataContext = DataContext;
						// The menu opens only when no other mouse button is held and it has at
						// least one item.
						if(Mouse.MiddleButton == MouseButtonState.Released &&
						   System.Windows.Forms.Control.MouseButtons == System.Windows.Forms.MouseButtons.None) {
							ContextMenu.IsOpen = ContextMenu.Items.Count > 0;
						}
					}
				};
	
			this.SetValue(WorldScenesPropertyKey, _worldscenes);
			this.SetValue(CameraScenesPropertyKey, _camerascenes);
			this.SetValue(ForegroundScenesPropertyKey, _foregroundscenes);
			this.SetValue(BackgroundScenesPropertyKey, _backgroundscenes);
			this.SetValue(LightsPropertyKey, new LightCollection());
			
			// The view's scene graph uses the collection's targets directly, and any change to the
			// lights repaints the view.
			View.SceneGraph.Lights = Lights.Targets;
			Lights.Changed += (sender,e) => View.Invalidate();
			
			View.SceneGraph.WorldScenes.Add(_worldscenes);
			View.SceneGraph.CameraScenes.Add(_camerascenes);
			View.SceneGraph.ForegroundScenes.Add(_foregroundscenes);
			View.SceneGraph.BackgroundScenes.Add(_backgroundscenes);
			
			// 自己参照オブジェクトが破棄済みなら消す
			Builder.Tasks.RemoveAll(
				item =>
					item is BreathWeakReference &&
					((BreathWeakReference)item).Value == null);
			// The weak reference keeps the Builder task list from holding the control alive.
			Builder.Tasks.Add(new BreathWeakReference(this));
		}
		
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            
            if(e.Property == DataContextProperty) {
            	// Moves the repaint subscription and the view registration from the old context to
            	// the new one.
            	CoreUT.As<System.ComponentModel.INotifyPropertyChanged>(e.OldValue,
            		notify => notify.PropertyChanged -= DataContext_PropertyChanged);
            	CoreUT.As<System.ComponentModel.INotifyPropertyChanged>(e.NewValue,
            		notify => notify.PropertyChanged += DataContext_PropertyChanged);
            	CoreUT.As<IContext>(e.OldValue,
					con => con.ViewContext.RemoveView(View));
				CoreUT.As<IContext>(e.NewValue,
					con => con.ViewContext.AddView(View));
            	
            	// The old context loses its scene graph. The new one receives this control's graph
            	// only when one is set and it differs from the context's own.
            	CoreUT.As<ISceneGraphContext>(e.OldValue,
					con => con.SceneGraph = null);
				CoreUT.As<ISceneGraphContext>(e.NewValue,
					con => {
						if(SceneGraph != null && SceneGraph != con.SceneGraph) {
							con.SceneGraph = SceneGraph;
						}
					});
            } else if(e.Property == IsVisibleProperty) {
            	if((bool)e.NewValue && IsLoaded) {
            		CoreUT.Build(this);
            	}
            } else if(e.Property == BackgroundProperty) {
            	(e.NewValue as WPFMedia.SolidColorBrush).Do(
            		brush => View.BackColor = Api.ToDrawingColor(brush.Color));
            }
        }
		
		void DataContext_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			View.Invalidate();
		}
		
		public IView View {
			get { return (IView)formsHost.Child; }
			// The view is fixed to the hosted child, so assignment always throws.
			set { throw new InvalidOperationException(); }
		}
		
		public static readonly DependencyProperty ViewProperty =
			PropertyHelper<GLViewport>.Register<IView>(
				o => o.View,
				(self, e) => {
					if(e.NewValue != self.View) {
						throw new InvalidOperationException();
					}
				});
		
		public BoundarySceneCollection WorldScenes { get { return _worldscenes; }}
		readonly BoundarySceneCollection _worldscenes = new BoundarySceneCollection();
		
		static readonly DependencyPropertyKey WorldScenesPropertyKey =
			PropertyHelper<GLViewport>.RegisterReadOnly<BoundarySceneCollection>(
				o => o.WorldScenes);
		
		public SceneCollection CameraScenes { get { return _camerascenes; }}
		readonly SceneCollection _camerascenes = new SceneCollection();
		
		static readonly DependencyPropertyKey CameraScenesPropertyKey =
			PropertyHelper<GLViewport>.RegisterReadOnly<SceneCollection>(
				o => o.CameraScenes);
		
		public SceneCollection ForegroundScenes { get { return _foregroundscenes; }}
		readonly SceneCollection _foregroundscenes = new SceneCollection();
		
		static readonly DependencyPropertyKey ForegroundScenesPropertyKey =
			PropertyHelper<GLViewport>.RegisterReadOnly<SceneCollection>(
				o => o.ForegroundScenes);
		
		public SceneCollection BackgroundScenes { get { return _backgroundscenes; }}
		readonly SceneCollection _backgroundscenes = new SceneCollection();
		
		static readonly DependencyPropertyKey BackgroundScenesPropertyKey =
			PropertyHelper<GLViewport>.RegisterReadOnly<SceneCollection>(
				o => o.BackgroundScenes);
		
		public LightCollection Lights { get { return (LightCollection)GetValue(LightsPropertyKey.DependencyProperty); }}
		
		static readonly DependencyPropertyKey LightsPropertyKey =
			PropertyHelper<GLViewport>.RegisterReadOnly<LightCollection>(
				o => o.Lights);
		
		public SceneGraph SceneGraph { 
			get { return (SceneGraph)GetValue(SceneGraphProperty); } 
			set { SetValue(SceneGraphProperty,value); }
		}
		
		public static readonly DependencyProperty SceneGraphProperty =
			PropertyHelper<GLViewport>.Register<SceneGraph>(
				o => o.SceneGraph, (self, e) => {
					// Detaches the view from the old graph and attaches it to the new one, keeping
					// the logical children in step.
					if(e.OldValue != e.NewValue) {
						if(e.OldValue != null) {
							e.OldValue.DetachView(self.View);
							self.RemoveLogicalChild(e.OldValue);
						}
						if(e.NewValue != null) {
							e.NewValue.AttachView(self.View);
							self.AddLogicalChild(e.NewValue);
						}
					}
				});
		
		public IEnumerable<IBreath> Sources {
			get {
				// Nothing is yielded unless the control is visible, enabled and loaded. The
				// DataContext item is null when the context is not an IBreath. Invalidate runs
				// only if enumeration continues past the second item.
				if(IsVisible && IsEnabled && IsLoaded) {
					yield return DataContext as IBreath;
					yield return View.SceneGraph;
					View.Invalidate();
				}
			}
		}
		
		public int BreathCount { get { return _breath.BreathCount; }}
		public void Touch() { _breath.Touch(); }
		
		MoNo.Core.Breath _breath;
	}
}
