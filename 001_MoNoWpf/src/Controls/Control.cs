namespace MoNo.Wpf.Controls
{
	using System.Windows;

	/// <summary>
	/// Base of the GL widgets that have a size. An explicit Width or Height wins; otherwise a widget
	/// that stretches fills its parent less its margins, and one that does not takes the size its
	/// content asks for (BottomUpWidth/BottomUpHeight).
	/// </summary>
	public abstract class Control : UIElement
	{
		public static readonly DependencyProperty WidthProperty = PropertyHelper<Control>.Register(o => o.Width);
		public static readonly DependencyProperty HeightProperty = PropertyHelper<Control>.Register(o => o.Height);

		public double? Width
		{
			get { return (double?)GetValue(WidthProperty); }
			set { SetValue(WidthProperty, value); }
		}

		public double? Height
		{
			get { return (double?)GetValue(HeightProperty); }
			set { SetValue(HeightProperty, value); }
		}

		public UIElement Parent { get; set; }

		internal virtual double BottomUpWidth { get { return 0; } }
		internal virtual double BottomUpHeight { get { return 0; } }

		public override double ActualWidth
		{
			get { return Width ?? (HorizontalStretch && Parent != null ? Parent.ActualWidth - Margin.Left - Margin.Right : BottomUpWidth); }
		}

		public override double ActualHeight
		{
			get { return Height ?? (VerticalStretch && Parent != null ? Parent.ActualHeight - Margin.Top - Margin.Bottom : BottomUpHeight); }
		}
	}
}
