/*
 * Binds one field of a reactive record value as its own two-way reactive value. The quotation
 * names a record property. That property is used to read the field from each record and to find
 * where the field sits in the record's field order. Writes replace that one field and store a
 * whole new record back into the source.
 */
using System;
using System.Reflection;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;

namespace MoNo.Studio
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ReactiveRecordField
    {
        public static IReactiveW<TValue> MakeRecordFieldBinding<TRecord, TValue>(FSharpFunc<TRecord, FSharpExpr<TValue>> expr, IReactiveW<TRecord> src)
        {
            // The quotation is built once, from the record's current value; only the property it
            // names is kept, so the bound field is fixed from then on.
            FSharpExpr<TValue> body = expr.Invoke(((IRefW<TRecord>)src).Val);
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, PropertyInfo, FSharpList<FSharpExpr>>> propertyGet = PatternsModule.PropertyGetPattern(body);
            if (propertyGet == null)
            {
                throw new Exception("not property expression");
            }
            PropertyInfo prop = propertyGet.Value.Item2;
            // The setter relies on this position matching the order in which
            // FSharpValue.GetRecordFields returns values and MakeRecord takes them.
            int index = Array.IndexOf<PropertyInfo>(FSharpType.GetRecordFields(typeof(TRecord), null), prop);
            return Reactive.toTwoWay<TValue>(new TwoWayRecordFieldSetter<TValue, TRecord>(src, index), Reactive.map<TRecord, TValue, IReactiveW<TRecord>>(new RecordFieldGetter<TRecord, TValue>(prop), src));
        }

        [Serializable]
        internal class TwoWayRecordFieldSetter<TValue, TRecord> : FSharpFunc<TValue, Unit>
        {
            public IReactiveW<TRecord> src;
            public int index;

            internal TwoWayRecordFieldSetter(IReactiveW<TRecord> src, int index)
            {
                this.src = src;
                this.index = index;
            }

            public override Unit Invoke(TValue value)
            {
                // The record is never mutated. For a record {A; B} with index 1, the fields [a; b]
                // become [a; value], and a new record is built from them and assigned.
                object[] fields = FSharpValue.GetRecordFields(((IRefW<TRecord>)src).Val, null);
                fields[index] = value;
                ((IRefW<TRecord>)src).Val = (TRecord)FSharpValue.MakeRecord(typeof(TRecord), fields, null);
                return null;
            }
        }

        [Serializable]
        internal class RecordFieldGetter<TRecord, TValue> : FSharpFunc<TRecord, TValue>
        {
            public PropertyInfo prop;

            internal RecordFieldGetter(PropertyInfo prop)
            {
                this.prop = prop;
            }

            public override TValue Invoke(TRecord record)
            {
                // The property is read anew for each record passed in.
                return (TValue)FSharpValue.GetRecordField(record, prop);
            }
        }
    }
}
