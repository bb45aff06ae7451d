// Stand-in for the System.Windows.Interactivity assembly (Blend SDK behaviors and triggers), which
// no package registry serves. It holds only what MoNo.Wpf calls: Behavior<T>, TriggerBase with its
// Actions, TriggerAction, and Interaction.GetTriggers with its TriggerCollection. An element's
// triggers and actions are attached to it when added to its collection.
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        public void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = (T)associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }
    }

    public abstract class TriggerAction : Freezable
    {
        public DependencyObject AssociatedObject { get; internal set; }

        internal void CallInvoke(object parameter) { Invoke(parameter); }

        protected abstract void Invoke(object parameter);
    }

    public sealed class TriggerActionCollection : FreezableCollection<TriggerAction>
    {
        internal DependencyObject AssociatedObject;

        public TriggerActionCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null) foreach (TriggerAction action in e.NewItems) action.AssociatedObject = AssociatedObject;
            };
        }

        protected override Freezable CreateInstanceCore() { return new TriggerActionCollection(); }
    }

    /// <summary>
    /// Holds its actions in a plain property, so Clone copies the trigger without its actions.
    /// </summary>
    public abstract class TriggerBase : Freezable
    {
        private readonly TriggerActionCollection _actions = new TriggerActionCollection();

        public TriggerActionCollection Actions { get { return _actions; } }

        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = associatedObject;
            _actions.AssociatedObject = associatedObject;
            foreach (var action in _actions) action.AssociatedObject = associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }

        protected void InvokeActions(object parameter)
        {
            foreach (var action in _actions) action.CallInvoke(parameter);
        }
    }

    public sealed class TriggerCollection : FreezableCollection<TriggerBase>
    {
        internal DependencyObject AssociatedObject;

        public TriggerCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += (sender, e) =>
            {
                if (e.OldItems != null) foreach (TriggerBase trigger in e.OldItems) trigger.Detach();
                if (e.NewItems != null && AssociatedObject != null) foreach (TriggerBase trigger in e.NewItems) trigger.Attach(AssociatedObject);
            };
        }

        protected override Freezable CreateInstanceCore() { return new TriggerCollection(); }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

        /// <summary>
        /// The collection is made on first use and bound to obj, so triggers added later attach to
        /// it.
        /// </summary>
        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection { AssociatedObject = obj };
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }
    }
}
