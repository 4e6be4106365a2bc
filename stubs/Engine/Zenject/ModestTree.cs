// Stand-in for Zenject's ModestTree helpers (library not available here): the assertions and type helper the game calls.
using System;
using System.Collections.Generic;

namespace ModestTree
{
	public static class Assert
	{
		public static void IsNotNull(object value)
		{
			IsNotNull(value, null);
		}

		public static void IsNotNull(object value, string message)
		{
			// Engine objects that were destroyed compare equal to null through their own operator.
			if (value == null || (value is UnityEngine.Object unityObject && unityObject == null))
			{
				throw new InvalidOperationException("Assert hit! Unexpected null value" + (message != null ? ": " + message : "."));
			}
		}

		public static void IsEqual(object left, object right)
		{
			IsEqual(left, right, null);
		}

		public static void IsEqual(object left, object right, string message)
		{
			if (!Equals(left, right))
			{
				throw new InvalidOperationException("Assert hit! Expected '" + right + "' but found '" + left + "'" + (message != null ? ": " + message : "."));
			}
		}
	}

	public static class TypeExtensions
	{
		/// <summary>The base classes of the type, nearest first (the type itself not included).</summary>
		public static IEnumerable<Type> GetParentTypes(this Type type)
		{
			for (var parent = type.BaseType; parent != null; parent = parent.BaseType)
			{
				yield return parent;
			}
		}
	}
}
