/*
 * Pairs a LayoutsLayout with an int priority, both kept in the object's property store.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class LayoutsNodeLayout : ObjectBase
	{
		internal LayoutsNodeLayout()
		{
		}

		internal LayoutsNodeLayout(ObjectInitializationData data) : base(data)
		{
		}


		public LayoutsLayout Layout
		{
			get
			{
				// The key is named LayoutIdProperty, but it is registered as Layout with type
				// LayoutsLayout, so the store holds the layout object itself, not an id.
				return (LayoutsLayout)this.GetValue(LayoutsNodeLayout.LayoutIdProperty);
			}
			set
			{
				this.SetValue(LayoutsNodeLayout.LayoutIdProperty, value);
			}
		}

		public int Priority
		{
			get
			{
				return (int)this.GetValue(LayoutsNodeLayout.PriorityProperty);
			}
			set
			{
				this.SetValue(LayoutsNodeLayout.PriorityProperty, value);
			}
		}

		public static readonly ObjectProperty LayoutIdProperty = ObjectProperty.Register("Layout", typeof(LayoutsLayout), typeof(LayoutsNodeLayout));

		public static readonly ObjectProperty PriorityProperty = ObjectProperty.Register("Priority", typeof(int), typeof(LayoutsNodeLayout));
	}
}
