/*
 * AddRef/Release pair, plus a typed form that redeclares Value with a setter.
 */
namespace MoNo.Core
{
    public interface IMemorable
    {
        void AddRef();
        void Release();
    }

    public interface IMemorable<T> : IMemorable, IBreath<T>
    {
        new T Value { get; set; }
    }
}
