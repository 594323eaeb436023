/*
 * Lets a property grid expand an enum-valued property into one boolean sub-property for each
 * nonzero enum member. Reading a sub-property tests that member's bits in the value. Writing one
 * reads the parent property's current value through the descriptor context, sets or clears the
 * member's bits, and writes the result back to the parent.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using PropertyDescriptorCollection = System.ComponentModel.PropertyDescriptorCollection;

namespace CalleFen.Platform.WinForms.Design
{
	internal sealed class EnumFlagsConverter : ExpandableObjectConverter
	{
		private sealed class EnumValuePropertyDescriptor : TypeConverter.SimplePropertyDescriptor
		{
			private ITypeDescriptorContext context;
			private int flag;

			public EnumValuePropertyDescriptor(ITypeDescriptorContext context, Type enumType, string flagName, int flag)
				: base(enumType, flagName, typeof(bool))
			{
				this.context = context;
				this.flag = flag;
			}

			public override object GetValue(object component)
			{
				// True only when all of the member's bits are set. With flag 6 and value 2, 2 & 6
				// is 2, not 6, so the result is false. Unboxing to int requires an enum whose
				// underlying type is int.
				return (((int)component & this.flag) == this.flag);
			}

			public override void SetValue(object component, object value)
			{
				// The current value is read through the context rather than from the component
				// argument, so the edit applies to the parent property's latest value.
				int comp = (int)this.context.PropertyDescriptor.GetValue(this.context.Instance);
				if ((bool)value == true)
					comp |= this.flag;
				else
					comp &= ~this.flag;
				this.context.PropertyDescriptor.SetValue(this.context.Instance, comp);
			}
		} 

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);

			if (value != null)
			{
				Type type = value.GetType();
				if (type.IsEnum == true)
				{
					Array values = Enum.GetValues(type);
					string[] names = Enum.GetNames(type);
					List<PropertyDescriptor> descriptors = new List<PropertyDescriptor>(values.Length);
					for (int i = 0; i < values.Length; i++)
					{
						int flag = (int)values.GetValue(i);
						// Zero members are skipped because value & 0 equals 0 for every value, so
						// such a member would always read true and could never be cleared.
						if (flag == 0)
							continue;
						descriptors.Add(new EnumValuePropertyDescriptor(context, type, names[i], flag));
					}

					return new PropertyDescriptorCollection(descriptors.ToArray(), true);
				}
			}

			return properties;
		}
	}
}
