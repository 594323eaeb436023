namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Определяет, как поступать с дочерними заданиями   
	/// </summary>
	public enum TaskAutoCompletionType
	{
		/// <summary>
		/// Не завершать		
		/// </summary>
		NotComplete = 0,
		/// <summary>
		/// После завершения всеми дочерними заданиями
		/// </summary>
		AfterCompletionAllChildren = 1,
		/// <summary>
		/// После завершения любым дочерним заданием      
		/// </summary>
		AfterCompletionAnyChildren = 2
	}

	/// <summary>
	/// Values are stored as numbers; keep them fixed.
	/// </summary>
	public enum AttachmentEditMode
	{
		Readonly         = 0,
		Editing          = 1
	}

	public enum ChildTaskKindType
	{
		ParentTaskKind = 0,
		AnyKind = 1,
		KindFromList = 2
	}
}
