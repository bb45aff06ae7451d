/*
 * Four calls, each taking as its argument the IMemorable it acts on.
 */
namespace MoNo.Core
{
    public interface IMemento
    {
        void Start(IMemorable self);
        void End(IMemorable self);
        void Rollback(IMemorable self);
        void Replay(IMemorable self);
    }
}
