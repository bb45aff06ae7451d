/*
 * Freezable collection of interactivity triggers; CreateInstanceCore supplies the new instance
 * used when cloning.
 */
using System.Windows;
using System.Windows.Interactivity;
using TriggerBase = System.Windows.Interactivity.TriggerBase;

namespace MoNo.Wpf {
	public class TriggerCollection : FreezableCollectionEx<TriggerBase> {
		protected override Freezable CreateInstanceCore() {
			return new TriggerCollection();
		}
	}
}
