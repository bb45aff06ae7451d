/*
 * Freezable list of decorations that clones into its own type through CreateInstanceCore.
 */
using System.Windows;

namespace MoNo.Wpf
{
    public class DecorationCollection : FreezableCollectionEx<Decoration>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new DecorationCollection();
        }
    }
}
