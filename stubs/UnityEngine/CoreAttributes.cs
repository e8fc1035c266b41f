// Stand-in for UnityEngine's script attributes: SerializeField, Tooltip, CreateAssetMenu, ExecuteInEditMode,
// HideInInspector, TextArea, Range, RequireComponent, ContextMenu and the PropertyAttribute base.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public partial class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public partial class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public partial class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public abstract partial class PropertyAttribute : Attribute { }

	public partial class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	public partial class TextAreaAttribute : PropertyAttribute
	{
		public readonly int minLines, maxLines;
		public TextAreaAttribute() : this(3, 3) { }
		public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; }
	}

	public partial class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public partial class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }
		public string fileName { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public partial class RequireComponent : Attribute
	{
		/// <summary>
		/// Unity's RequireComponent also has constructors for two and three types (m_Type1,
		/// m_Type2); this stub takes only one.
		/// </summary>
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public partial class ContextMenu : Attribute
	{
		public readonly string menuItem;
		public ContextMenu(string itemName) { menuItem = itemName; }
	}
}
