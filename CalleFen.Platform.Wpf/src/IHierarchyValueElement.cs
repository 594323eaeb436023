/*
 * Adds a settable untyped value and an enum that tags its kind.
 */
namespace CalleFen.Platform.Wpf
{
	public enum ValueType
	{
		String,
		Integer,
		Boolean
	}

	public interface IHierarchyValueElement : IHierarchyElement
	{
		object Value { get; set; }

		ValueType ValueType { get; }
	}
}
