namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	/// <summary>
	/// A combo-box entry: the value and the text shown for it. Lists bind it with ValueMember
	/// "Data" and DisplayMember "Caption" or "Name", which both give the text.
	/// </summary>
	internal sealed class ComboItem<T>
	{
		public ComboItem(T data, string caption)
		{
			Data = data;
			Caption = caption;
		}

		public T Data { get; private set; }

		public string Caption { get; private set; }

		public string Name
		{
			get { return Caption; }
		}

		public override string ToString()
		{
			return Caption;
		}
	}
}
