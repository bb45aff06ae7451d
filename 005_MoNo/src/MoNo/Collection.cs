/*
 * Adds index-aware filter, choose and collect operations for F# sequences, lists, arrays and the
 * Immutarray wrapper, plus Tuple2 helpers that map or choose over one component of each pair while
 * carrying the other through. Each public function builds a small serializable FSharpFunc subclass
 * that holds the caller's function, then hands it to the matching FSharp.Core Seq, List, Array or
 * Option routine, which drives the iteration. Curried callbacks of the form index -> item ->
 * result are called through InvokeFast, so an optimized two-argument closure from the caller is
 * used without building a partial application per element. The Immutarray functions unwrap
 * __RAW_ARRAY__, reuse the array versions or FSharp.Core array routines, and wrap the newly built
 * result. The list versions fold from the back so their results keep source order. Each call
 * creates its own closures, and nothing is cached between calls.
 */
using System;
using Microsoft.FSharp.Core;

namespace MoNo
{
    /// <summary>
    /// AutoOpen lets F# code that opens MoNo use the nested modules without writing Collection.
    /// ModuleSuffix on the nested classes means F# sees them as Seq, List, Immutarray and Array.
    /// RequireQualifiedAccess means their functions must be called with that prefix, as in
    /// Seq.filteri.
    /// </summary>
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Collection
    {
        /// <summary>
        /// Lazy operations over IEnumerable: the returned sequences do no work until they are
        /// enumerated. The function that toImmutarray returns is the exception: it enumerates its
        /// source as soon as it is applied.
        /// </summary>
        [CompilationRepresentation(CompilationRepresentationFlags.ModuleSuffix)]
        [RequireQualifiedAccess]
        [CompilationMapping(SourceConstructFlags.Module)]
        public static class SeqModule
        {
            /// <summary>
            /// Copies the sequence into a new array and wraps it.
            /// </summary>
            public static FSharpFunc<System.Collections.Generic.IEnumerable<T>, Immutarray<T>> toImmutarray<T>() =>
                FSharpFunc<System.Collections.Generic.IEnumerable<T>, Immutarray<T>>.FromConverter(
                    source => new Immutarray<T>(Microsoft.FSharp.Collections.SeqModule.ToArray(source)));

            /// <summary>
            /// Pairs each element with its zero-based position through MapIndexed, keeps the pairs
            /// for which predicate i x is true, then drops the index with SecondItemSelector. The
            /// index is the position in the source, not in the output: for [a; b; c; d] and a
            /// predicate true on odd indices the result is [b; d]. CompilationArgumentCounts {1, 1}
            /// lets F# callers apply the two parameters curried, as in Seq.filteri pred source. The
            /// predicate runs once per element on each enumeration of the result.
            /// </summary>
            [CompilationArgumentCounts(new[]
            {
                1,
                1
            })]
            public static System.Collections.Generic.IEnumerable<T> filteri<T>(
                FSharpFunc<int, FSharpFunc<T, bool>> predicate, System.Collections.Generic.IEnumerable<T> source) =>
                Microsoft.FSharp.Collections.SeqModule.Map(
                    new SecondItemSelector<T>(),
                    Microsoft.FSharp.Collections.SeqModule.Filter(
                        new IndexedPredicateFilter<T>(predicate),
                        Microsoft.FSharp.Collections.SeqModule.MapIndexed(
                            new IndexTupleFactory<T>(),
                            source)));

            /// <summary>
            /// Uses the same indexing pipeline as filteri, but Seq.Choose keeps only the Some
            /// values that chooser i x returns, so the output can be shorter and of another type.
            /// For example, a chooser returning Some i for even i over four elements yields [0; 2].
            /// Indices count every source element, including those the chooser drops.
            /// </summary>
            [CompilationArgumentCounts(new[]
            {
                1,
                1
            })]
            public static System.Collections.Generic.IEnumerable<TResult> choosei<T, TResult>(
                FSharpFunc<int, FSharpFunc<T, FSharpOption<TResult>>> chooser,
                System.Collections.Generic.IEnumerable<T> source) =>
                Microsoft.FSharp.Collections.SeqModule.Choose(
                    new IndexedChooser<T, TResult>(chooser),
                    Microsoft.FSharp.Collections.SeqModule.MapIndexed(
                        new IndexedTupleCreator<T>(),
                        source));

            /// <summary>
            /// Calls mapping i x for each element and concatenates the returned collections in
            /// source order. The mapping for an element runs only when enumeration reaches that
            /// element. TCollection only has to be an IEnumerable of TResult, so a list, an array
            /// or a sequence may be returned. For example, a mapping that returns i copies of x
            /// over [a; b; c] yields [b; c; c]. The explicit type arguments on Collect are needed
            /// because C# cannot infer TResult, which appears only in the constraint.
            /// </summary>
            [CompilationArgumentCounts(new[]
            {
                1,
                1
            })]
            public static System.Collections.Generic.IEnumerable<TResult> collecti<T, TCollection, TResult>(
                FSharpFunc<int, FSharpFunc<T, TCollection>> mapping, System.Collections.Generic.IEnumerable<T> source) where TCollection :
                System.Collections.Generic.IEnumerable<TResult> =>
                Microsoft.FSharp.Collections.SeqModule.Collect<Tuple<int, T>, TCollection, TResult>(
                    new IndexedCollector<T, TCollection, TResult>(mapping),
                    Microsoft.FSharp.Collections.SeqModule.MapIndexed(
                        new IndexedTupleBuilder<T>(),
                        source));

            /// <summary>
            /// Last step of filteri: once filtering is done, it returns the item from each (index,
            /// item) pair and discards the index.
            /// </summary>
            [Serializable]
            internal class SecondItemSelector<T> : FSharpFunc<Tuple<int, T>, T>
            {
                internal SecondItemSelector()
                {
                }

                public override T Invoke(Tuple<int, T> tuple) => tuple.Item2;
            }

            /// <summary>
            /// Adapts the caller's curried predicate to the tupled (index, item) argument that
            /// Seq.Filter passes after MapIndexed.
            /// </summary>
            [Serializable]
            internal class IndexedPredicateFilter<T> : FSharpFunc<Tuple<int, T>, bool>
            {
                /// <summary>
                /// The caller's predicate, applied with the index first and the item second.
                /// </summary>
                public FSharpFunc<int, FSharpFunc<T, bool>> predicate;

                internal IndexedPredicateFilter(FSharpFunc<int, FSharpFunc<T, bool>> predicate)
                {
                    this.predicate = predicate;
                }

                public override bool Invoke(Tuple<int, T> tupledArg)
                {
                    var i = tupledArg.Item1;
                    var x = tupledArg.Item2;
                    // InvokeFast applies both arguments in one call; when predicate is an
                    // optimized two-argument closure, this avoids allocating the partial
                    // application predicate i.
                    return Microsoft.FSharp.Core.FSharpFunc<int, T>.InvokeFast(
                        predicate, i, x);
                }
            }

            /// <summary>
            /// MapIndexed callback for filteri that builds the (index, item) pair. Because it
            /// derives from the optimized two-argument closure type, FSharp.Core can call Invoke(i,
            /// x) on it directly instead of adapting it.
            /// </summary>
            [Serializable]
            internal class IndexTupleFactory<T> : OptimizedClosures.FSharpFunc<int, T, Tuple<int, T>>
            {
                internal IndexTupleFactory()
                {
                }

                public override Tuple<int, T> Invoke(int i, T x) => Tuple.Create<int, T>(i, x);
            }

            /// <summary>
            /// Unpacks the (index, item) pair from MapIndexed and forwards both parts to the
            /// caller's chooser. A None result makes Seq.Choose drop the element.
            /// </summary>
            [Serializable]
            internal class IndexedChooser<T, TResult> : FSharpFunc<Tuple<int, T>, FSharpOption<TResult>>
            {
                /// <summary>
                /// The caller's chooser, applied with the index first and the item second.
                /// </summary>
                public FSharpFunc<int, FSharpFunc<T, FSharpOption<TResult>>> chooser;

                internal IndexedChooser(FSharpFunc<int, FSharpFunc<T, FSharpOption<TResult>>> chooser)
                {
                    this.chooser = chooser;
                }

                public override FSharpOption<TResult> Invoke(Tuple<int, T> tupledArg)
                {
                    var i = tupledArg.Item1;
                    var x = tupledArg.Item2;
                    // InvokeFast applies index and item together; the Option it returns reaches
                    // Seq.Choose unchanged.
                    return Microsoft.FSharp.Core.FSharpFunc<int, T>.InvokeFast(
                        chooser, i, x);
                }
            }

            /// <summary>
            /// Pair builder for choosei. It produces the same (index, item) tuple as
            /// IndexTupleFactory, in the shape that IndexedChooser unpacks.
            /// </summary>
            [Serializable]
            internal class IndexedTupleCreator<T> : OptimizedClosures.FSharpFunc<int, T, Tuple<int, T>>
            {
                internal IndexedTupleCreator()
                {
                }

                public override Tuple<int, T> Invoke(int i, T x) => Tuple.Create<int, T>(i, x);
            }

            /// <summary>
            /// Collect callback for collecti: unpacks the pair and returns the caller's collection
            /// for that element unchanged, and Seq.Collect then enumerates it into the output.
            /// </summary>
            [Serializable]
            internal class IndexedCollector<T, TCollection, TResult> : FSharpFunc<Tuple<int, T>, TCollection>
                where TCollection : System.Collections.Generic.IEnumerable<TResult>
            {
                /// <summary>
                /// The caller's mapping from index and item to a collection.
                /// </summary>
                public FSharpFunc<int, FSharpFunc<T, TCollection>> mapping;

                internal IndexedCollector(FSharpFunc<int, FSharpFunc<T, TCollection>> mapping)
                {
                    this.mapping = mapping;
                }

                public override TCollection Invoke(Tuple<int, T> tupledArg)
                {
                    var i = tupledArg.Item1;
                    var x = tupledArg.Item2;
                    return Microsoft.FSharp.Core.FSharpFunc<int, T>.InvokeFast(
                        mapping, i, x);
                }
            }

            /// <summary>
            /// Pair builder for collecti, so that Collect receives the (index, item) shape that
            /// IndexedCollector reads.
            /// </summary>
            [Serializable]
            internal class IndexedTupleBuilder<T> : OptimizedClosures.FSharpFunc<int, T, Tuple<int, T>>
            {
                internal IndexedTupleBuilder()
                {
                }

                public override Tuple<int, T> Invoke(int i, T x) => Tuple.Create<int, T>(i, x);
            }

            /// <summary>
            /// Functions over sequences of pairs that transform one side of each pair. Names ending
            /// in 1 act on Item1 and keep Item2; names ending in 2 act on Item2 and keep Item1. The
            /// untouched component is carried over as is, and each function returns a new lazy
            /// sequence of new tuples.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Module)]
            public static class Tuple2
            {
                /// <summary>
                /// Seq.Map rebuilds each pair with FirstMapper. For example, map1 (fun n -&gt; n +
                /// 1) over [(1, a); (2, b)] yields [(2, a); (3, b)].
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static System.Collections.Generic.IEnumerable<Tuple<TResult, T2>> map1<T1, TResult, T2>(
                    FSharpFunc<T1, TResult> mapper,
                    System.Collections.Generic.IEnumerable<Tuple<T1, T2>> source) =>
                    Microsoft.FSharp.Collections.SeqModule.Map(
                        new FirstMapper<T1, TResult, T2>(mapper),
                        source);

                /// <summary>
                /// Counterpart of map1 for the second component. The generic parameter order
                /// &lt;T2, TResult, T1&gt; lists the mapped input type first. For example, map2
                /// (fun n -&gt; n * 2) over [(a, 3)] yields [(a, 6)].
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static System.Collections.Generic.IEnumerable<Tuple<T1, TResult>> map2<T2, TResult, T1>(
                    FSharpFunc<T2, TResult> mapper,
                    System.Collections.Generic.IEnumerable<Tuple<T1, T2>> source) =>
                    Microsoft.FSharp.Collections.SeqModule.Map(
                        new SecondMapper<T2, TResult, T1>(mapper),
                        source);

                /// <summary>
                /// Seq.MapIndexed supplies each pair's position, and IndexedFirstMapper passes it
                /// with Item1 to mapper. For example, mapi1 (fun i n -&gt; i + n) over [(10, x);
                /// (20, y)] yields [(10, x); (21, y)].
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static System.Collections.Generic.IEnumerable<Tuple<TResult, T2>> mapi1<T1, TResult, T2>(
                    FSharpFunc<int, FSharpFunc<T1, TResult>> mapper,
                    System.Collections.Generic.IEnumerable<Tuple<T1, T2>> source) =>
                    Microsoft.FSharp.Collections.SeqModule.MapIndexed(
                        new IndexedFirstMapper<T1, TResult, T2>(mapper), source);

                /// <summary>
                /// Indexed counterpart of map2: mapper receives the position and Item2, and Item1
                /// is carried over. For example, mapi2 (fun i n -&gt; i * n) over [(x, 5); (y, 5)]
                /// yields [(x, 0); (y, 5)].
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static System.Collections.Generic.IEnumerable<Tuple<T1, TResult>> mapi2<T2, TResult, T1>(
                    FSharpFunc<int, FSharpFunc<T2, TResult>> mapper,
                    System.Collections.Generic.IEnumerable<Tuple<T1, T2>> source) =>
                    Microsoft.FSharp.Collections.SeqModule.MapIndexed(
                        new IndexedSecondMapper<T2, TResult, T1>(mapper), source);

                /// <summary>
                /// Drops each pair whose Item1 makes chooser return None; for Some v the output
                /// pair is (v, Item2). For example, a chooser returning Some n for positive n over
                /// [(1, a); (-1, b); (2, c)] yields [(1, a); (2, c)].
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static System.Collections.Generic.IEnumerable<Tuple<TResult, T2>> choose1<T1, TResult, T2>(
                    FSharpFunc<T1, FSharpOption<TResult>> chooser,
                    System.Collections.Generic.IEnumerable<Tuple<T1, T2>> source) =>
                    Microsoft.FSharp.Collections.SeqModule.Choose(
                        new FirstChooser<T1, TResult, T2>(chooser),
                        source);

                /// <summary>
                /// Counterpart of choose1: chooser sees only Item2, and each Some v becomes (Item1,
                /// v) in the output.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static System.Collections.Generic.IEnumerable<Tuple<T1, TResult>> choose2<T2, TResult, T1>(
                    FSharpFunc<T2, FSharpOption<TResult>> chooser,
                    System.Collections.Generic.IEnumerable<Tuple<T1, T2>> source) =>
                    Microsoft.FSharp.Collections.SeqModule.Choose
                    (
                        new SecondChooser<T2, TResult, T1>(chooser), source);

                /// <summary>
                /// Reuses SeqModule.choosei. IndexedFirstChooser is itself a curried index -&gt;
                /// pair -&gt; option function, so it serves as choosei's chooser, and InvokeFast
                /// there reaches its two-argument Invoke without currying. The index is the pair's
                /// position in source and counts pairs that are later dropped.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static System.Collections.Generic.IEnumerable<Tuple<TResult, T2>> choosei1<T1, TResult, T2>(
                    FSharpFunc<int, FSharpFunc<T1, FSharpOption<TResult>>> chooser,
                    System.Collections.Generic.IEnumerable<Tuple<T1, T2>> source) =>
                    Collection.SeqModule.choosei<Tuple<T1, T2>, Tuple<TResult, T2>>(
                        new IndexedFirstChooser<T1, TResult, T2>(chooser),
                        source);

                /// <summary>
                /// Takes the same route as choosei1 with the roles swapped: Item1 is kept, and
                /// Item2 goes to chooser together with its index.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static System.Collections.Generic.IEnumerable<Tuple<T1, TResult>> choosei2<T2, TResult, T1>(
                    FSharpFunc<int, FSharpFunc<T2, FSharpOption<TResult>>> chooser,
                    System.Collections.Generic.IEnumerable<Tuple<T1, T2>> source) =>
                    Collection.SeqModule.choosei<Tuple<T1, T2>, Tuple<T1, TResult>>(
                        new IndexedSecondChooser<T2, TResult, T1>(chooser),
                        source);

                /// <summary>
                /// Map callback for map1 that rebuilds each pair with mapper applied to Item1 and
                /// Item2 copied over.
                /// </summary>
                [Serializable]
                internal class FirstMapper<T1, TResult, T2> : FSharpFunc<Tuple<T1, T2>, Tuple<TResult, T2>>
                {
                    /// <summary>
                    /// The caller's function for the first component.
                    /// </summary>
                    public FSharpFunc<T1, TResult> mapper;

                    internal FirstMapper(FSharpFunc<T1, TResult> mapper)
                    {
                        this.mapper = mapper;
                    }

                    public override Tuple<TResult, T2> Invoke(Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var item2 = tupledArg.Item2;
                        return Tuple.Create<TResult, T2>(mapper.Invoke(x), item2);
                    }
                }

                /// <summary>
                /// Map callback for map2 that keeps Item1 and replaces Item2 with mapper's result.
                /// </summary>
                [Serializable]
                internal class SecondMapper<T2, TResult, T1> : FSharpFunc<Tuple<T1, T2>, Tuple<T1, TResult>>
                {
                    /// <summary>
                    /// The caller's function for the second component.
                    /// </summary>
                    public FSharpFunc<T2, TResult> mapper;

                    internal SecondMapper(FSharpFunc<T2, TResult> mapper)
                    {
                        this.mapper = mapper;
                    }

                    public override Tuple<T1, TResult> Invoke(Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Tuple.Create<T1, TResult>(x, mapper.Invoke(y));
                    }
                }

                /// <summary>
                /// Two-argument closure passed to Seq.MapIndexed for mapi1. It receives the
                /// position and the pair, and forwards the position and Item1 to the curried
                /// mapper.
                /// </summary>
                [Serializable]
                internal class IndexedFirstMapper<T1, TResult, T2> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, Tuple<TResult, T2>>
                {
                    /// <summary>
                    /// The caller's curried mapper, taking the index first.
                    /// </summary>
                    public FSharpFunc<int, FSharpFunc<T1, TResult>> mapper;

                    internal IndexedFirstMapper(FSharpFunc<int, FSharpFunc<T1, TResult>> mapper)
                    {
                        this.mapper = mapper;
                    }

                    public override Tuple<TResult, T2> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var item2 = tupledArg.Item2;
                        return Tuple.Create<TResult, T2>(
                            Microsoft.FSharp.Core.FSharpFunc<int, T1>.InvokeFast(mapper, i, x),
                            item2);
                    }
                }

                /// <summary>
                /// Two-argument closure for mapi2 that forwards the position and Item2 to mapper
                /// and keeps Item1 in front.
                /// </summary>
                [Serializable]
                internal class IndexedSecondMapper<T2, TResult, T1> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, Tuple<T1, TResult>>
                {
                    /// <summary>
                    /// The caller's curried mapper for the second component.
                    /// </summary>
                    public FSharpFunc<int, FSharpFunc<T2, TResult>> mapper;

                    internal IndexedSecondMapper(FSharpFunc<int, FSharpFunc<T2, TResult>> mapper)
                    {
                        this.mapper = mapper;
                    }

                    public override Tuple<T1, TResult> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Tuple.Create<T1, TResult>(x, Microsoft.FSharp.Core.FSharpFunc<int, T2>.InvokeFast(mapper, i, y));
                    }
                }

                /// <summary>
                /// Option.Map callback for FirstChooser that pairs the chooser's result with the
                /// Item2 captured when the pair was unpacked. One instance is created for each
                /// pair.
                /// </summary>
                [Serializable]
                internal class FirstWithSecondConstant<TResult, T2> : FSharpFunc<TResult, Tuple<TResult, T2>>
                {
                    /// <summary>
                    /// Item2 of the pair being chosen, set once in the constructor.
                    /// </summary>
                    public T2 FixedSecond;

                    internal FirstWithSecondConstant(T2 y)
                    {
                        FixedSecond = y;
                    }

                    public override Tuple<TResult, T2> Invoke(TResult x) => Tuple.Create<TResult, T2>(x, FixedSecond);
                }

                /// <summary>
                /// Choose callback for choose1. It runs chooser on Item1, and through Option.Map
                /// turns Some v into Some (v, Item2), while None stays None so Seq.Choose skips the
                /// pair.
                /// </summary>
                [Serializable]
                internal class FirstChooser<T1, TResult, T2> : FSharpFunc<Tuple<T1, T2>, FSharpOption<Tuple<TResult, T2>>>
                {
                    public FSharpFunc<T1, FSharpOption<TResult>> chooser;

                    internal FirstChooser(FSharpFunc<T1, FSharpOption<TResult>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<TResult, T2>> Invoke(Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        // Option.Map calls the wrapper only for Some, so no tuple is built for a
                        // dropped pair.
                        return Microsoft.FSharp.Core.OptionModule.Map(
                            new FirstWithSecondConstant<TResult, T2>(y),
                            chooser.Invoke(x));
                    }
                }

                /// <summary>
                /// Option.Map callback for SecondChooser that puts the captured Item1 in front of
                /// the chooser's result.
                /// </summary>
                [Serializable]
                internal class SecondWithFirstConstant<TResult, T1> : FSharpFunc<TResult, Tuple<T1, TResult>>
                {
                    /// <summary>
                    /// Item1 of the pair being chosen.
                    /// </summary>
                    public T1 FixedFirst;

                    internal SecondWithFirstConstant(T1 x)
                    {
                        FixedFirst = x;
                    }

                    public override Tuple<T1, TResult> Invoke(TResult y) => Tuple.Create<T1, TResult>(FixedFirst, y);
                }

                /// <summary>
                /// Choose callback for choose2: runs chooser on Item2 and keeps Item1 as the first
                /// component of any Some result.
                /// </summary>
                [Serializable]
                internal class SecondChooser<T2, TResult, T1> : FSharpFunc<Tuple<T1, T2>, FSharpOption<Tuple<T1, TResult>>>
                {
                    public FSharpFunc<T2, FSharpOption<TResult>> chooser;

                    internal SecondChooser(FSharpFunc<T2, FSharpOption<TResult>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<T1, TResult>> Invoke(Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map
                        (
                            new SecondWithFirstConstant<TResult, T1>(x),
                            chooser.Invoke(y));
                    }
                }

                /// <summary>
                /// Builds the same (result, fixed Item2) pair as FirstWithSecondConstant;
                /// IndexedFirstChooser uses this class.
                /// </summary>
                [Serializable]
                internal class FirstWithSecondConstantOption<TResult, T2> : FSharpFunc<TResult, Tuple<TResult, T2>>
                {
                    /// <summary>
                    /// Item2 captured from the pair that IndexedFirstChooser is handling.
                    /// </summary>
                    public T2 FixedSecond;

                    internal FirstWithSecondConstantOption(T2 y)
                    {
                        FixedSecond = y;
                    }

                    public override Tuple<TResult, T2> Invoke(TResult x) => Tuple.Create<TResult, T2>(x, FixedSecond);
                }

                /// <summary>
                /// Chooser for choosei1. As an optimized two-argument closure it takes the index
                /// and the pair, calls chooser with the index and Item1, and keeps Item2 in the
                /// Some result.
                /// </summary>
                [Serializable]
                internal class IndexedFirstChooser<T1, TResult, T2> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, FSharpOption<Tuple<TResult, T2>>>
                {
                    /// <summary>
                    /// The caller's curried chooser, taking the index first.
                    /// </summary>
                    public FSharpFunc<int, FSharpFunc<T1, FSharpOption<TResult>>> chooser;

                    internal IndexedFirstChooser(FSharpFunc<int, FSharpFunc<T1, FSharpOption<TResult>>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<TResult, T2>> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        // The chooser's None passes through Option.Map unchanged, and the
                        // enclosing choosei then drops the pair.
                        return Microsoft.FSharp.Core.OptionModule.Map
                        (
                            new FirstWithSecondConstantOption<TResult, T2>(y),
                            Microsoft.FSharp.Core.FSharpFunc<int, T1>.InvokeFast(chooser, i, x));
                    }
                }

                /// <summary>
                /// Option.Map callback for IndexedSecondChooser that puts the captured Item1 in
                /// front of the chooser's value.
                /// </summary>
                [Serializable]
                internal class SecondWithFirstConstantOption<TResult, T1> : FSharpFunc<TResult, Tuple<T1, TResult>>
                {
                    public T1 FixedFirst;

                    internal SecondWithFirstConstantOption(T1 x)
                    {
                        FixedFirst = x;
                    }

                    public override Tuple<T1, TResult> Invoke(TResult y) => Tuple.Create<T1, TResult>(FixedFirst, y);
                }

                /// <summary>
                /// Chooser for choosei2: calls chooser with the index and Item2, and keeps Item1 as
                /// the first component of any Some result.
                /// </summary>
                [Serializable]
                internal class IndexedSecondChooser<T2, TResult, T1> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, FSharpOption<Tuple<T1, TResult>>>
                {
                    /// <summary>
                    /// The caller's curried chooser for the second component.
                    /// </summary>
                    public FSharpFunc<int, FSharpFunc<T2, FSharpOption<TResult>>> chooser;

                    internal IndexedSecondChooser(FSharpFunc<int, FSharpFunc<T2, FSharpOption<TResult>>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<T1, TResult>> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var item = tupledArg.Item1;
                        var x = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map
                        (
                            new SecondWithFirstConstantOption<TResult, T1>(item),
                            Microsoft.FSharp.Core.FSharpFunc<int, T2>.InvokeFast(chooser, i, x));
                    }
                }
            }
        }

        /// <summary>
        /// Eager operations over F# lists. Each returns a new list and leaves the input list as it
        /// was. The indexed functions fold from the end so they can build their result by consing,
        /// without a final reverse.
        /// </summary>
        [CompilationRepresentation(CompilationRepresentationFlags.ModuleSuffix)]
        [RequireQualifiedAccess]
        [CompilationMapping(SourceConstructFlags.Module)]
        public static class ListModule
        {
            /// <summary>
            /// The fold state is (index, kept items). It starts at (Length - 1, []), and FoldBack
            /// visits elements from last to first, so each step sees its own position, decrements
            /// the index, and conses kept items in front, which leaves them in source order. For
            /// example, [a; b; c] with a predicate false at index 1 goes (2, []) -&gt; (1, [c])
            /// -&gt; (0, [c]) -&gt; (-1, [a; c]), giving [a; c]. The predicate is therefore called
            /// on the last element first. An empty list never calls it and returns the empty
            /// initial list.
            /// </summary>
            [CompilationArgumentCounts(new[]
            {
                1,
                1
            })]
            public static Microsoft.FSharp.Collections.FSharpList<T> filteri<T>(
                FSharpFunc<int, FSharpFunc<T, bool>> predicate,
                Microsoft.FSharp.Collections.FSharpList<T> list)
            {
                // Length walks the whole list once before the fold and seeds the index of the last
                // element.
                var count = list.Length - 1;
                Microsoft.FSharp.Collections.FSharpList<T> fsharpList = Microsoft.FSharp.Collections.FSharpList<T>.Empty;
                return Microsoft.FSharp.Collections.ListModule.FoldBack(
                    new IndexedFilterFold<T>(predicate),
                    list,
                    Tuple.Create<int, Microsoft.FSharp.Collections.FSharpList<T>>(
                        count,
                        fsharpList)).Item2;
            }

            /// <summary>
            /// Uses the same backward fold as filteri, but the state holds TResult values: a Some v
            /// from chooser i x is consed, and None is skipped. For example, [a; b; c] with a
            /// chooser returning Some i for even i yields [0; 2]. The chooser sees the last element
            /// first.
            /// </summary>
            [CompilationArgumentCounts(new[]
            {
                1,
                1
            })]
            public static Microsoft.FSharp.Collections.FSharpList<TResult> choosei<T, TResult>(
                FSharpFunc<int, FSharpFunc<T, FSharpOption<TResult>>> chooser,
                Microsoft.FSharp.Collections.FSharpList<T> list)
            {
                var count = list.Length - 1;
                Microsoft.FSharp.Collections.FSharpList<TResult> fsharpList = Microsoft.FSharp.Collections.FSharpList<TResult>.Empty;
                return Microsoft.FSharp.Collections.ListModule.FoldBack(
                    new IndexedChooseFold<T, TResult>(chooser),
                    list,
                    Tuple.Create<int, Microsoft.FSharp.Collections.FSharpList<TResult>>(
                        count,
                        fsharpList)).Item2;
            }

            /// <summary>
            /// Backward fold that prepends mapping i x to the items already built for later
            /// elements, so the final list is the chunks concatenated in source order. For example,
            /// a mapping returning [i; i] over [a; b] goes (1, []) -&gt; (0, [1; 1]) -&gt; (-1, [0;
            /// 0; 1; 1]). Each append copies the new chunk, so the cost grows with the total output
            /// size.
            /// </summary>
            [CompilationArgumentCounts(new[]
            {
                1,
                1
            })]
            public static Microsoft.FSharp.Collections.FSharpList<TResult> collecti<T, TResult>(
                FSharpFunc<int, FSharpFunc<T, Microsoft.FSharp.Collections.FSharpList<TResult>>> mapping,
                Microsoft.FSharp.Collections.FSharpList<T> list)
            {
                var count = list.Length - 1;
                return Microsoft.FSharp.Collections.ListModule.FoldBack(
                    new IndexedCollectFold<T, TResult>(mapping),
                    list,
                    Tuple.Create<int, Microsoft.FSharp.Collections.FSharpList<TResult>>(
                        count,
                        Microsoft.FSharp.Collections.FSharpList<TResult>.Empty)).Item2;
            }

            /// <summary>
            /// FoldBack step for filteri: takes an element and the (index, kept) state and returns
            /// the state for the element before it.
            /// </summary>
            [Serializable]
            internal class IndexedFilterFold<T> : OptimizedClosures.FSharpFunc<T, Tuple<int, Microsoft.FSharp.Collections.FSharpList<T>>, Tuple<int, Microsoft.FSharp.Collections.FSharpList<T>>>
            {
                /// <summary>
                /// The caller's predicate, applied with the index first.
                /// </summary>
                public FSharpFunc<int, FSharpFunc<T, bool>> predicate;

                internal IndexedFilterFold(FSharpFunc<int, FSharpFunc<T, bool>> predicate)
                {
                    this.predicate = predicate;
                }

                public override Tuple<int, Microsoft.FSharp.Collections.FSharpList<T>> Invoke(T x, Tuple<int, Microsoft.FSharp.Collections.FSharpList<T>> tupledArg)
                {
                    var i = tupledArg.Item1;
                    var list1 = tupledArg.Item2;
                    // The index is decremented whether or not x is kept, so it stays aligned with
                    // positions in the source list.
                    var num = i - 1;
                    Microsoft.FSharp.Collections.FSharpList<T> list2;
                    // A kept element goes in front because later elements were added earlier in
                    // the backward fold.
                    if (Microsoft.FSharp.Core.FSharpFunc<int, T>.InvokeFast(
                        predicate, i, x))
                        list2 = Microsoft.FSharp.Collections.FSharpList<T>.Cons(x, list1);
                    else
                        list2 = list1;
                    return Tuple.Create<int, Microsoft.FSharp.Collections.FSharpList<T>>(num, list2);
                }
            }

            /// <summary>
            /// FoldBack step for choosei: calls chooser with the current index and element and
            /// conses the Some value onto the results.
            /// </summary>
            [Serializable]
            internal class IndexedChooseFold<T, TResult> : OptimizedClosures.FSharpFunc<T, Tuple<int, Microsoft.FSharp.Collections.FSharpList<TResult>>, Tuple<int, Microsoft.FSharp.Collections.FSharpList<TResult>>>
            {
                /// <summary>
                /// The caller's curried chooser, taking the index first.
                /// </summary>
                public FSharpFunc<int, FSharpFunc<T, FSharpOption<TResult>>> chooser;

                internal IndexedChooseFold(FSharpFunc<int, FSharpFunc<T, FSharpOption<TResult>>> chooser)
                {
                    this.chooser = chooser;
                }

                public override Tuple<int, Microsoft.FSharp.Collections.FSharpList<TResult>> Invoke(T x, Tuple<int, Microsoft.FSharp.Collections.FSharpList<TResult>> tupledArg)
                {
                    var i = tupledArg.Item1;
                    var list1 = tupledArg.Item2;
                    var num = i - 1;
                    var fsharpOption = Microsoft.FSharp.Core.FSharpFunc<int
                        , T>.InvokeFast(chooser, i, x)
                            ;
                    Microsoft.FSharp.Collections.FSharpList<TResult> list2;
                    // FSharpOption represents None as null, so a non-null result is Some, and its
                    // Value is what gets consed.
                    if (fsharpOption != null)
                    {
                        var fsharpOption1 = fsharpOption;
                        list2 = Microsoft.FSharp.Collections.FSharpList<TResult>.Cons(
                            fsharpOption1.Value,
                            list1);
                    }
                    else
                        list2 = list1;
                    return Tuple.Create<int, Microsoft.FSharp.Collections.FSharpList<TResult>>(num, list2);
                }
            }

            /// <summary>
            /// FoldBack step for collecti that joins the chunk for the current element with
            /// everything already produced for later elements.
            /// </summary>
            [Serializable]
            internal class IndexedCollectFold<T, TResult> : OptimizedClosures.FSharpFunc<T, Tuple<int, Microsoft.FSharp.Collections.FSharpList<TResult>>, Tuple<int, Microsoft.FSharp.Collections.FSharpList<TResult>>>
            {
                /// <summary>
                /// The caller's mapping from index and element to a list of results.
                /// </summary>
                public FSharpFunc<int, FSharpFunc<T, Microsoft.FSharp.Collections.FSharpList<TResult>>> mapping;

                internal IndexedCollectFold(FSharpFunc<int, FSharpFunc<T, Microsoft.FSharp.Collections.FSharpList<TResult>>> mapping)
                {
                    this.mapping = mapping;
                }

                public override Tuple<int, Microsoft.FSharp.Collections.FSharpList<TResult>> Invoke(T x, Tuple<int, Microsoft.FSharp.Collections.FSharpList<TResult>> tupledArg)
                {
                    var i = tupledArg.Item1;
                    var list1 = tupledArg.Item2;
                    // op_Append is F#'s @ operator: this element's chunk is placed before the
                    // items from later elements, and the index drops by one for the next step.
                    return Tuple.Create<int, Microsoft.FSharp.Collections.FSharpList<TResult>>(
                        i - 1,
                        Operators.op_Append(
                            Microsoft.FSharp.Core.FSharpFunc<int, T>.InvokeFast(
                                mapping, i,
                                x), list1));
                }
            }

            /// <summary>
            /// List counterparts of the sequence Tuple2 functions. They run at once and return new
            /// lists of new pairs, with the untouched component carried over.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Module)]
            public static class Tuple2
            {
                /// <summary>
                /// List.Map applies mapper to each Item1 from front to back. For example, map1 (fun
                /// n -&gt; n + 1) over [(1, a)] yields [(2, a)].
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Microsoft.FSharp.Collections.FSharpList<Tuple<TResult, T2>> map1<T1, TResult, T2>(
                    FSharpFunc<T1, TResult> mapper,
                    Microsoft.FSharp.Collections.FSharpList<Tuple<T1, T2>> source) =>
                    Microsoft.FSharp.Collections.ListModule.Map(
                        new ListFirstMapper<T1, TResult, T2>(mapper), source);

                /// <summary>
                /// Keeps Item1 and replaces Item2 with mapper's result. For example, map2 (fun n
                /// -&gt; n * 2) over [(a, 4)] yields [(a, 8)].
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Microsoft.FSharp.Collections.FSharpList<Tuple<T1, TResult>> map2<T2, TResult, T1>(
                    FSharpFunc<T2, TResult> mapper,
                    Microsoft.FSharp.Collections.FSharpList<Tuple<T1, T2>> source) =>
                    Microsoft.FSharp.Collections.ListModule.Map(
                        new ListSecondMapper<T2, TResult, T1>(mapper), source);

                /// <summary>
                /// List.MapIndexed passes each pair's position to the two-argument closure, which
                /// forwards it with Item1 to mapper.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Microsoft.FSharp.Collections.FSharpList<Tuple<TResult, T2>> mapi1<T1, TResult, T2>(
                    FSharpFunc<int, FSharpFunc<T1, TResult>> mapper,
                    Microsoft.FSharp.Collections.FSharpList<Tuple<T1, T2>> source) =>
                    Microsoft.FSharp.Collections.ListModule.MapIndexed(
                        new ListIndexedFirstMapper<T1, TResult, T2>(mapper), source);

                /// <summary>
                /// Indexed mapping of Item2: mapper gets the position and the second component, and
                /// Item1 is kept.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Microsoft.FSharp.Collections.FSharpList<Tuple<T1, TResult>> mapi2<T2, TResult, T1>(
                    FSharpFunc<int, FSharpFunc<T2, TResult>> mapper,
                    Microsoft.FSharp.Collections.FSharpList<Tuple<T1, T2>> source) =>
                    Microsoft.FSharp.Collections.ListModule.MapIndexed(
                        new ListIndexedSecondMapper<T2, TResult, T1>(mapper), source);

                /// <summary>
                /// List.Choose keeps the pairs whose Item1 yields Some and rebuilds each one as
                /// (value, Item2).
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Microsoft.FSharp.Collections.FSharpList<Tuple<TResult, T2>> choose1<T1, TResult, T2>(
                    FSharpFunc<T1, FSharpOption<TResult>> chooser,
                    Microsoft.FSharp.Collections.FSharpList<Tuple<T1, T2>> source) =>
                    Microsoft.FSharp.Collections.ListModule.Choose(
                        new ListFirstChooser<T1, TResult, T2>(chooser), source);

                /// <summary>
                /// List.Choose keeps the pairs whose Item2 yields Some and rebuilds each one as
                /// (Item1, value).
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Microsoft.FSharp.Collections.FSharpList<Tuple<T1, TResult>> choose2<T2, TResult, T1>(
                    FSharpFunc<T2, FSharpOption<TResult>> chooser,
                    Microsoft.FSharp.Collections.FSharpList<Tuple<T1, T2>> source) =>
                    Microsoft.FSharp.Collections.ListModule.Choose(
                        new ListSecondChooser<T2, TResult, T1>(chooser),
                        source);

                /// <summary>
                /// Goes through ListModule.choosei, so the index counts every pair of source, and
                /// the chooser is called from the last pair to the first, as the backward fold
                /// there requires.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Microsoft.FSharp.Collections.FSharpList<Tuple<TResult, T2>> choosei1<T1, TResult, T2>(
                    FSharpFunc<int, FSharpFunc<T1, FSharpOption<TResult>>> chooser,
                    Microsoft.FSharp.Collections.FSharpList<Tuple<T1, T2>> source) =>
                    Collection.ListModule.choosei<Tuple<T1, T2>, Tuple<TResult, T2>>(
                        new ListIndexedFirstChooser<T1, TResult, T2>(chooser),
                        source);

                /// <summary>
                /// Takes the same route as choosei1 with the chooser applied to the index and
                /// Item2, and Item1 kept.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Microsoft.FSharp.Collections.FSharpList<Tuple<T1, TResult>> choosei2<T2, TResult, T1>(
                    FSharpFunc<int, FSharpFunc<T2, FSharpOption<TResult>>> chooser,
                    Microsoft.FSharp.Collections.FSharpList<Tuple<T1, T2>> source) =>
                    Collection.ListModule.choosei<Tuple<T1, T2>, Tuple<T1, TResult>>(
                        new ListIndexedSecondChooser<T2, TResult, T1>(chooser),
                        source);

                /// <summary>
                /// Map callback for the list map1 that applies mapper to Item1 and copies Item2.
                /// </summary>
                [Serializable]
                internal class ListFirstMapper<T1, TResult, T2> : FSharpFunc<Tuple<T1, T2>, Tuple<TResult, T2>>
                {
                    public FSharpFunc<T1, TResult> mapper;

                    internal ListFirstMapper(FSharpFunc<T1, TResult> mapper)
                    {
                        this.mapper = mapper;
                    }

                    public override Tuple<TResult, T2> Invoke(Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var item2 = tupledArg.Item2;
                        return Tuple.Create<TResult, T2>(mapper.Invoke(x), item2);
                    }
                }

                /// <summary>
                /// Map callback for the list map2 that copies Item1 and applies mapper to Item2.
                /// </summary>
                [Serializable]
                internal class ListSecondMapper<T2, TResult, T1> : FSharpFunc<Tuple<T1, T2>, Tuple<T1, TResult>>
                {
                    public FSharpFunc<T2, TResult> mapper;

                    internal ListSecondMapper(FSharpFunc<T2, TResult> mapper)
                    {
                        this.mapper = mapper;
                    }

                    public override Tuple<T1, TResult> Invoke(Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Tuple.Create<T1, TResult>(x, mapper.Invoke(y));
                    }
                }

                /// <summary>
                /// Two-argument closure for the list mapi1 that forwards the position and Item1 to
                /// the curried mapper.
                /// </summary>
                [Serializable]
                internal class ListIndexedFirstMapper<T1, TResult, T2> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, Tuple<TResult, T2>>
                {
                    public FSharpFunc<int, FSharpFunc<T1, TResult>> mapper;

                    internal ListIndexedFirstMapper(FSharpFunc<int, FSharpFunc<T1, TResult>> mapper)
                    {
                        this.mapper = mapper;
                    }

                    public override Tuple<TResult, T2> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var item2 = tupledArg.Item2;
                        return Tuple.Create<TResult, T2>(
                            Microsoft.FSharp.Core.FSharpFunc<int, T1>.InvokeFast(
                                mapper, i,
                                x), item2);
                    }
                }

                /// <summary>
                /// Two-argument closure for the list mapi2 that forwards the position and Item2 to
                /// the curried mapper.
                /// </summary>
                [Serializable]
                internal class ListIndexedSecondMapper<T2, TResult, T1> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, Tuple<T1, TResult>>
                {
                    public FSharpFunc<int, FSharpFunc<T2, TResult>> mapper;

                    internal ListIndexedSecondMapper(FSharpFunc<int, FSharpFunc<T2, TResult>> mapper)
                    {
                        this.mapper = mapper;
                    }

                    public override Tuple<T1, TResult> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Tuple.Create<T1, TResult>(
                            x, Microsoft.FSharp.Core.FSharpFunc<int, T2>.InvokeFast(
                                mapper,
                                i, y));
                    }
                }

                /// <summary>
                /// Option.Map callback for ListFirstChooser that pairs the chosen value with the
                /// captured Item2.
                /// </summary>
                [Serializable]
                internal class ListFirstWithSecondConstant<TResult, T2> : FSharpFunc<TResult, Tuple<TResult, T2>>
                {
                    public T2 FixedSecond;

                    internal ListFirstWithSecondConstant(T2 y)
                    {
                        FixedSecond = y;
                    }

                    public override Tuple<TResult, T2> Invoke(TResult x) => Tuple.Create<TResult, T2>(x, FixedSecond);
                }

                /// <summary>
                /// Choose callback for the list choose1: chooser sees Item1, and a Some result is
                /// rebuilt with the original Item2.
                /// </summary>
                [Serializable]
                internal class ListFirstChooser<T1, TResult, T2> : FSharpFunc<Tuple<T1, T2>, FSharpOption<Tuple<TResult, T2>>>
                {
                    public FSharpFunc<T1, FSharpOption<TResult>> chooser;

                    internal ListFirstChooser(FSharpFunc<T1, FSharpOption<TResult>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<TResult, T2>> Invoke(Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map(
                            new ListFirstWithSecondConstant<TResult, T2>(y),
                            chooser.Invoke(x));
                    }
                }

                /// <summary>
                /// Option.Map callback for ListSecondChooser that puts the captured Item1 in front
                /// of the chosen value.
                /// </summary>
                [Serializable]
                internal class ListSecondWithFirstConstant<TResult, T1> : FSharpFunc<TResult, Tuple<T1, TResult>>
                {
                    public T1 FixedFirst;

                    internal ListSecondWithFirstConstant(T1 x)
                    {
                        FixedFirst = x;
                    }

                    public override Tuple<T1, TResult> Invoke(TResult y) => Tuple.Create<T1, TResult>(FixedFirst, y);
                }

                /// <summary>
                /// Choose callback for the list choose2: chooser sees Item2, and Item1 is carried
                /// into any Some result.
                /// </summary>
                [Serializable]
                internal class ListSecondChooser<T2, TResult, T1> : FSharpFunc<Tuple<T1, T2>, FSharpOption<Tuple<T1, TResult>>>
                {
                    public FSharpFunc<T2, FSharpOption<TResult>> chooser;

                    internal ListSecondChooser(FSharpFunc<T2, FSharpOption<TResult>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<T1, TResult>> Invoke(Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map
                        (
                            new ListSecondWithFirstConstant<TResult, T1>(x),
                            chooser.Invoke(y));
                    }
                }

                /// <summary>
                /// Builds the same (value, fixed Item2) pair as ListFirstWithSecondConstant;
                /// ListIndexedFirstChooser uses this class.
                /// </summary>
                [Serializable]
                internal class ListFirstWithSecondConstantOption<TResult, T2> : FSharpFunc<TResult, Tuple<TResult, T2>>
                {
                    public T2 FixedSecond;

                    internal ListFirstWithSecondConstantOption(T2 y)
                    {
                        FixedSecond = y;
                    }

                    public override Tuple<TResult, T2> Invoke(TResult x) => Tuple.Create<TResult, T2>(x, FixedSecond);
                }

                /// <summary>
                /// Chooser passed to ListModule.choosei for choosei1. It is an optimized
                /// two-argument closure, so InvokeFast there calls Invoke(i, pair) directly, and
                /// the chooser then runs on the index and Item1.
                /// </summary>
                [Serializable]
                internal class ListIndexedFirstChooser<T1, TResult, T2> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, FSharpOption<Tuple<TResult, T2>>>
                {
                    public FSharpFunc<int, FSharpFunc<T1, FSharpOption<TResult>>> chooser;

                    internal ListIndexedFirstChooser(FSharpFunc<int, FSharpFunc<T1, FSharpOption<TResult>>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<TResult, T2>> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map(
                            new ListFirstWithSecondConstantOption<TResult, T2>(y),
                            Microsoft.FSharp.Core.FSharpFunc<int, T1>.InvokeFast(chooser, i, x));
                    }
                }

                /// <summary>
                /// Builds the same (fixed Item1, value) pair as ListSecondWithFirstConstant;
                /// ListIndexedSecondChooser uses this class.
                /// </summary>
                [Serializable]
                internal class ListSecondWithFirstConstantOption<TResult, T1> : FSharpFunc<TResult, Tuple<T1, TResult>>
                {
                    public T1 FixedFirst;

                    internal ListSecondWithFirstConstantOption(T1 x)
                    {
                        FixedFirst = x;
                    }

                    public override Tuple<T1, TResult> Invoke(TResult y) => Tuple.Create<T1, TResult>(FixedFirst, y);
                }

                /// <summary>
                /// Chooser passed to ListModule.choosei for choosei2: applies the caller's chooser
                /// to the index and Item2, and keeps Item1 in any Some result.
                /// </summary>
                [Serializable]
                internal class ListIndexedSecondChooser<T2, TResult, T1> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, FSharpOption<Tuple<T1, TResult>>>
                {
                    public FSharpFunc<int, FSharpFunc<T2, FSharpOption<TResult>>> chooser;

                    internal ListIndexedSecondChooser(FSharpFunc<int, FSharpFunc<T2, FSharpOption<TResult>>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<T1, TResult>> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map(
                            new ListSecondWithFirstConstantOption<TResult, T1>(x),
                            Microsoft.FSharp.Core.FSharpFunc<int, T2>.InvokeFast(chooser, i, y));
                    }
                }
            }
        }

        /// <summary>
        /// Functions over Immutarray. They read the wrapped array through __RAW_ARRAY__, do the
        /// work with array functions, and wrap the resulting array, which those functions build
        /// new, so the result does not share storage with the source.
        /// </summary>
        [CompilationRepresentation(CompilationRepresentationFlags.ModuleSuffix)]
        [RequireQualifiedAccess]
        [CompilationMapping(SourceConstructFlags.Module)]
        public static class ImmutarrayModule
        {
            /// <summary>
            /// Delegates to ArrayModule.filteri, so the index passed to predicate is the element's
            /// position in the wrapped array.
            /// </summary>
            [CompilationArgumentCounts(new[]
            {
                1,
                1
            })]
            public static Immutarray<T> filteri<T>(
                FSharpFunc<int, FSharpFunc<T, bool>> predicate, Immutarray<T> array) => new Immutarray<T>(
                Collection.ArrayModule.filteri(predicate, array.__RAW_ARRAY__));

            /// <summary>
            /// Delegates to ArrayModule.choosei and wraps the Some values it collects, in index
            /// order.
            /// </summary>
            [CompilationArgumentCounts(new[]
            {
                1,
                1
            })]
            public static Immutarray<TResult> choosei<T, TResult>(
                FSharpFunc<int, FSharpFunc<T, FSharpOption<TResult>>> chooser,
                Immutarray<T> array) => new Immutarray<TResult>(
                Collection.ArrayModule.choosei(chooser, array.__RAW_ARRAY__));

            /// <summary>
            /// Delegates to ArrayModule.collecti, which joins the arrays that mapping returns for
            /// each position into one new array before wrapping.
            /// </summary>
            [CompilationArgumentCounts(new[]
            {
                1,
                1
            })]
            public static Immutarray<TResult> collecti<T, TResult>(
                FSharpFunc<int, FSharpFunc<T, TResult[]>> mapping,
                Immutarray<T> array) => new Immutarray<TResult>(
                Collection.ArrayModule.collecti(mapping, array.__RAW_ARRAY__));

            /// <summary>
            /// Tuple2 helpers for an Immutarray of pairs. Each transforms one component and returns
            /// a new Immutarray over a new array.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Module)]
            public static class Tuple2
            {
                /// <summary>
                /// Loops by hand over the raw array, fills a new array of the same length with
                /// (mapper Item1, Item2) pairs in index order, then wraps it. If the raw array is
                /// null, ArgumentNullException is raised before mapper runs.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Immutarray<Tuple<TResult, T2>> map1<T1, TResult, T2>(
                    FSharpFunc<T1, TResult> mapper,
                    Immutarray<Tuple<T1, T2>> source)
                {
                    var array = source.__RAW_ARRAY__;
                    var FSharpArray = array ??
                                      throw new ArgumentNullException(nameof(array));
                    var length = FSharpArray.Length;
                    var tupleArray = new Tuple<TResult, T2>[length];
                    // loopTo is length - 1, so an empty array runs no iterations and yields an
                    // empty Immutarray.
                    for (int index = 0, loopTo = length - 1; index <= loopTo; ++index)
                    {
                        var item1 = FSharpArray[index].Item1;
                        TResult result = mapper.Invoke(item1);
                        tupleArray[index] = Tuple.Create<TResult, T2>(result, FSharpArray[index].Item2);
                    }

                    return new Immutarray<Tuple<TResult, T2>>(tupleArray);
                }

                /// <summary>
                /// Mirror of map1: the loop keeps Item1 of each pair and stores mapper's result for
                /// Item2 at the same index of the new array.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Immutarray<Tuple<T1, TResult>> map2<T2, TResult, T1>(
                    FSharpFunc<T2, TResult> mapper,
                    Immutarray<Tuple<T1, T2>> source)
                {
                    var array = source.__RAW_ARRAY__;
                    var tupleArray1 = array ??
                                      throw new ArgumentNullException(nameof(array));
                    var length = tupleArray1.Length;
                    var tupleArray2 = new Tuple<T1, TResult>[length];
                    // Iterates indices 0 through length - 1, so the output has the same length and
                    // order as the source.
                    for (int index = 0, loopTo = length - 1; index <= loopTo; ++index)
                    {
                        var item2 = tupleArray1[index].Item2;
                        TResult result = mapper.Invoke(item2);
                        tupleArray2[index] = Tuple.Create<T1, TResult>(tupleArray1[index].Item1, result);
                    }

                    return new Immutarray<Tuple<T1, TResult>>(tupleArray2);
                }

                /// <summary>
                /// Array.MapIndexed passes each position with its pair to the two-argument mapper
                /// closure, and the new array it returns is wrapped.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Immutarray<Tuple<TResult, T2>> mapi1<T1, TResult, T2>(
                    FSharpFunc<int, FSharpFunc<T1, TResult>> mapper,
                    Immutarray<Tuple<T1, T2>> source)
                {
                    var mapping = new ImmutarrayIndexedFirstMapper<T1, TResult, T2>(mapper);
                    return new Immutarray<Tuple<TResult, T2>>(
                        Microsoft.FSharp.Collections.ArrayModule.MapIndexed(mapping, source.__RAW_ARRAY__));
                }

                /// <summary>
                /// Indexed mapping of Item2: the closure forwards each position and Item2 to mapper
                /// and keeps Item1.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Immutarray<Tuple<T1, TResult>> mapi2<T2, TResult, T1>(
                    FSharpFunc<int, FSharpFunc<T2, TResult>> mapper,
                    Immutarray<Tuple<T1, T2>> source)
                {
                    var mapping = new ImmutarrayIndexedSecondMapper<T2, TResult, T1>(mapper);
                    return new Immutarray<Tuple<T1, TResult>>(
                        Microsoft.FSharp.Collections.ArrayModule.MapIndexed(mapping, source.__RAW_ARRAY__));
                }

                /// <summary>
                /// Array.Choose keeps only the pairs whose Item1 yields Some, so the wrapped result
                /// is shorter when any are dropped.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Immutarray<Tuple<TResult, T2>> choose1<T1, TResult, T2>(
                    FSharpFunc<T1, FSharpOption<TResult>> chooser,
                    Immutarray<Tuple<T1, T2>> source)
                {
                    var chooser1 = new ImmutarrayFirstChooser<T1, TResult, T2>(chooser);
                    return new Immutarray<Tuple<TResult, T2>>(
                        Microsoft.FSharp.Collections.ArrayModule.Choose(chooser1, source.__RAW_ARRAY__));
                }

                /// <summary>
                /// Array.Choose keeps only the pairs whose Item2 yields Some, rebuilt as (Item1,
                /// value).
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Immutarray<Tuple<T1, TResult>> choose2<T2, TResult, T1>(
                    FSharpFunc<T2, FSharpOption<TResult>> chooser,
                    Immutarray<Tuple<T1, T2>> source)
                {
                    var chooser1 = new ImmutarraySecondChooser<T2, TResult, T1>(chooser);
                    return new Immutarray<Tuple<T1, TResult>>(
                        Microsoft.FSharp.Collections.ArrayModule.Choose(chooser1, source.__RAW_ARRAY__));
                }

                /// <summary>
                /// Reuses ArrayModule.choosei, so indices are positions in the raw array. The
                /// chooser closure also serves as the curried index -&gt; pair -&gt; option
                /// function that choosei expects.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Immutarray<Tuple<TResult, T2>> choosei1<T1, TResult, T2>(
                    FSharpFunc<int, FSharpFunc<T1, FSharpOption<TResult>>> chooser,
                    Immutarray<Tuple<T1, T2>> source)
                {
                    var chooser1 =
                        new ImmutarrayIndexedFirstChooser<T1, TResult, T2>(chooser);
                    return new Immutarray<Tuple<TResult, T2>>(
                        Collection.ArrayModule.choosei<Tuple<T1, T2>, Tuple<TResult, T2>>(chooser1, source.__RAW_ARRAY__));
                }

                /// <summary>
                /// Takes the same route as choosei1, with the chooser applied to the index and
                /// Item2, and Item1 kept.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Immutarray<Tuple<T1, TResult>> choosei2<T2, TResult, T1>(
                    FSharpFunc<int, FSharpFunc<T2, FSharpOption<TResult>>> chooser,
                    Immutarray<Tuple<T1, T2>> source)
                {
                    var chooser1 =
                        new ImmutarrayIndexedSecondChooser<T2, TResult, T1>(chooser);
                    return new Immutarray<Tuple<T1, TResult>>(
                        Collection.ArrayModule.choosei<Tuple<T1, T2>, Tuple<T1, TResult>>(chooser1, source.__RAW_ARRAY__));
                }

                /// <summary>
                /// MapIndexed closure for the Immutarray mapi1 that applies the curried mapper to
                /// the position and Item1.
                /// </summary>
                [Serializable]
                internal class ImmutarrayIndexedFirstMapper<T1, TResult, T2> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, Tuple<TResult, T2>>
                {
                    public FSharpFunc<int, FSharpFunc<T1, TResult>> mapper;

                    internal ImmutarrayIndexedFirstMapper(FSharpFunc<int, FSharpFunc<T1, TResult>> mapper)
                    {
                        this.mapper = mapper;
                    }

                    public override Tuple<TResult, T2> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var item2 = tupledArg.Item2;
                        return Tuple.Create<TResult, T2>(
                            Microsoft.FSharp.Core.FSharpFunc<int, T1>.InvokeFast(
                                mapper, i, x),
                            item2);
                    }
                }

                /// <summary>
                /// MapIndexed closure for the Immutarray mapi2 that applies the curried mapper to
                /// the position and Item2.
                /// </summary>
                [Serializable]
                internal class ImmutarrayIndexedSecondMapper<T2, TResult, T1> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, Tuple<T1, TResult>>
                {
                    public FSharpFunc<int, FSharpFunc<T2, TResult>> mapper;

                    internal ImmutarrayIndexedSecondMapper(FSharpFunc<int, FSharpFunc<T2, TResult>> mapper)
                    {
                        this.mapper = mapper;
                    }

                    public override Tuple<T1, TResult> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Tuple.Create<T1, TResult>(
                            x,
                            Microsoft.FSharp.Core.FSharpFunc<int, T2>.InvokeFast(mapper, i, y));
                    }
                }

                /// <summary>
                /// Option.Map callback that pairs a chosen value with the Item2 captured by
                /// ImmutarrayFirstChooser.
                /// </summary>
                [Serializable]
                internal class ImmutarrayFirstWithSecondConstant<TResult, T2> : FSharpFunc<TResult, Tuple<TResult, T2>>
                {
                    public T2 FixedSecond;

                    internal ImmutarrayFirstWithSecondConstant(T2 y)
                    {
                        FixedSecond = y;
                    }

                    public override Tuple<TResult, T2> Invoke(TResult x) => Tuple.Create<TResult, T2>(x, FixedSecond);
                }

                /// <summary>
                /// Choose callback for the Immutarray choose1: runs chooser on Item1 and, for Some,
                /// rebuilds the pair with the original Item2.
                /// </summary>
                [Serializable]
                internal class ImmutarrayFirstChooser<T1, TResult, T2> : FSharpFunc<Tuple<T1, T2>, FSharpOption<Tuple<TResult, T2>>>
                {
                    public FSharpFunc<T1, FSharpOption<TResult>> chooser;

                    internal ImmutarrayFirstChooser(FSharpFunc<T1, FSharpOption<TResult>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<TResult, T2>> Invoke(Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map(
                            new ImmutarrayFirstWithSecondConstant<TResult, T2>(y),
                            chooser.Invoke(x));
                    }
                }

                /// <summary>
                /// Option.Map callback that places the captured Item1 in front of a chosen value.
                /// </summary>
                [Serializable]
                internal class ImmutarraySecondWithFirstConstant<TResult, T1> : FSharpFunc<TResult, Tuple<T1, TResult>>
                {
                    public T1 FixedFirst;

                    internal ImmutarraySecondWithFirstConstant(T1 x)
                    {
                        FixedFirst = x;
                    }

                    public override Tuple<T1, TResult> Invoke(TResult y) => Tuple.Create<T1, TResult>(FixedFirst, y);
                }

                /// <summary>
                /// Choose callback for the Immutarray choose2: runs chooser on Item2 and keeps
                /// Item1 in any Some result.
                /// </summary>
                [Serializable]
                internal class ImmutarraySecondChooser<T2, TResult, T1> : FSharpFunc<Tuple<T1, T2>, FSharpOption<Tuple<T1, TResult>>>
                {
                    public FSharpFunc<T2, FSharpOption<TResult>> chooser;

                    internal ImmutarraySecondChooser(FSharpFunc<T2, FSharpOption<TResult>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<T1, TResult>> Invoke(Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map(
                            new ImmutarraySecondWithFirstConstant<TResult, T1>(x),
                            chooser.Invoke(y));
                    }
                }

                /// <summary>
                /// Builds the same (value, fixed Item2) pair as ImmutarrayFirstWithSecondConstant,
                /// for use by ImmutarrayIndexedFirstChooser.
                /// </summary>
                [Serializable]
                internal class ImmutarrayFirstWithSecondConstantOption<TResult, T2> : FSharpFunc<TResult, Tuple<TResult, T2>>
                {
                    public T2 FixedSecond;

                    internal ImmutarrayFirstWithSecondConstantOption(T2 y)
                    {
                        FixedSecond = y;
                    }

                    public override Tuple<TResult, T2> Invoke(TResult x) => Tuple.Create<TResult, T2>(x, FixedSecond);
                }

                /// <summary>
                /// Chooser handed to ArrayModule.choosei for choosei1: receives the position and
                /// the pair, and calls the caller's chooser with the position and Item1.
                /// </summary>
                [Serializable]
                internal class ImmutarrayIndexedFirstChooser<T1, TResult, T2> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, FSharpOption<Tuple<TResult, T2>>>
                {
                    public FSharpFunc<int, FSharpFunc<T1, FSharpOption<TResult>>> chooser;

                    internal ImmutarrayIndexedFirstChooser(FSharpFunc<int, FSharpFunc<T1, FSharpOption<TResult>>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<TResult, T2>> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map(
                            new ImmutarrayFirstWithSecondConstantOption<TResult, T2>(y),
                            Microsoft.FSharp.Core.FSharpFunc<int, T1>.InvokeFast(
                                chooser, i, x));
                    }
                }

                /// <summary>
                /// Builds the same (fixed Item1, value) pair as ImmutarraySecondWithFirstConstant,
                /// for use by ImmutarrayIndexedSecondChooser.
                /// </summary>
                [Serializable]
                internal class ImmutarraySecondWithFirstConstantOption<TResult, T1> : FSharpFunc<TResult, Tuple<T1, TResult>>
                {
                    public T1 FixedFirst;

                    internal ImmutarraySecondWithFirstConstantOption(T1 x)
                    {
                        FixedFirst = x;
                    }

                    public override Tuple<T1, TResult> Invoke(TResult y) => Tuple.Create<T1, TResult>(FixedFirst, y);
                }

                /// <summary>
                /// Chooser handed to ArrayModule.choosei for choosei2: calls the caller's chooser
                /// with the position and Item2, and keeps Item1.
                /// </summary>
                [Serializable]
                internal class ImmutarrayIndexedSecondChooser<T2, TResult, T1> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, FSharpOption<Tuple<T1, TResult>>>
                {
                    public FSharpFunc<int, FSharpFunc<T2, FSharpOption<TResult>>> chooser;

                    internal ImmutarrayIndexedSecondChooser(FSharpFunc<int, FSharpFunc<T2, FSharpOption<TResult>>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<T1, TResult>> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map(
                            new ImmutarraySecondWithFirstConstantOption<TResult, T1>(x),
                            Microsoft.FSharp.Core.FSharpFunc<int, T2>.InvokeFast(
                                chooser, i, y));
                    }
                }
            }
        }

        /// <summary>
        /// Array versions. The indexed functions iterate over an array of positions 0..Length-1 and
        /// look up array[i] inside the callback, so each callback call sees an index together with
        /// its element.
        /// </summary>
        [CompilationRepresentation(CompilationRepresentationFlags.ModuleSuffix)]
        [RequireQualifiedAccess]
        [CompilationMapping(SourceConstructFlags.Module)]
        public static class ArrayModule
        {
            /// <summary>
            /// Wraps the array itself, not a copy: the caller hands it over.
            /// </summary>
            public static FSharpFunc<T[], Immutarray<T>> toImmutarray<T>() =>
                FSharpFunc<T[], Immutarray<T>>.FromConverter(array => new Immutarray<T>(array));

            /// <summary>
            /// Filters the position array first, then copies the elements at the kept positions
            /// into a new array of exactly that size. For example, [10; 20; 30] with predicate i
            /// &gt; 0 keeps positions [1; 2] and returns [20; 30]. An empty array gives the range
            /// 0..-1, which is empty, so the result is empty and predicate is never called.
            /// </summary>
            [CompilationArgumentCounts(new[]
            {
                1,
                1
            })]
            public static T[] filteri<T>(FSharpFunc<int, FSharpFunc<T, bool>> predicate, T[] array)
            {
                // RangeInt32(0, 1, n - 1) is the F# range 0 .. n - 1 with step 1, and ToArray
                // materializes it so Array.Filter can run over it.
                var array1 = Microsoft.FSharp.Collections.ArrayModule.Filter(
                    new ArrayIndexedPredicate<T>(predicate, array),
                    Microsoft.FSharp.Collections.SeqModule.ToArray(
                        Operators.CreateSequence(
                            Operators.OperatorIntrinsics.RangeInt32(
                                0, 1, array.Length - 1))));
                var array2 = array1 ??
                             throw new ArgumentNullException(nameof(array));
                // array2 holds the kept positions in ascending order, and its length is the size
                // of the result.
                var length = array2.Length;
                var objArray = new T[length];
                // Copying in the order of the kept positions preserves the source order.
                for (int index = 0, loopTo = length - 1; index <= loopTo; ++index)
                    objArray[index] = array[array2[index]];
                return objArray;
            }

            /// <summary>
            /// Array.Choose over the positions collects the Some values of chooser i array[i] in
            /// index order. For example, [a; b; c] with a chooser returning Some i for odd i
            /// returns [1].
            /// </summary>
            [CompilationArgumentCounts(new[]
            {
                1,
                1
            })]
            public static TResult[] choosei<T, TResult>(
                FSharpFunc<int, FSharpFunc<T, FSharpOption<TResult>>> chooser, T[] array) =>
                Microsoft.FSharp.Collections.ArrayModule.Choose(
                    new ArrayIndexedChooser<TResult, T>(chooser, array),
                    Microsoft.FSharp.Collections.SeqModule.ToArray(
                        Operators.CreateSequence(
                            Operators.OperatorIntrinsics.RangeInt32(
                                0, 1, array.Length - 1))));

            /// <summary>
            /// Array.Collect concatenates the arrays that mapping i array[i] returns, in index
            /// order, into one new array. For example, a mapping returning two copies of x over [a;
            /// b] yields [a; a; b; b].
            /// </summary>
            [CompilationArgumentCounts(new[]
            {
                1,
                1
            })]
            public static TResult[] collecti<T, TResult>(
                FSharpFunc<int, FSharpFunc<T, TResult[]>> mapping, T[] array) =>
                Microsoft.FSharp.Collections.ArrayModule.Collect(
                    new ArrayIndexedCollector<TResult, T>(mapping, array),
                    Microsoft.FSharp.Collections.SeqModule.ToArray(
                        Operators.CreateSequence(
                            Operators.OperatorIntrinsics.RangeInt32(
                                0, 1, array.Length - 1))));

            /// <summary>
            /// Filter callback over positions: holds the source array and tests predicate with i
            /// and array[i].
            /// </summary>
            [Serializable]
            internal class ArrayIndexedPredicate<T> : FSharpFunc<int, bool>
            {
                /// <summary>
                /// The caller's predicate, applied with the index first.
                /// </summary>
                public FSharpFunc<int, FSharpFunc<T, bool>> predicate;
                /// <summary>
                /// The caller's array, read by index in Invoke; the positions come from the
                /// 0..Length-1 range built in filteri.
                /// </summary>
                public T[] array;

                internal ArrayIndexedPredicate(FSharpFunc<int, FSharpFunc<T, bool>> predicate, T[] array)
                {
                    this.predicate = predicate;
                    this.array = array;
                }

                /// <summary>
                /// InvokeFast passes both arguments at once, which avoids a partial application per
                /// position when predicate is an optimized closure.
                /// </summary>
                public override bool Invoke(int i) =>
                    Microsoft.FSharp.Core.FSharpFunc<int, T>.InvokeFast(predicate, i, array[i]);
            }

            /// <summary>
            /// Choose callback over positions: looks up the element for position i and returns the
            /// chooser's option for it.
            /// </summary>
            [Serializable]
            internal class ArrayIndexedChooser<TResult, T> : FSharpFunc<int, FSharpOption<TResult>>
            {
                /// <summary>
                /// The caller's curried chooser, taking the index first.
                /// </summary>
                public FSharpFunc<int, FSharpFunc<T, FSharpOption<TResult>>> chooser;
                /// <summary>
                /// The caller's array, indexed by the positions that choosei enumerates.
                /// </summary>
                public T[] array;

                internal ArrayIndexedChooser(FSharpFunc<int, FSharpFunc<T, FSharpOption<TResult>>> chooser, T[] array)
                {
                    this.chooser = chooser;
                    this.array = array;
                }

                public override FSharpOption<TResult> Invoke(int i) =>
                    Microsoft.FSharp.Core.FSharpFunc<int, T>.InvokeFast(
                        chooser, i,
                        array[i]);
            }

            /// <summary>
            /// Collect callback over positions: returns the caller's array for position i, which
            /// Array.Collect appends to the output.
            /// </summary>
            [Serializable]
            internal class ArrayIndexedCollector<TResult, T> : FSharpFunc<int, TResult[]>
            {
                /// <summary>
                /// The caller's mapping from index and element to an array of results.
                /// </summary>
                public FSharpFunc<int, FSharpFunc<T, TResult[]>> mapping;
                /// <summary>
                /// The caller's array, indexed by the positions that collecti enumerates.
                /// </summary>
                public T[] array;

                internal ArrayIndexedCollector(FSharpFunc<int, FSharpFunc<T, TResult[]>> mapping, T[] array)
                {
                    this.mapping = mapping;
                    this.array = array;
                }

                public override TResult[] Invoke(int i) =>
                    Microsoft.FSharp.Core.FSharpFunc<int, T>.InvokeFast(
                        mapping, i,
                        array[i]);
            }

            /// <summary>
            /// Tuple2 helpers for arrays of pairs. Each returns a new array, and the source array
            /// is not modified.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Module)]
            public static class Tuple2
            {
                /// <summary>
                /// Loops by hand into a new array of the same length. For example, map1 (fun n
                /// -&gt; n * 2) over [| (1, a); (3, b) |] returns [| (2, a); (6, b) |]. A null
                /// source throws ArgumentNullException before mapper runs.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Tuple<TResult, T2>[] map1<T1, TResult, T2>(
                    FSharpFunc<T1, TResult> mapper,
                    Tuple<T1, T2>[] source)
                {
                    if (source == null)
                        throw new ArgumentNullException("array");
                    int length = source.Length;
                    var tupleArray = new Tuple<TResult, T2>[length];
                    // Iterates from 0 to length - 1, so an empty source yields an empty array
                    // without calling mapper.
                    for (int index = 0, loopTo = length - 1; index <= loopTo; ++index)
                    {
                        var item1 = source[index].Item1;
                        TResult result = mapper.Invoke(item1);
                        tupleArray[index] = Tuple.Create<TResult, T2>(result, source[index].Item2);
                    }

                    return tupleArray;
                }

                /// <summary>
                /// Mirror of map1: the loop keeps Item1 and stores mapper's result for Item2 at the
                /// same index.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Tuple<T1, TResult>[] map2<T2, TResult, T1>(
                    FSharpFunc<T2, TResult> mapper,
                    Tuple<T1, T2>[] source)
                {
                    if (source == null)
                        throw new ArgumentNullException("array");
                    int length = source.Length;
                    var tupleArray = new Tuple<T1, TResult>[length];
                    for (int index = 0, loopTo = length - 1; index <= loopTo; ++index)
                    {
                        var item2 = source[index].Item2;
                        TResult result = mapper.Invoke(item2);
                        tupleArray[index] = Tuple.Create<T1, TResult>(source[index].Item1, result);
                    }

                    return tupleArray;
                }

                /// <summary>
                /// Array.MapIndexed supplies each position, and the closure applies mapper to it
                /// together with Item1.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Tuple<TResult, T2>[] mapi1<T1, TResult, T2>(
                    FSharpFunc<int, FSharpFunc<T1, TResult>> mapper,
                    Tuple<T1, T2>[] source) =>
                    Microsoft.FSharp.Collections.ArrayModule.MapIndexed(
                        new ArrayIndexedFirstMapper<T1, TResult, T2>(mapper), source);

                /// <summary>
                /// Array.MapIndexed supplies each position, and the closure applies mapper to it
                /// together with Item2.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Tuple<T1, TResult>[] mapi2<T2, TResult, T1>(
                    FSharpFunc<int, FSharpFunc<T2, TResult>> mapper,
                    Tuple<T1, T2>[] source) =>
                    Microsoft.FSharp.Collections.ArrayModule.MapIndexed(
                        new ArrayIndexedSecondMapper<T2, TResult, T1>(mapper), source);

                /// <summary>
                /// Array.Choose keeps the pairs whose Item1 yields Some and rebuilds each one as
                /// (value, Item2).
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Tuple<TResult, T2>[] choose1<T1, TResult, T2>(
                    FSharpFunc<T1, FSharpOption<TResult>> chooser,
                    Tuple<T1, T2>[] source)
                {
                    var chooser1 = new ArrayFirstChooser<T1, TResult, T2>(chooser);
                    return Microsoft.FSharp.Collections.ArrayModule.Choose(chooser1, source);
                }

                /// <summary>
                /// Array.Choose keeps the pairs whose Item2 yields Some and rebuilds each one as
                /// (Item1, value).
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Tuple<T1, TResult>[] choose2<T2, TResult, T1>(
                    FSharpFunc<T2, FSharpOption<TResult>> chooser,
                    Tuple<T1, T2>[] source)
                {
                    var chooser1 = new ArraySecondChooser<T2, TResult, T1>(chooser);
                    return Microsoft.FSharp.Collections.ArrayModule.Choose(chooser1, source);
                }

                /// <summary>
                /// Reuses ArrayModule.choosei, so the chooser sees each pair's position in source,
                /// including positions of pairs that are later dropped.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Tuple<TResult, T2>[] choosei1<T1, TResult, T2>(
                    FSharpFunc<int, FSharpFunc<T1, FSharpOption<TResult>>> chooser,
                    Tuple<T1, T2>[] source)
                {
                    var chooser1 =
                        new ArrayIndexedFirstChooser<T1, TResult, T2>(chooser);
                    return Collection.ArrayModule.choosei<Tuple<T1, T2>, Tuple<TResult, T2>>(chooser1, source);
                }

                /// <summary>
                /// Takes the same route as choosei1, with the chooser applied to the index and
                /// Item2, and Item1 kept.
                /// </summary>
                [CompilationArgumentCounts(new[]
                {
                    1,
                    1
                })]
                public static Tuple<T1, TResult>[] choosei2<T2, TResult, T1>(
                    FSharpFunc<int, FSharpFunc<T2, FSharpOption<TResult>>> chooser,
                    Tuple<T1, T2>[] source)
                {
                    var chooser1 =
                        new ArrayIndexedSecondChooser<T2, TResult, T1>(chooser);
                    return Collection.ArrayModule.choosei<Tuple<T1, T2>, Tuple<T1, TResult>>(chooser1, source);
                }

                /// <summary>
                /// MapIndexed closure for the array mapi1 that applies the curried mapper to the
                /// position and Item1.
                /// </summary>
                [Serializable]
                internal class ArrayIndexedFirstMapper<T1, TResult, T2> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, Tuple<TResult, T2>>
                {
                    public FSharpFunc<int, FSharpFunc<T1, TResult>> mapper;

                    internal ArrayIndexedFirstMapper(FSharpFunc<int, FSharpFunc<T1, TResult>> mapper)
                    {
                        this.mapper = mapper;
                    }

                    public override Tuple<TResult, T2> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var item2 = tupledArg.Item2;
                        return
                            Tuple.Create<TResult, T2>(
                                Microsoft.FSharp.Core.FSharpFunc<int, T1>.
                                    InvokeFast(mapper, i, x), item2);
                    }
                }

                /// <summary>
                /// MapIndexed closure for the array mapi2 that applies the curried mapper to the
                /// position and Item2.
                /// </summary>
                [Serializable]
                internal class ArrayIndexedSecondMapper<T2, TResult, T1> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, Tuple<T1, TResult>>
                {
                    public FSharpFunc<int, FSharpFunc<T2, TResult>> mapper;

                    internal ArrayIndexedSecondMapper(FSharpFunc<int, FSharpFunc<T2, TResult>> mapper)
                    {
                        this.mapper = mapper;
                    }

                    public override Tuple<T1, TResult> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return
                            Tuple.Create<T1, TResult>(x,
                                Microsoft.FSharp.Core.FSharpFunc<int, T2>.
                                    InvokeFast(mapper, i, y));
                    }
                }

                /// <summary>
                /// Option.Map callback that pairs a chosen value with the Item2 captured by
                /// ArrayFirstChooser.
                /// </summary>
                [Serializable]
                internal class ArrayFirstWithSecondConstant<TResult, T2> : FSharpFunc<TResult, Tuple<TResult, T2>>
                {
                    public T2 FixedSecond;

                    internal ArrayFirstWithSecondConstant(T2 y)
                    {
                        FixedSecond = y;
                    }

                    public override Tuple<TResult, T2> Invoke(TResult x) => Tuple.Create<TResult, T2>(x, FixedSecond);
                }

                /// <summary>
                /// Choose callback for the array choose1: runs chooser on Item1 and, for Some,
                /// rebuilds the pair with the original Item2.
                /// </summary>
                [Serializable]
                internal class ArrayFirstChooser<T1, TResult, T2> : FSharpFunc<Tuple<T1, T2>, FSharpOption<Tuple<TResult, T2>>>
                {
                    public FSharpFunc<T1, FSharpOption<TResult>> chooser;

                    internal ArrayFirstChooser(FSharpFunc<T1, FSharpOption<TResult>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<TResult, T2>> Invoke(Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map(
                            new ArrayFirstWithSecondConstant<TResult, T2>(y),
                            chooser.Invoke(x));
                    }
                }

                /// <summary>
                /// Option.Map callback that places the captured Item1 in front of a chosen value.
                /// </summary>
                [Serializable]
                internal class ArraySecondWithFirstConstant<TResult, T1> : FSharpFunc<TResult, Tuple<T1, TResult>>
                {
                    public T1 FixedFirst;

                    internal ArraySecondWithFirstConstant(T1 x)
                    {
                        FixedFirst = x;
                    }

                    public override Tuple<T1, TResult> Invoke(TResult y) => Tuple.Create<T1, TResult>(FixedFirst, y);
                }

                /// <summary>
                /// Choose callback for the array choose2: runs chooser on Item2 and keeps Item1 in
                /// any Some result.
                /// </summary>
                [Serializable]
                internal class ArraySecondChooser<T2, TResult, T1> : FSharpFunc<Tuple<T1, T2>, FSharpOption<Tuple<T1, TResult>>>
                {
                    public FSharpFunc<T2, FSharpOption<TResult>> chooser;

                    internal ArraySecondChooser(FSharpFunc<T2, FSharpOption<TResult>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<T1, TResult>> Invoke(Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map(
                            new ArraySecondWithFirstConstant<TResult, T1>(x),
                            chooser.Invoke(y));
                    }
                }

                /// <summary>
                /// Builds the same (value, fixed Item2) pair as ArrayFirstWithSecondConstant, for
                /// use by ArrayIndexedFirstChooser.
                /// </summary>
                [Serializable]
                internal class ArrayFirstWithSecondConstantOption<TResult, T2> : FSharpFunc<TResult, Tuple<TResult, T2>>
                {
                    public T2 FixedSecond;

                    internal ArrayFirstWithSecondConstantOption(T2 y)
                    {
                        FixedSecond = y;
                    }

                    public override Tuple<TResult, T2> Invoke(TResult x) => Tuple.Create<TResult, T2>(x, FixedSecond);
                }

                /// <summary>
                /// Chooser handed to ArrayModule.choosei for choosei1: receives the position and
                /// the pair, and calls the caller's chooser with the position and Item1.
                /// </summary>
                [Serializable]
                internal class ArrayIndexedFirstChooser<T1, TResult, T2> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, FSharpOption<Tuple<TResult, T2>>>
                {
                    public FSharpFunc<int, FSharpFunc<T1, FSharpOption<TResult>>> chooser;

                    internal ArrayIndexedFirstChooser(FSharpFunc<int, FSharpFunc<T1, FSharpOption<TResult>>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<TResult, T2>> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map(
                            new ArrayFirstWithSecondConstantOption<TResult, T2>(y),
                            Microsoft.FSharp.Core.FSharpFunc<int, T1>.InvokeFast(
                                chooser, i, x));
                    }
                }

                /// <summary>
                /// Builds the same (fixed Item1, value) pair as ArraySecondWithFirstConstant, for
                /// use by ArrayIndexedSecondChooser.
                /// </summary>
                [Serializable]
                internal class ArraySecondWithFirstConstantOption<TResult, T1> : FSharpFunc<TResult, Tuple<T1, TResult>>
                {
                    public T1 FixedFirst;

                    internal ArraySecondWithFirstConstantOption(T1 x)
                    {
                        FixedFirst = x;
                    }

                    public override Tuple<T1, TResult> Invoke(TResult y) => Tuple.Create<T1, TResult>(FixedFirst, y);
                }

                /// <summary>
                /// Chooser handed to ArrayModule.choosei for choosei2: calls the caller's chooser
                /// with the position and Item2, and keeps Item1 in any Some result.
                /// </summary>
                [Serializable]
                internal class ArrayIndexedSecondChooser<T2, TResult, T1> : OptimizedClosures.FSharpFunc<int, Tuple<T1, T2>, FSharpOption<Tuple<T1, TResult>>>
                {
                    public FSharpFunc<int, FSharpFunc<T2, FSharpOption<TResult>>> chooser;

                    internal ArrayIndexedSecondChooser(FSharpFunc<int, FSharpFunc<T2, FSharpOption<TResult>>> chooser)
                    {
                        this.chooser = chooser;
                    }

                    public override FSharpOption<Tuple<T1, TResult>> Invoke(int i, Tuple<T1, T2> tupledArg)
                    {
                        var x = tupledArg.Item1;
                        var y = tupledArg.Item2;
                        return Microsoft.FSharp.Core.OptionModule.Map(
                            new ArraySecondWithFirstConstantOption<TResult, T1>(x),
                            Microsoft.FSharp.Core.FSharpFunc<int, T2>.InvokeFast(
                                chooser, i, y));
                    }
                }
            }
        }
    }
}
