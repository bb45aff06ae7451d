/*
 * Declares a counter and a Touch call, plus a covariant typed form exposing Value.
 */
namespace MoNo.Core
{
    public interface IBreath
    {
        int BreathCount { get; }
        void Touch();
    }

    public interface IBreath<out T> : IBreath
    {
        T Value { get; }
    }
}
