/*
 * Extension helpers that act on a value only when it is present, with paired overloads: reference
 * types are tested against null and nullable structs by HasValue. Do runs an action and reports
 * whether it ran, and DoOr runs a fallback action otherwise. Map returns default(U) when the value
 * is absent, and MapOr returns a supplied value or a factory's result instead.
 */
using System;

namespace MoNo.Core.NullableExtensions
{
    public static class NullableExtensions
    {
        public static bool Do<T>(this T value, Action<T> action) where T : class
        {
            if (value != null)
            {
                action(value);
                return true;
            }
            return false;
        }

        public static bool Do<T>(this T? value, Action<T> action) where T : struct
        {
            if (value.HasValue)
            {
                // Passes the unwrapped T, so the action never sees a null Nullable.
                action(value.Value);
                return true;
            }
            return false;
        }

        public static bool DoOr<T>(this T self, Action<T> action, Action nullAction) where T : class
        {
            if (self != null) { action(self); } else { nullAction(); }
            // The action cannot reassign the parameter, so this result always matches the branch
            // taken above.
            return (self != null);
        }

        public static bool DoOr<T>(this T? self, Action<T> action, Action nullAction) where T : struct
        {
            if (self.HasValue) { action(self.Value); } else { nullAction(); }
            return self.HasValue;
        }

        public static U Map<T, U>(this T self, Func<T, U> f) where T : class
        {
            // For a value-type U this is its zero, e.g. Map(null, s => s.Length) yields 0, which
            // looks the same as a real length of zero.
            if (self == null) return default(U);
            return f(self);
        }

        public static U Map<T, U>(this T? self, Func<T, U> f) where T : struct
        {
            if (!self.HasValue) return default(U);
            return f(self.Value);
        }

        public static U MapOr<T, U>(this T self, Func<T, U> f, U defVal) where T : class
        {
            if (self == null) return defVal;
            return f(self);
        }

        public static U MapOr<T, U>(this T self, Func<T, U> f, Func<U> defFun) where T : class
        {
            // The factory runs only on null input, so a costly default is not built when a value
            // exists.
            if (self == null) return defFun();
            return f(self);
        }

        public static U MapOr<T, U>(this T? self, Func<T, U> f, U defVal) where T : struct
        {
            if (!self.HasValue) return defVal;
            return f(self.Value);
        }

        public static U MapOr<T, U>(this T? self, Func<T, U> f, Func<U> defFun) where T : struct
        {
            if (!self.HasValue) return defFun();
            return f(self.Value);
        }

    }    
}
