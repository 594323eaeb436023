/*
 * Supplies a description attribute whose text is read from the resource table under the key
 * "Description_" plus the constructor value, or empty when no such entry exists.
 */
using System;
using System.ComponentModel;

namespace CalleFen.BackOffice.Attributes
{
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class ResDescriptionAttribute : DescriptionAttribute
	{
		public ResDescriptionAttribute(string description) : base(description)
		{
		}

		public override string Description => Resources.ResourceManager.GetString($"Description_{DescriptionValue}") ?? string.Empty;
	}
}
