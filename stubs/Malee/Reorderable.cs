// Stand-in for Malee's Reorderable List: src only imports the namespace; the array is a List and the attribute marks it for the editor.
using System;
using System.Collections.Generic;

namespace Malee {
	public class ReorderableArray<T> : List<T> { }

	[AttributeUsage(AttributeTargets.Field)]
	public class ReorderableAttribute : Attribute { }
}
