/*
 * Base for freezable objects that record their own dependency property edits for undo and redo,
 * and that report changes to listeners. Each property change first touches an internal breath
 * stamp. It then hands the old and new local values to an edit memento when one is open, and
 * finally raises PropertyChanged with the property name. A value that came only from the property
 * default is recorded as unset, so undo and redo restore it by clearing rather than by writing a
 * value. AddRef and Release count references, and they register or release all current local
 * values with History when the count crosses zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using MoNo.Core;
using MoNo.Core.NullableExtensions;
using MoNo.Wpf.Extensions;

namespace MoNo.Wpf {
	public abstract class FreezableEx : Freezable, IDependent, IBreath, IMemorable, System.ComponentModel.INotifyPropertyChanged {
		protected override void OnPropertyChanged (DependencyPropertyChangedEventArgs e) {
			_internal.Touch();
			// The memento step is skipped when StartEdit yields none, so the change is then not
			// recorded for undo.
			_refcount.StartEdit(this).Do(memento => memento.OnChanged(e.Property, GetOldLocalValue(e), GetNewLocalValue(e)));
			base.OnPropertyChanged(e);
			RaisePropertyChanged(e.Property.Name);
		}
		
		static object GetOldLocalValue(DependencyPropertyChangedEventArgs e) {
			return IsDefaultValueSource(e, "OldValueSource") ? DependencyProperty.UnsetValue : e.OldValue;
		}
		
		static object GetNewLocalValue(DependencyPropertyChangedEventArgs e) {
			return IsDefaultValueSource(e, "NewValueSource") ? DependencyProperty.UnsetValue : e.NewValue;
		}
		
		/// <summary>
		/// Reads the non-public value source through reflection. When that property does not exist
		/// the value is treated as local, and when the source reads "Default" it is treated as
		/// unset.
		/// </summary>
		static bool IsDefaultValueSource(DependencyPropertyChangedEventArgs e, string sourceProperty) {
			var property = typeof(DependencyPropertyChangedEventArgs).GetProperty(sourceProperty, BindingFlags.Instance | BindingFlags.NonPublic);
			if(property == null) {
				return false;
			}
			var source = property.GetValue(e, null);
			return source != null && source.ToString() == "Default";
		}
		
		class Memento : Memento<FreezableEx> {
			public void OnChanged (DependencyProperty name, object before, object after) {
				// Repeated edits of one property merge into a single item that keeps the first
				// Before and the latest After. For example, A to B followed by B to C is stored as
				// A to C.
				if(before != after) {
					History.Release(before);
					History.AddRef(after);
					
					Item item;
					if (_items.TryGetValue(name, out item)) {
						item.After = after;
						_items[name] = item;
					} else {
						_items.Add(name, new Item {
							Before = before,
							After = after
						});
					}
				}
			}
			
			public override void Rollback(FreezableEx self) {
				foreach(var value in _items) {
					// UnsetValue marks a property that had no local value, so it is cleared to
					// fall back to its default instead of being set.
					if(value.Value.Before == DependencyProperty.UnsetValue) {
						self.ClearValue(value.Key);
					} else {
						self.SetValue(value.Key, value.Value.Before);
					}
				}
			}
			
			public override void Replay(FreezableEx self) {
				foreach(var value in _items) {
					if(value.Value.After == DependencyProperty.UnsetValue) {
						self.ClearValue(value.Key);
					} else {
						self.SetValue(value.Key, value.Value.After);
					}
				}
			}
			
			readonly Dictionary<DependencyProperty,Item> _items =
				new Dictionary<DependencyProperty,Item>();
			
			struct Item {
				public object Before;
				public object After;
			}
		}
		
		public void AddRef () {
			// The values are registered only on the step from zero, and Release releases them only
			// when the count returns to zero, so nested AddRef calls register them once.
			if(_refcount.Value == 0) {
				History.AddRefItems(
					this.GetLocalValues()
						.Select(item => GetValue(item.Property)));
			}
			_refcount.AddRef();
		}
		
		public void Release () {
			_refcount.Release();
			if(_refcount.Value == 0) {
				History.ReleaseItems(
					this.GetLocalValues()
						.Select(item => GetValue(item.Property)));
			}
		}
		
		#region INotifyPropertyChanged
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected void RaisePropertyChanged(params string[] propNames) {
			if(PropertyChanged != null) {
				foreach(var name in propNames) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
				}
			}
		}
		
		/// <summary>
		/// Expressions are turned into names only when someone is subscribed.
		/// </summary>
		protected void RaisePropertyChanged<T>(params Expression<Func<T>>[] propertyExpressions) {
			if(PropertyChanged != null) {
				RaisePropertyChanged(Array.ConvertAll(
					propertyExpressions,
					x => NotifyPropertyChanged.GetPropertyNameFromExpression(x)));
			}
		}
		#endregion
		
		public virtual IEnumerable<IBreath> Sources {
			get {
				// The object's own stamp comes first, followed by every local value that is itself
				// an IBreath.
				yield return _internal;
				foreach(var item in this.GetLocalValues()) {
					var breath = GetValue(item.Property) as IBreath;
					if(breath != null) {
						yield return breath;
					}
				}
			}
		}
		
		public int BreathCount { get; private set; }
		/// <summary>
		/// Stamps this object with the current system breath count.
		/// </summary>
		public void Touch() { BreathCount = MoNo.Core.Breath.SystemBreathCount; }
		
		MoNo.Core.Breath _internal;
		
		HistoryRefCount<Memento> _refcount;
	}
}
