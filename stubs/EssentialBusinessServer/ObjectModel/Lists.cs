// Part of the console object model stand-in (see Page.cs): columns, groupings and details.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Microsoft.EssentialBusinessServer.Console.ObjectModel
{
	/// <summary>
	/// A column showing an object's property, read by name, with an icon.
	/// </summary>
	public class ListColumn<T>
	{
		public ListColumn(string header, string propertyName)
		{
			Header = header;
			PropertyName = propertyName;
		}

		public string Header { get; private set; }
		public string PropertyName { get; private set; }
		public bool IsRequired { get; set; }
		public Converter<T, Icon> IconProvider { get; set; }

		public string TextOf(T businessObject)
		{
			object value = typeof(T).GetProperty(PropertyName).GetValue(businessObject, null);
			return value == null ? "" : value.ToString();
		}
	}

	public class ListColumnCollection<T> : List<ListColumn<T>>
	{
		public ListColumn<T> Add(string header, string propertyName)
		{
			ListColumn<T> column = new ListColumn<T>(header, propertyName);
			Add(column);
			return column;
		}
	}

	public class ListGroup<T>
	{
		public ListGroup(string name, string description)
		{
			Name = name;
			Description = description;
		}

		public string Name { get; private set; }
		public string Description { get; private set; }
		public Converter<ReadOnlyCollection<T>, Icon> IconProvider { get; set; }
	}

	/// <summary>
	/// A way to group the objects: each object's group.
	/// </summary>
	public class ListGrouping<T>
	{
		public ListGrouping(string name, Converter<T, ListGroup<T>> groupProvider)
		{
			Name = name;
			GroupProvider = groupProvider;
		}

		public string Name { get; private set; }
		public Converter<T, ListGroup<T>> GroupProvider { get; private set; }
	}

	public class ListGroupingCollection<T> : List<ListGrouping<T>>
	{
		public ListGrouping<T> DefaultGrouping { get; set; }
	}

	public class DetailGroup : List<string>
	{
		public DetailGroup(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	public class DetailColumn : List<DetailGroup>
	{
	}

	public class DetailColumnCollection : List<DetailColumn>
	{
	}
}
