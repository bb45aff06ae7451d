using System;
using System.ComponentModel;

namespace MoNo
{
    /// <summary>
    /// PropertyChanged arguments of a reactive value that also carry the value before and after
    /// the change.
    /// </summary>
    [Serializable]
    public class ReactivePropertyChangedEventArgs : PropertyChangedEventArgs
    {
        public ReactivePropertyChangedEventArgs(string propertyName, object oldValue, object newValue) : base(propertyName)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }
}
