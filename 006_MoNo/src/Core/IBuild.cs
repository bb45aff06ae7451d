/*
 * Combines IDependent and IBreath with a Build call; the progress walkers count nodes of this
 * type.
 */
namespace MoNo.Core
{
    public interface IBuild : IDependent, IBreath
    {
        void Build();
    }
}
