/*
 * Groups the layout settings for one card kind: the KindsCardKind they apply to, plus collections
 * of layouts, properties and design trees. All values sit in the object's property store under the
 * registered keys. The three collections have getters only, so callers change them by editing the
 * returned collection, while CardKind can be reassigned.
 */
using System.Runtime.CompilerServices;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class LayoutsCardKindSettings : ObjectBase
	{
		internal LayoutsCardKindSettings()
		{
		}

		internal LayoutsCardKindSettings(ObjectInitializationData data) : base(data)
		{
		}

		public KindsCardKind CardKind
		{
			get
			{
				return (KindsCardKind)this.GetValue(LayoutsCardKindSettings.CardKindProperty);
			}
			set
			{
				this.SetValue(LayoutsCardKindSettings.CardKindProperty, value);
			}
		}

		public ObjectCollection<LayoutsLayout> LayoutItems
		{
			get
			{
				// LayoutItems reads the key registered under the name Layouts, so the property
				// name and the registered name differ.
				return (ObjectCollection<LayoutsLayout>)this.GetValue(LayoutsCardKindSettings.LayoutsProperty);
			}
		}

		public ObjectCollection<LayoutsProperty> Properties
		{
			get
			{
				return (ObjectCollection<LayoutsProperty>)this.GetValue(LayoutsCardKindSettings.PropertiesProperty);
			}
		}

		public ObjectCollection<LayoutsDesignTree> DesignTrees
		{
			get
			{
				return (ObjectCollection<LayoutsDesignTree>)this.GetValue(LayoutsCardKindSettings.DesignTreesProperty);
			}
		}

		/// <summary>
		/// The static readonly keys are registered once, with this class as owner type.
		/// </summary>
		public static readonly ObjectProperty CardKindProperty = ObjectProperty.Register("CardKind", typeof(KindsCardKind), typeof(LayoutsCardKindSettings));

		public static readonly ObjectProperty LayoutsProperty = ObjectProperty.Register("Layouts", typeof(ObjectCollection<LayoutsLayout>), typeof(LayoutsCardKindSettings));

		public static readonly ObjectProperty PropertiesProperty = ObjectProperty.Register("Properties", typeof(ObjectCollection<LayoutsProperty>), typeof(LayoutsCardKindSettings));

		public static readonly ObjectProperty DesignTreesProperty = ObjectProperty.Register("DesignTrees", typeof(ObjectCollection<LayoutsDesignTree>), typeof(LayoutsCardKindSettings));
	}
}
