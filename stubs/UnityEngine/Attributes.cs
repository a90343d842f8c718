// Stands in for Unity's engine (UnityEngine): the attributes the scripts carry for the editor.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}
}

namespace UnityEngine
{
	// Marks a component that only run-time code adds (tweens and the like): the placeholder rule (c)
	// never adds it, since the game tests its absence.
	[AttributeUsage(AttributeTargets.Class)]
	internal sealed class NoPlaceholderAttribute : Attribute { }
}
