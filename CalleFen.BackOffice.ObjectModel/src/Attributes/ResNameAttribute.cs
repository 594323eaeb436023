/*
 * Supplies a description attribute whose text is read from the resource table under the key
 * "Name_" plus the constructor value, or empty when missing.
 */
using System;
using System.ComponentModel;

namespace CalleFen.BackOffice.Attributes
{
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class ResNameAttribute : DescriptionAttribute
	{
		public ResNameAttribute(string name) : base(name)
		{
		}

		public override string Description => Resources.ResourceManager.GetString($"Name_{DescriptionValue}") ?? string.Empty;
	}
}
