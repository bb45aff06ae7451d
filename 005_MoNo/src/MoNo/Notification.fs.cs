using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace MoNo
{
    ///<summary>Helpers for implementing INotifyPropertyChanged</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Notification
    {
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class Object : INotifyPropertyChanged
        {
            /// <summary>
            /// Backing event for INotifyPropertyChanged.PropertyChanged.
            /// </summary>
            internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> propertyChanged;

            /// <summary>Raise PropertyChanged event for the provided names</summary>
            /// <param name="names">The prop names to report as changed</param>
            public void RaisePropertyChanged(System.Collections.Generic.IEnumerable<string> names)
            {
                // One raise per name, in enumeration order. An empty sequence raises nothing, and
                // a duplicate name raises again.
                SeqModule.Iterate<string>(
                                          new RaiseNameAction(this),
                                          names);
            }

            /// <summary>
            ///   Raise PropertyChanged event for the property names referenced in the provided quotation.
            /// </summary>
            /// <param name="expr">A quotation referencing the properties to report as changed</param>
            public void RaisePropertyChanged(Microsoft.FSharp.Quotations.FSharpExpr expr)
            {
                // All names are extracted into a list before any event is raised. If extraction
                // throws, no event has been raised yet.
                FSharpList<string>
                    names = propnames(expr);
                SeqModule.Iterate<string>(
                                          new RaiseNameFromExprAction(this),
                                          names);
            }
        }

        [Serializable]
        internal partial class RaiseNameAction : FSharpFunc<string, Unit>
        {
            public Object @this;

            public override Unit Invoke(string name)
            {
                @this.raise(@this, name);

                return null;
            }
        }

        [Serializable]
        internal partial class RaiseNameFromExprAction : FSharpFunc<string, Unit>
        {
            public Object @this;

            public override Unit Invoke(string name)
            {
                @this.raise(@this, name);

                return null;
            }
        }

        [Serializable]
        internal partial class ExpressionNameConverter : FSharpFunc<FSharpExpr, string>
        {
            internal ExpressionNameConverter() { }
        }
    }
}
