using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IxsaRen.ExchangeRateImport.Extensions
{
	public static class CollectionExtensions
	{
		// An instance method rendition of Linq's Contains, useful for short lists
		// eg: if (fileType.In(FileType.Json, FileType.Xml, FileType.Html)) return;
		public static bool In<T>(this T obj, params T[] args)
		{
			// With no arguments the array is empty and the result is false.
			return args.Contains(obj);
		}

		// Ref: https://social.msdn.microsoft.com/Forums/SqlServer/en-US/1f17648e-6733-4a67-94ab-b098f6da7a50/addrange-equivilent-on-observablecollection?forum=wpf
		public static void AddAll<T>(this Collection<T> collection, IEnumerable<T> newItems)
		{
			// Items are added one at a time, so an ObservableCollection raises one change
			// notification per item.
			if (collection == null) throw new ArgumentNullException("collection");
			if (newItems == null) throw new ArgumentNullException("newItems");
			foreach (var item in newItems)
			{
				collection.Add(item);
			}
		}
	}
}
