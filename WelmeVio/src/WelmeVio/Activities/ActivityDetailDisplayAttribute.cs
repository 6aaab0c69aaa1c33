using System;

namespace WelmeVio.Activities
{
	/// <summary>
	/// Names the control (by assembly-qualified type name) that shows a detail of this type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityDetailDisplayAttribute : Attribute
	{
		public readonly string TypeName;

		public ActivityDetailDisplayAttribute(string typeName)
		{
			TypeName = typeName;
		}
	}
}
