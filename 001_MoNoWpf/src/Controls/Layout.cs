/*
 * Positions a single content child inside its parent according to horizontal and vertical
 * alignment values, which default to Left and Top. X and Y are computed on each read from the
 * alignment, this control's margins, and the actual sizes of the parent and of this control.
 * Stretch is reported through the stretch flags and otherwise positions like Left or Top.
 */
using System.Windows;

namespace MoNo.Wpf.Controls {
    using System.Windows;
    using E = System.Linq.Expressions.Expression;

    public class Layout : ContentControl {
        #region dependency properties
        public static readonly DependencyProperty VerticalAlignmentProperty = PropertyHelper<Layout>.Register(
            o => o.VerticalAlignment, System.Windows.VerticalAlignment.Top
        );
        public static readonly DependencyProperty HorizontalAlignmentProperty = PropertyHelper<Layout>.Register(
            o => o.HorizontalAlignment, System.Windows.HorizontalAlignment.Left
        );
        #endregion
        #region properties
        public VerticalAlignment VerticalAlignment {
            get { return (VerticalAlignment)GetValue(VerticalAlignmentProperty); }
            set { SetValue(VerticalAlignmentProperty, value); }
        }
        public HorizontalAlignment HorizontalAlignment {
            get { return (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); }
            set { SetValue(HorizontalAlignmentProperty, value); }
        }
        #endregion
        protected override System.Windows.Freezable CreateInstanceCore() {
            return new Layout();
        }


        /// <summary>
        /// Reports stretching only for the Stretch alignment, so other alignments keep the
        /// control's own size.
        /// </summary>
        public override bool VerticalStretch {
            get { return VerticalAlignment == System.Windows.VerticalAlignment.Stretch; }
        }

        public override bool HorizontalStretch {
            get { return HorizontalAlignment == System.Windows.HorizontalAlignment.Stretch; }
        }

        /// <summary>
        /// For example, with a parent width of 200, an actual width of 50 and Margin.Right of 10,
        /// Right gives 200 - 50 - 10 = 140. Center gives (200 - 50) / 2 = 75 and ignores both
        /// margins. Stretch and Left both return Margin.Left.
        /// </summary>
        public override double X {
            get {
                switch (HorizontalAlignment) {
                    case System.Windows.HorizontalAlignment.Stretch:
                    case System.Windows.HorizontalAlignment.Left:
                        return Margin.Left;
                    case System.Windows.HorizontalAlignment.Right:
                        // Subtracting the right margin keeps that gap between this control's right
                        // edge and the parent's right edge.
                        return Parent.ActualWidth - ActualWidth - Margin.Right;
                    case System.Windows.HorizontalAlignment.Center:
                        return (Parent.ActualWidth - ActualWidth) / 2;
                    default:
                        return 0;
                }
            }
        }
        public override double Y {
            get {
                switch (VerticalAlignment) {
                    case System.Windows.VerticalAlignment.Stretch:
                    case System.Windows.VerticalAlignment.Top:
                        return Margin.Top;
                    case System.Windows.VerticalAlignment.Bottom:
                        // The same rule as Right applies vertically: the parent height minus this
                        // control's height minus Margin.Bottom.
                        return Parent.ActualHeight - ActualHeight - Margin.Bottom;
                    case System.Windows.VerticalAlignment.Center:
                        // Centering uses only the two heights, so Margin.Top and Margin.Bottom
                        // have no effect here.
                        return (Parent.ActualHeight - ActualHeight) / 2;
                    default:
                        return 0;
                }
            }
        }
    }
}
