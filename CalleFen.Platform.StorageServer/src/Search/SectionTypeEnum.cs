namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Kinds of sections; the values 1 to 4 mark the system sections.
	/// </summary>
	internal enum SectionTypeEnum
	{
		Regular		= 0,
		System		= 1,	//системное поле / справочное / название карточки
		SystemDate	= 2,	//системное дата / время
		Topics		= 3,	//папка карточки
		UserRead	= 4		//информация о прочтении/пометки на карточке
	}
}
