using System.Windows;
using System.Windows.Controls;

namespace MoNo.Wpf.Controls
{
	public class TabControlEx : TabControl
	{
		/// <summary>
		/// Holds the panels placed in the left and right tool areas, which the default style is
		/// expected to show.
		/// </summary>
		public static readonly DependencyProperty ToolPanelLeftProperty =
			DependencyProperty.Register("ToolPanelLeft", typeof(Panel), typeof(TabControlEx));
		public static readonly DependencyProperty ToolPanelRightProperty =
			DependencyProperty.Register("ToolPanelRight", typeof(Panel), typeof(TabControlEx));

		static TabControlEx()
		{
			// Uses a style keyed to this type instead of the TabControl style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TabControlEx),
				new FrameworkPropertyMetadata(typeof(TabControlEx)));
		}

		public Panel ToolPanelLeft
		{
			get { return (Panel)GetValue(ToolPanelLeftProperty); }
			set { SetValue(ToolPanelLeftProperty, value); }
		}

		public Panel ToolPanelRight
		{
			get { return (Panel)GetValue(ToolPanelRightProperty); }
			set { SetValue(ToolPanelRightProperty, value); }
		}
	}
}
