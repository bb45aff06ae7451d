namespace MoNo.Wpf.Controls
{
	using System.Windows;

	/// <summary>
	/// A widget whose child is set from XAML; the child is parented to it.
	/// </summary>
	[System.Windows.Markup.ContentProperty("Content")]
	public class ContentControl : ContentControlBase
	{
		public static readonly DependencyProperty ContentProperty = PropertyHelper<ContentControl>.Register(o => o.Content, (self, e) =>
		{
			if (e.HasOldValue) e.OldValue.Parent = null;
			if (e.HasNewValue) e.NewValue.Parent = self;
		});

		public override Control Content
		{
			get { return (Control)GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		protected override Freezable CreateInstanceCore()
		{
			return new ContentControl();
		}
	}
}
