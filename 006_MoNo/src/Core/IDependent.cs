/*
 * An IBreath that lists the IBreath sources it reads; both progress walkers recurse through these
 * lists.
 */
using System.Collections.Generic;

namespace MoNo.Core
{
    public interface IDependent : IBreath
    {
        IEnumerable<IBreath> Sources { get; }
    }

    public interface IDependent<out T> : IDependent, IBreath<T>
    {
    }
}
