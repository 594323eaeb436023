/*
 * Describes a record whose twelve values are not kept in fields but in a per-instance store in
 * ObjectBase, reached through ObjectProperty descriptors. The static constructor registers one
 * descriptor per value, giving its name, value type and owning type. Each property then reads with
 * GetValue and a cast, and writes with SetValue, passing its own descriptor. Two parallel groups
 * of integer layout values exist: Left, Top, Width, Height and Page, and their Ch-prefixed
 * counterparts.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	using CalleFen.Platform.ObjectModel;

	public class StaffTabSection : ObjectBase
	{
		/// <summary>
		/// These descriptor fields are public and not readonly, so any code can reassign them; the
		/// accessors below always read them at call time.
		/// </summary>
		public static CalleFen.Platform.ObjectModel.ObjectProperty SectionNameProperty;
		public static CalleFen.Platform.ObjectModel.ObjectProperty IsTableProperty;
		public static CalleFen.Platform.ObjectModel.ObjectProperty LeftProperty;
		public static CalleFen.Platform.ObjectModel.ObjectProperty TopProperty;
		public static CalleFen.Platform.ObjectModel.ObjectProperty WidthProperty;
		public static CalleFen.Platform.ObjectModel.ObjectProperty HeightProperty;
		public static CalleFen.Platform.ObjectModel.ObjectProperty PageProperty;
		public static CalleFen.Platform.ObjectModel.ObjectProperty ChLeftProperty;
		public static CalleFen.Platform.ObjectModel.ObjectProperty ChTopProperty;
		public static CalleFen.Platform.ObjectModel.ObjectProperty ChWidthProperty;
		public static CalleFen.Platform.ObjectModel.ObjectProperty ChHeightProperty;
		public static CalleFen.Platform.ObjectModel.ObjectProperty ChPageProperty;

		/// <summary>
		/// The runtime runs this once, before the first instance is made or a static member is
		/// used, so every descriptor is assigned before any accessor can pass it to GetValue or
		/// SetValue.
		/// </summary>
		static StaffTabSection()
		{
			// The type given here must match the cast in the matching getter, since the getter
			// casts whatever GetValue returns.
			SectionNameProperty = CalleFen.Platform.ObjectModel.ObjectProperty.Register("SectionName", typeof(string), typeof(StaffTabSection));
			IsTableProperty = CalleFen.Platform.ObjectModel.ObjectProperty.Register("IsTable", typeof(bool), typeof(StaffTabSection));
			LeftProperty = CalleFen.Platform.ObjectModel.ObjectProperty.Register("Left", typeof(int), typeof(StaffTabSection));
			TopProperty = CalleFen.Platform.ObjectModel.ObjectProperty.Register("Top", typeof(int), typeof(StaffTabSection));
			WidthProperty = CalleFen.Platform.ObjectModel.ObjectProperty.Register("Width", typeof(int), typeof(StaffTabSection));
			HeightProperty = CalleFen.Platform.ObjectModel.ObjectProperty.Register("Height", typeof(int), typeof(StaffTabSection));
			PageProperty = CalleFen.Platform.ObjectModel.ObjectProperty.Register("Page", typeof(int), typeof(StaffTabSection));
			ChLeftProperty = CalleFen.Platform.ObjectModel.ObjectProperty.Register("ChLeft", typeof(int), typeof(StaffTabSection));
			ChTopProperty = CalleFen.Platform.ObjectModel.ObjectProperty.Register("ChTop", typeof(int), typeof(StaffTabSection));
			ChWidthProperty = CalleFen.Platform.ObjectModel.ObjectProperty.Register("ChWidth", typeof(int), typeof(StaffTabSection));
			ChHeightProperty = CalleFen.Platform.ObjectModel.ObjectProperty.Register("ChHeight", typeof(int), typeof(StaffTabSection));
			ChPageProperty = CalleFen.Platform.ObjectModel.ObjectProperty.Register("ChPage", typeof(int), typeof(StaffTabSection));
		}

		/// <summary>
		/// Both constructors are internal, so only code in this assembly can create instances.
		/// </summary>
		internal StaffTabSection() : base()
		{
		}

		/// <summary>
		/// Hands the initialization data to ObjectBase unchanged; this class adds no setup of its
		/// own.
		/// </summary>
		internal StaffTabSection(CalleFen.Platform.ObjectModel.ObjectInitializationData data) : base(data)
		{
		}

		public string SectionName
		{
			get
			{
				// A reference cast, so a null stored value comes back as null instead of throwing.
				return ((string)(this.GetValue(StaffTabSection.SectionNameProperty)));
			}

			set
			{
				this.SetValue(StaffTabSection.SectionNameProperty, value);
			}
		}

		public bool IsTable
		{
			get
			{
				// This unboxes to bool; a null or non-bool stored value would throw an exception
				// here instead of returning false.
				return ((bool)(this.GetValue(StaffTabSection.IsTableProperty)));
			}

			set
			{
				this.SetValue(StaffTabSection.IsTableProperty, value);
			}
		}

		public int Left
		{
			get
			{
				// Unboxes to int; the same rule applies to every integer getter in this class.
				return ((int)(this.GetValue(StaffTabSection.LeftProperty)));
			}

			set
			{
				this.SetValue(StaffTabSection.LeftProperty, value);
			}
		}

		public int Top
		{
			get
			{
				return ((int)(this.GetValue(StaffTabSection.TopProperty)));
			}

			set
			{
				this.SetValue(StaffTabSection.TopProperty, value);
			}
		}

		public int Width
		{
			get
			{
				return ((int)(this.GetValue(StaffTabSection.WidthProperty)));
			}

			set
			{
				this.SetValue(StaffTabSection.WidthProperty, value);
			}
		}

		public int Height
		{
			get
			{
				return ((int)(this.GetValue(StaffTabSection.HeightProperty)));
			}

			set
			{
				this.SetValue(StaffTabSection.HeightProperty, value);
			}
		}

		public int Page
		{
			get
			{
				return ((int)(this.GetValue(StaffTabSection.PageProperty)));
			}

			set
			{
				this.SetValue(StaffTabSection.PageProperty, value);
			}
		}

		/// <summary>
		/// The Ch group mirrors the first group one for one, with its own descriptors, so each Ch
		/// value is set independently of its counterpart.
		/// </summary>
		public int ChLeft
		{
			get
			{
				return ((int)(this.GetValue(StaffTabSection.ChLeftProperty)));
			}

			set
			{
				this.SetValue(StaffTabSection.ChLeftProperty, value);
			}
		}

		public int ChTop
		{
			get
			{
				return ((int)(this.GetValue(StaffTabSection.ChTopProperty)));
			}

			set
			{
				this.SetValue(StaffTabSection.ChTopProperty, value);
			}
		}

		public int ChWidth
		{
			get
			{
				return ((int)(this.GetValue(StaffTabSection.ChWidthProperty)));
			}

			set
			{
				this.SetValue(StaffTabSection.ChWidthProperty, value);
			}
		}

		public int ChHeight
		{
			get
			{
				return ((int)(this.GetValue(StaffTabSection.ChHeightProperty)));
			}

			set
			{
				this.SetValue(StaffTabSection.ChHeightProperty, value);
			}
		}

		public int ChPage
		{
			get
			{
				return ((int)(this.GetValue(StaffTabSection.ChPageProperty)));
			}

			set
			{
				// The value is boxed as an int and handed to the base store under ChPageProperty,
				// as with every setter above.
				this.SetValue(StaffTabSection.ChPageProperty, value);
			}
		}
	}
}
