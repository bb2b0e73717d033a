/*
 * Marks properties ContentPropertyStyleSelector binds onto docking item containers, in the given
 * BindingMode.
 */
using System;

namespace AvalonDockUtil
{
	[AttributeUsage(AttributeTargets.Property, Inherited=true)]
	public class ContentPropertyAttribute : Attribute
	{
		public System.Windows.Data.BindingMode BindingMode
		{
			get;
			set;
		}
	}
}
