/*
 * A mouse-driven selection loop runs on an OperationDriver and writes its result into a
 * SelectedEntryCollection. Initialize must come first: it stores the view context and entries,
 * builds the colour-map picker and hands Run to the driver. Abort pops the driver and drops those
 * references. On each round Run checks IsMultiSelection, then waits for either a single click that
 * sets the top entry or a press/release pair that selects a rectangle. ByColorMap chooses between
 * colour-map picking and the view's own picking.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using MoNo.Core;
using MoNo.Ctrl;
using MoNo.Graphics;
using MoNo.OpenGL;
using MoNo.Wpf.Sub;

namespace MoNo.Wpf
{
	public class IdlingSelection : FreezableEx
	{
		public static readonly System.Windows.DependencyProperty IsMultiSelectionProperty = PropertyHelper<IdlingSelection>.Register(o => o.IsMultiSelection, false);
		public static readonly System.Windows.DependencyProperty IsEnabledProperty = PropertyHelper<IdlingSelection>.Register(o => o.IsEnabled, true);
		public static readonly System.Windows.DependencyProperty ByColorMapProperty = PropertyHelper<IdlingSelection>.Register(o => o.ByColorMap, true);

		private IViewContext _viewcon;
		private SelectedEntryCollection _selectedEntries;
		private SelectionColorMaps _colorMaps;
		private OperationDriver _driver;

		protected override System.Windows.Freezable CreateInstanceCore()
		{
			return new IdlingSelection();
		}

		internal void Initialize(IViewContext viewcon, SelectedEntryCollection selectedEntries, OperationDriver driver)
		{
			_viewcon = viewcon;
			_selectedEntries = selectedEntries;
			_colorMaps = new SelectionColorMaps(viewcon);
			_driver = driver;
			// Run is an iterator, so its body does not start until the driver advances it.
			_driver.Run(Run());
			_driver.Push();
		}

		internal void Initialize(SceneGraph sceneGraph, OperationDriver driver)
		{
			Initialize(sceneGraph.ViewContext, sceneGraph.SelectedEntries, driver);
		}

		internal void Abort()
		{
			// The driver is popped until it reports inactive, which unwinds every pushed level.
			while (_driver.IsActive) { _driver.Pop(); }
			_viewcon = null;
			_selectedEntries = null;
			_colorMaps = null;
			_driver = null;
		}

		public bool IsMultiSelection
		{
			get { return (bool)GetValue(IsMultiSelectionProperty); }
			set { SetValue(IsMultiSelectionProperty, value); }
		}

		public bool IsEnabled
		{
			get { return (bool)GetValue(IsEnabledProperty); }
			set { SetValue(IsEnabledProperty, value); }
		}

		public bool ByColorMap
		{
			get { return (bool)GetValue(ByColorMapProperty); }
			set { SetValue(ByColorMapProperty, value); }
		}

		public Entry PickAt(IView view, Point2i pt)
		{
			if (ByColorMap)
			{
				return _colorMaps.PickAt(view, pt);
			}
			else
			{
				var pick = view.PickAt<Entry>(pt);
				// The result is null when nothing is hit.
				return (pick == null ? null : pick.HitObject);
			}
		}

		public Entry[] PickRect(IView view, Box2i rect)
		{
			if (ByColorMap)
			{
				return _colorMaps.PickRect(view, rect);
			}
			else
			{
				return Array.ConvertAll(view.PickRect<Entry>(rect), pick => pick.HitObject);
			}
		}

		private IEnumerator<IOperation> Run()
		{
			var down = new LButtonDown(_viewcon);
			var up = new LButtonUp(_viewcon);
			var click = new LButtonClick(_viewcon);
			// While dragging, each move repaints the band, and if the left button is no longer
			// down the release operation is cancelled and reset.
			up.MouseMove += (sender, e) => 
			{
				if (IsEnabled)
				{
					_viewcon.Invalidate();
					if (System.Windows.Forms.Control.MouseButtons != MouseButtons.Left)
					{
						// view abort and kill on されたときリリースされないことがある．応急処置
						up.Abort();
						up.Clear();
					}
				}
			};
			// The band is drawn only in the scene context of the view the release operation's
			// events come from, and never during view operations.
			up.ForegroundScenes.Add(sc => { if (IsEnabled && up.IsAttached && !(sc.ViewOperation) && sc == up.EventArgs.View.SceneContext) { DrawRect(sc, GetRect(down, up)); } });
			while (true)
			{
				// The mode is read at the start of each round, so a change takes effect after the
				// current gesture ends.
				if (IsMultiSelection)
				{
					yield return down;
					yield return up;
					SelectMultiple(down, up);
					down.Clear();
					up.Clear();
				}
				else
				{
					yield return click;
					if (IsEnabled)
					{
						// Top can become null when the pick hits nothing.
						_selectedEntries.Top = PickAt(click.EventArgs.View, click.EventArgs.Location.ToPoint2i());
						CoreUT.Build();
						_viewcon.Invalidate();
					}
				}
			}
		}

		private void SelectMultiple(MouseOperation down, MouseOperation up)
		{
			var rect = GetRect(down, up);
			if (IsEnabled && !rect.IsNull)
			{
				var view = up.EventSender as IView;
				// A drag with a diagonal under 8 pixels counts as a point pick at the release
				// location. For example, press (10,10) and release (14,15) give a length of about
				// 6.4.
				var entries = (view == null ? new Entry[0] : (rect.Upper - rect.Lower).Length < 8 ? new[] { PickAt(view, up.EventArgs.Location.ToPoint2i()) } : PickRect(view, rect));
				switch (System.Windows.Forms.Control.ModifierKeys)
				{
					// Shift adds, Control toggles, and no modifier replaces the selection. Any
					// other combination, such as Shift+Control, also falls to replace.
					case Keys.Shift:
						_selectedEntries.AddRange(entries);
						break;
					case Keys.Control:
						// Remove runs inside Where, so its side effect happens as ToArray
						// enumerates, before AddRange; entries that were selected are dropped, and
						// the rest are added.
						_selectedEntries.AddRange(entries.Where(e => !_selectedEntries.Remove(e)).ToArray());
						break;
					default:
						_selectedEntries.Clear();
						_selectedEntries.AddRange(entries);
						break;
				}
				CoreUT.Build();
				_viewcon.Invalidate();
			}
		}

		private static Box2i GetRect(MouseOperation mouse1, MouseOperation mouse2)
		{
			// The box is null until both operations carry event data.
			if (mouse1.EventArgs == null || mouse2.EventArgs == null)
			{
				return Box2i.Null;
			}
			else
			{
				return GeomUT.Box(mouse1.EventArgs.Location.ToPoint2i(), mouse2.EventArgs.Location.ToPoint2i());
			}
		}

		private static void DrawRect(ISceneContext sc, Box2i r)
		{
			// Nothing is drawn while the scene is rendering for colour-map selection.
			if (r.IsNull || sc.IsColorMapSelectionMode)
			{
				return;
			}
			var p1 = r.Lower;
			var p2 = r.Upper;
			// Only bands with a diagonal over 8 pixels are drawn.
			if ((p1 - p2).Length > 8)
			{
				using (var scope = sc.Push())
				{
					scope.Color = System.Drawing.Color.FromArgb(128, System.Drawing.Color.LightGray);
					sc.DrawQuads(gl => gl.Vertices((Point2d)p1, (Point2d)GeomUT.P(p1.X, p2.Y), (Point2d)p2, (Point2d)GeomUT.P(p2.X, p1.Y)));
				}
			}
		}
	}
}
