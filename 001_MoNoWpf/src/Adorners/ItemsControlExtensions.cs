using System.Windows;
using System.Windows.Controls;

namespace MoNo.Wpf.Adorners
{
	/// <summary>
	/// Finds the item container and data item behind an element inside an ItemsControl.
	/// </summary>
	public static class ItemsControlExtensions
	{
		/// <summary>
		/// The container that holds element, or null when element is outside every container.
		/// </summary>
		public static FrameworkElement GetItemContainer(this ItemsControl itemsControl, DependencyObject element)
		{
			return element == null ? null : itemsControl.ContainerFromElement(element) as FrameworkElement;
		}

		public static FrameworkElement GetLastContainer(this ItemsControl itemsControl)
		{
			var count = itemsControl.Items.Count;
			return count == 0 ? null : itemsControl.ItemContainerGenerator.ContainerFromIndex(count - 1) as FrameworkElement;
		}

		/// <summary>
		/// The data item of the container that holds element, or null.
		/// </summary>
		public static object GetItemData(this ItemsControl itemsControl, DependencyObject element)
		{
			var container = itemsControl.GetItemContainer(element);
			if (container == null) return null;
			var data = itemsControl.ItemContainerGenerator.ItemFromContainer(container);
			return data == DependencyProperty.UnsetValue ? null : data;
		}

		public static int? GetItemIndex(this ItemsControl itemsControl, object data)
		{
			var index = data == null ? -1 : itemsControl.Items.IndexOf(data);
			return index < 0 ? (int?)null : index;
		}

		/// <summary>
		/// The screen point in the coordinates of the container that holds element.
		/// </summary>
		public static Point PointToItem(this ItemsControl itemsControl, FrameworkElement element, Point screenPoint)
		{
			var container = itemsControl.GetItemContainer(element) ?? element;
			return container.PointFromScreen(screenPoint);
		}
	}
}
