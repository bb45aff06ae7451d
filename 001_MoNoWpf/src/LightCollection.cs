/*
 * Mirrors a list of lights onto a fixed array of graphics lights, copying each present light and
 * disabling every unused slot whenever the collection changes.
 */
using System;
using System.Windows;

namespace MoNo.Wpf
{
	public class LightCollection : FreezableCollectionEx<Light>
	{
		public MoNo.Graphics.Light[] Targets {
			get { return targets; }
		}
		protected override void OnChanged() 
		{
			base.OnChanged();

			for (int c = 0; c < targets.Length; c++)
			{
				if (c < Count) this[c].CopyTo(targets[c]);
				else targets[c].Enabled = false;
			}
		}
		protected override Freezable CreateInstanceCore()
		{
			return new LightCollection();
		}
		readonly MoNo.Graphics.Light[] targets = MoNo.Graphics.Light.CreateLightArray();
	}
}
