/*
 * TabControl with two extra dependency properties, each holding a WPF Panel for the left or right
 * side. Its default style is keyed to this type, so a theme style can show those panels.
 */
using System.Windows;
using System.Windows.Controls;

namespace MoNo.Wpf.Controls
{
	public class TabControlEx : TabControl
	{
		public static readonly DependencyProperty ToolPanelLeftProperty =
			DependencyProperty.Register("ToolPanelLeft", typeof(System.Windows.Controls.Panel), typeof(TabControlEx));
		public static readonly DependencyProperty ToolPanelRightProperty =
			DependencyProperty.Register("ToolPanelRight", typeof(System.Windows.Controls.Panel), typeof(TabControlEx));

		/// <summary>
		/// Overriding the default style key makes WPF look up a style for TabControlEx instead of
		/// reusing the TabControl style.
		/// </summary>
		static TabControlEx()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TabControlEx),
				new FrameworkPropertyMetadata(typeof(TabControlEx)));
		}

		public System.Windows.Controls.Panel ToolPanelLeft
		{
			get { return (System.Windows.Controls.Panel)GetValue(ToolPanelLeftProperty); }
			set { SetValue(ToolPanelLeftProperty, value); }
		}

		public System.Windows.Controls.Panel ToolPanelRight
		{
			get { return (System.Windows.Controls.Panel)GetValue(ToolPanelRightProperty); }
			set { SetValue(ToolPanelRightProperty, value); }
		}
	}
}
