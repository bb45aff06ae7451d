/*
 * Groups scenes into a list that is itself a scene and draws the children in order inside one
 * pushed scope. Plain draw delegates are wrapped so they can be added as scenes.
 */
using System;
using System.Collections.Generic;
using MoNo.Core;

namespace MoNo.Graphics
{
	public class SceneCollection : List<IScene>, IScene, IBuild, IDependent, IBreath {
		int _count;

		MoNo.Core.Breath _internal;

		/// <summary>
		/// Wraps the delegate, adds the wrapper to the list and returns it.
		/// </summary>
		public IScene Add(Action<ISceneContext> method) {
			IScene scene = new SceneDelegator(method);
			base.Add(scene);
			return scene;
		}

		public event Action<IScope> PreDraw;

		public virtual void Draw(ISceneContext context) {
			// Settings a PreDraw handler changes through the scope are restored when the scope is
			// disposed after the last child.
			using(var scope = context.Push()) {
				if(PreDraw != null) {
					PreDraw(scope);
				}
				foreach(IScene scene in this) {
					scene.Draw(context);
				}
			}
		}

		public virtual IEnumerable<MoNo.Core.IBreath> Sources {
			get {
				// If the count differs from the one recorded by Build, the internal breath is
				// touched, so adding or removing children is reported through it.
				if(_count != Count) {
					_internal.Touch();
				}
				yield return _internal;
				foreach(IScene child in this) {
					// Children that are not IBreath are yielded as null.
					yield return child as MoNo.Core.IBreath;
				}
			}
		}
		
		public int BreathCount { get; private set; }
		
		public void Touch() {
			BreathCount = MoNo.Core.Breath.SystemBreathCount;
		}
		
		public virtual void Build() {
			_count = Count;
		}
	}

	public class SceneDelegator : IScene {
		readonly Action<ISceneContext> _method;
		
		public SceneDelegator(Action<ISceneContext> method) {
			_method = method;
		}

		public void Draw(ISceneContext context) {
			// A null delegate draws nothing.
			if(_method != null) {
				_method(context);
			}
		}
	}
}
