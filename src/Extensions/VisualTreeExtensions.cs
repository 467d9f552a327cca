/*
 * Searches the WPF visual tree. FindParentByType walks up through ancestors until one is of type
 * T. The GetChildrenByType overloads walk down depth-first and collect every descendant of type T
 * that passes an optional condition into one shared list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;

namespace IxsaRen.ExchangeRateImport.Extensions
{
	[DebuggerStepThrough]
	public static class VisualTreeExtensions
	{
		public static T FindParentByType<T>(this UIElement element)
			where T : UIElement
		{
			var parent = VisualTreeHelper.GetParent(element) as UIElement;

			if (parent != null)
			{
				var typedParent = parent as T;

				if (typedParent != null)
				{
					return typedParent;
				}

				// A parent of the wrong type is skipped and the search continues upward; when no
				// UIElement parent remains, the result is null.
				return FindParentByType<T>(parent);
			}

			return default(T);
		}

		public static List<T> GetChildrenByType<T>(this UIElement element)
			where T : UIElement
		{
			return GetChildrenByType<T>(element, null);
		}

		public static List<T> GetChildrenByType<T>(this UIElement element, Func<T, bool> condition)
			where T : UIElement
		{
			var results = new List<T>();

			GetChildrenByType(element, condition, results);

			return results;
		}

		public static bool HasChildrenByType<T>(this UIElement element, Func<T, bool> condition)
			where T : UIElement
		{
			var results = element.GetChildrenByType(condition);

			return results.Count > 0;
		}

		public static void GetChildrenByType<T>(UIElement element, Func<T, bool> condition, List<T> results)
			where T : UIElement
		{
			var childrenCount = VisualTreeHelper.GetChildrenCount(element);

			for (var i = 0; i < childrenCount; i++)
			{
				var child = VisualTreeHelper.GetChild(element, i) as UIElement;

				if (child != null)
				{
					var typedChild = child as T;

					if (typedChild != null)
					{
						// A null condition accepts every match.
						if (condition == null || condition(typedChild))
							results.Add(typedChild);
					}

					// Recursion continues below a matched child too, so nested matches of T are
					// also collected, in pre-order.
					GetChildrenByType(child, condition, results);
				}
			}
		}
	}
}
