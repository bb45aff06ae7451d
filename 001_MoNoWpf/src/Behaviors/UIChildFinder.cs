/*
 * Searches the WPF visual tree depth-first for the first descendant whose runtime type is exactly
 * childType and, if childName is non-empty, whose FrameworkElement name also equals childName. It
 * returns null when nothing matches or when reference is null.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace MoNo.Wpf.Behaviors
{
	public static class UIChildFinder
	{
		public static DependencyObject FindChild(this DependencyObject reference, Type childType, string childName)
		{
			DependencyObject foundChild = null;

			if (reference != null)
			{
				var childrenCount = VisualTreeHelper.GetChildrenCount(reference);

				for (var i = 0; i < childrenCount; i++)
				{
					var child = VisualTreeHelper.GetChild(reference, i);

					// The comparison is exact, so a subclass of childType does not match and its
					// subtree is searched instead. A child of the right type but with another name
					// is skipped, and its subtree is not searched.
					if (child.GetType() != childType)
					{
						foundChild = child.FindChild(childType, childName);

						if (foundChild != null) break;
					}
					else if (!string.IsNullOrEmpty(childName))
					{
						var frameworkElement = child as FrameworkElement;

						if (frameworkElement != null && frameworkElement.Name == childName)
						{
							foundChild = child;
							break;
						}
					}
					else
					{
						// child element found.
						foundChild = child;
						break;
					}
				}
			}

			return foundChild;
		}
	}
}
