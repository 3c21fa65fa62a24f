// Stands in for Unity's script attributes.
using System;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute {
		public ContextMenu(string itemName) {
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored: unlike Unity, AddComponent here never adds a required component.
		/// </summary>
		public RequireComponent(Type requiredComponent) {
		}
	}
}
