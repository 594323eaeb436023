using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.StorageServer.View
{
	/// <summary>
	/// Фабрика для выбора типа курсора
	/// </summary>
	internal sealed class ViewRequestFactory
	{
		private readonly bool useKeySetCursor;

		public ViewRequestFactory(bool useKeySetCursor)
		{
			this.useKeySetCursor = useKeySetCursor;
		}

		/// <summary>
		/// Создание представления в зависимости от заданного в конфиге режима
		/// </summary>
		public IViewRequest Create()
		{
			if (useKeySetCursor)
				return new ViewKeySetRequest();
			return new ViewStaticRequest();
		}

		/// <summary>
		/// Создание представления в зависимости от переданного типа
		/// </summary>
		public IViewRequest Create(ViewReadRequestCursorType cursorType)
		{
			// An explicit KeySet request always gets a keyset cursor; Auto and FORWARD follow the
			// configured mode, as ViewParameters reads them; Static gets a static cursor.
			if ((useKeySetCursor && (cursorType == ViewReadRequestCursorType.Auto || cursorType == ViewReadRequestCursorType.FORWARD))
			    || cursorType == ViewReadRequestCursorType.KeySet)
				return new ViewKeySetRequest();
			return new ViewStaticRequest();
		}
	}
}
