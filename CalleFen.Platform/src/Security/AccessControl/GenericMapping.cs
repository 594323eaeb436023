/*
 * Value type holding four access masks, with field-by-field equality and matching == and !=
 * operators.
 */
using System;

namespace CalleFen.Platform.Security.AccessControl
{
	public struct GenericMapping : IEquatable<GenericMapping>
	{
		public int GenericRead;
		public int GenericWrite;
		public int GenericExecute;
		public int GenericAll;

		public override int GetHashCode()
		{
			// XOR lets equal masks cancel, so the values 1, 1, 2, 2 hash to 0; equal mappings
			// still always get equal hashes.
			return this.GenericAll ^ this.GenericExecute ^ this.GenericRead ^ this.GenericWrite;
		}

		public override bool Equals(object obj)
		{
			return (obj is GenericMapping) ? this.Equals((GenericMapping)obj) : false;
		}

		public bool Equals(GenericMapping other)
		{
			return this.GenericAll == other.GenericAll
				&& this.GenericExecute == other.GenericExecute
				&& this.GenericRead == other.GenericRead
				&& this.GenericWrite == other.GenericWrite;
		}

		public static bool operator ==(GenericMapping left, GenericMapping right)
		{
			return left.Equals(right);
		}
		public static bool operator !=(GenericMapping left, GenericMapping right)
		{
			return !left.Equals(right);
		}
	}
}
