using System;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Reference to a stored object of type <typeparamref name="T"/>. Two references are equal
	/// when they name the same type and id, so a reference made anew finds the state that the
	/// context keeps under an earlier one.
	/// </summary>
	public sealed class ObjectRef<T> : IObjectRef where T : ObjectBase
	{
		public ObjectRef(Guid id)
		{
			Id = id;
		}

		public Guid Id { get; private set; }

		public Type Type
		{
			get { return typeof(T); }
		}

		public override bool Equals(object obj)
		{
			var other = obj as ObjectRef<T>;
			return other != null && other.Id == Id;
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}
	}
}
