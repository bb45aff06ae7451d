/*
 * Gives types a PropertyChanged event by inheriting Notification.Object. The event is backed by an
 * F# event, and the explicit interface event adds and removes handlers on it. Changes are raised
 * from a sequence of names or from a quotation; for a quotation, propnames collects the names by
 * stripping lambdas and reading each property get, alone or inside one tuple. Every raise passes
 * the object itself as sender.
 */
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
            internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> propertyChanged;

            public Object()
            {
                this.propertyChanged = new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();
            }

            event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
            {
                add { this.propertyChanged.Publish.AddHandler(value); }
                remove { this.propertyChanged.Publish.RemoveHandler(value); }
            }

            internal void raise(object sender, string name)
            {
                // A new PropertyChangedEventArgs is built for each name, and handlers run on the
                // calling thread before raise returns.
                this.propertyChanged.Trigger(sender, new PropertyChangedEventArgs(name));
            }

            /// <summary>Raise PropertyChanged event for the provided names</summary>
            /// <param name="names">The prop names to report as changed</param>
            public void RaisePropertyChanged(System.Collections.Generic.IEnumerable<string> names)
            {
                // Raises one event per name, in sequence order. A duplicate name raises twice, and
                // an empty sequence raises nothing.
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
                // The names are collected into a list before anything is raised. A quotation with
                // a part that is not a property get therefore throws ArgumentException without
                // raising any event.
                FSharpList<string>
                    names = propnames(expr);
                SeqModule.Iterate<string>(
                                          new RaiseNameFromExprAction(this),
                                          names);
            }
        }

        /// <summary>
        /// Names of the properties a quotation reads: one property get, or a tuple of them,
        /// under any lambdas.
        /// </summary>
        internal static FSharpList<string> propnames(FSharpExpr expr)
        {
            // A lambda's body is searched recursively, so fun () -> (x.A, x.B) yields the names A
            // and B. A tuple or lambda nested inside a tuple reaches ExpressionNameConverter and
            // throws.
            var lambda = Microsoft.FSharp.Quotations.PatternsModule.LambdaPattern(expr);
            if (lambda != null)
                return propnames(lambda.Value.Item2);
            var tuple = Microsoft.FSharp.Quotations.PatternsModule.NewTuplePattern(expr);
            if (tuple != null)
                return ListModule.Map(new ExpressionNameConverter(), tuple.Value);
            return FSharpList<string>.Cons(new ExpressionNameConverter().Invoke(expr), FSharpList<string>.Empty);
        }

        [Serializable]
        internal partial class RaiseNameAction : FSharpFunc<string, Unit>
        {
            public Object @this;

            internal RaiseNameAction(Object @this)
            {
                this.@this = @this;
            }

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

            internal RaiseNameFromExprAction(Object @this)
            {
                this.@this = @this;
            }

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

            public override string Invoke(FSharpExpr expr)
            {
                // Accepts only a property get, with or without an instance. Item2 is the
                // PropertyInfo, so an indexed property get also yields just its property name.
                var get = Microsoft.FSharp.Quotations.PatternsModule.PropertyGetPattern(expr);
                if (get == null)
                    throw new ArgumentException("not a property expression: " + expr);
                return get.Value.Item2.Name;
            }
        }
    }
}
