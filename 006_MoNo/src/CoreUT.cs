/*
 * Collects static helpers used across the program: a facade over the builder and the global breath
 * clock, a lazily created MEF plug-in container, an ordering of a type's inheritance graph, and
 * small extension methods for arrays, disposables, type tests, null filtering, iteration and
 * arg-min or arg-max searches. The single-node Build and Rebuild advance the clock themselves
 * after the pass, because the Builder overloads they call do not.
 */
using MoNo.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace MoNo
{
    public static class CoreUT
    {
        private static CompositionContainer _plugins;

        public static int SystemBreathCount
        {
            get { return Breath.SystemBreathCount; }
        }

        public static BuildCollection BuildTasks
        {
            get { return Builder.Tasks; }
        }

        public static void Increment()
        {
            Breath.Increment();
        }

        public static void RunBuild()
        {
            Builder.Run();
        }

        public static void RunRebuild()
        {
            Builder.RunRebuild();
        }

        public static void Build()
        {
            Builder.Build();
        }

        public static void Rebuild()
        {
            Builder.Rebuild();
        }

        /// <summary>
        /// The clock advances only when the node itself was rebuilt, so a pass that changed nothing
        /// leaves the count as it was.
        /// </summary>
        public static void Build(IDependent node)
        {
            if (Builder.Build(node))
            {
                Breath.Increment();
            }
        }

        /// <summary>
        /// No increment comes before this call, so nodes already stamped with the current count are
        /// skipped; the clock always advances afterwards.
        /// </summary>
        public static void Rebuild(IDependent node)
        {
            Builder.Rebuild(node);
            Breath.Increment();
        }

        public static bool NeedToBuild()
        {
            return Builder.NeedToBuild();
        }

        public static bool NeedToBuild(IDependent node)
        {
            return Builder.NeedToBuild(node);
        }

        /// <summary>
        /// Created on first read from catalogs of the .exe and .dll files in the directory "." The
        /// setter or InitializePluginContainer replaces it, and assigning null makes the next read
        /// create the default again.
        /// </summary>
        public static CompositionContainer PluginContainer
        {
            get
            {
                if (_plugins == null)
                {
                    _plugins = new CompositionContainer(
                        new System.ComponentModel.Composition.Hosting.AggregateCatalog(
                            new DirectoryCatalog(".", "*.exe"),
                            new DirectoryCatalog(".", "*.dll")));
                }
                return _plugins;
            }
            set { _plugins = value; }
        }

        public static void InitializePluginContainer(CompositionContainer container)
        {
            _plugins = container;
        }

        public static Type[] SortInheritanceDAG(this Type type)
        {
            var list = new List<Type>();
            var visit = new HashSet<Type>();
            foreach (var src in SearchInheritanceDAG(type, visit))
            {
                list.Add(src);
            }
            list.Reverse();
            return list.ToArray();
        }

        private static IEnumerable<Type> GetBaseTypes(Type type)
        {
            if (type.BaseType != null) yield return type.BaseType;
            foreach (var i in type.GetInterfaces()) yield return i;
        }

        /// <summary>
        /// Depth-first post-order: a type is yielded after all of its ancestors. The shared visit
        /// set is filled before recursing, so a type reached through several paths appears once.
        /// </summary>
        private static IEnumerable<Type> SearchInheritanceDAG(Type type, HashSet<Type> visit)
        {
            if (visit.Contains(type)) yield break;
            visit.Add(type);
            foreach (var parent in GetBaseTypes(type))
            {
                foreach (var x in SearchInheritanceDAG(parent, visit))
                {
                    yield return x;
                }
            }
            yield return type;
            yield break;
        }
        
        #region array
        /// <summary>
        /// Calls generator once for each index, in ascending order.
        /// </summary>
        public static T[] MakeArray<T>(int length, Func<int, T> generator)
        {
            var array = new T[length];
            for (var index = 0; index < length; index++)
            {
                array[index] = generator(index);
            }
            return array;
        }
        #endregion

        #region disposable
        private class Disposable : IDisposable
        {
            private readonly Action _dispose;

            public Disposable(Action dispose)
            {
                _dispose = dispose;
            }

            /// <summary>
            /// Each call runs the action, so disposing twice runs it twice.
            /// </summary>
            public void Dispose()
            {
                _dispose();
            }
        }

        public static IDisposable MakeDisposable(Action dispose)
        {
            return new Disposable(dispose);
        }
        #endregion
        #region as
        /// <summary>
        /// Null never matches T, so a null value returns false without calling action.
        /// </summary>
        public static bool As<T>(this object value, Action<T> action)
        {
            if (value is T)
            {
                action((T)value);
                return true;
            }
            return false;
        }
        #endregion

        #region nullable filter
        /// <summary>
        /// Returns null both for a missing key and for a key stored with a null value.
        /// </summary>
        public static TValue GetOrNull<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key) where TValue : class
        {
            TValue value;
            if (!dic.TryGetValue(key, out value))
            {
                return null;
            }
            return value;
        }

        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> src) where T : class
        {
            return src.Where(x => x != null);
        }

        public static IEnumerable<T> Values<T>(this IEnumerable<T?> source) where T : struct
        {
            return source.Where(x => x.HasValue).Select(x => x.Value);
        }
        #endregion

        #region each operator
        public static void ForEach<T>(this IEnumerable<T> src, Action<T> action)
        {
            foreach (var item in src)
            {
                action(item);
            }
        }
        #endregion

        #region find minimum / maximum
        /// <summary>
        /// Scans once and replaces the best only on a strictly smaller value, so ties keep the
        /// earliest element. minval and minsrc come in as the seed and go out as the best found.
        /// Returns -1 when nothing beats the seed. Example: evaluations 3, 1, 1 give index 1.
        /// </summary>
        private static int FindMinIndex<T>(this IEnumerable<T> sources, Func<T, double> eval, ref T minsrc, ref double minval)
        {
            int mini = -1;
            int index = 0;
            foreach (var element in sources)
            {
                var value = eval(element);
                if (value < minval)
                {
                    minval = value;
                    minsrc = element;
                    mini = index;
                }
                ++index;
            }
            return mini;
        }
        /// <summary>
        /// Mirror of the minimum search, using a strictly greater comparison.
        /// </summary>
        private static int FindMaxIndex<T>(this IEnumerable<T> sources, Func<T, double> eval, ref T maxsrc, ref double maxval)
        {
            int maxi = -1;
            int index = 0;
            foreach (var element in sources)
            {
                var value = eval(element);
                if (value > maxval)
                {
                    maxval = value;
                    maxsrc = element;
                    maxi = index;
                }
                ++index;
            }
            return maxi;
        }
        /// <summary>
        /// With positive infinity as the seed, an empty sequence gives -1. So does one whose
        /// evaluations are all infinite or NaN, since NaN compares false.
        /// </summary>
        public static int FindMinIndex<T>(this IEnumerable<T> sources, Func<T, double> eval)
        {
            T minsrc = default(T);
            double minval = double.PositiveInfinity;
            return sources.FindMinIndex(eval, ref minsrc, ref minval);
        }
        public static int FindMaxIndex<T>(this IEnumerable<T> sources, Func<T, double> eval)
        {
            T maxsrc = default(T);
            double maxval = double.NegativeInfinity;
            return sources.FindMaxIndex(eval, ref maxsrc, ref maxval);
        }
        /// <summary>
        /// Returns default(T) when nothing is found, the same value an element equal to default
        /// would give.
        /// </summary>
        public static T FindMinOrDefault<T>(this IEnumerable<T> source, Func<T, double> eval)
        {
            T minsrc = default(T);
            double minval = double.PositiveInfinity;
            if (source.FindMinIndex(eval, ref minsrc, ref minval) != -1)
            {
                return minsrc;
            }
            return default(T);
        }
        public static T FindMaxOrDefault<T>(this IEnumerable<T> source, Func<T, double> eval)
        {
            T maxsrc = default(T);
            double maxval = double.NegativeInfinity;
            if (source.FindMaxIndex(eval, ref maxsrc, ref maxval) != -1)
            {
                return maxsrc;
            }
            return default(T);
        }
        #endregion
    }
}
