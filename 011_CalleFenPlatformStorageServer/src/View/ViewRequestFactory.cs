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
			// An explicit KeySet request always gets a keyset cursor; Auto follows the configured
			// mode; any other value falls back to static.
			if ((useKeySetCursor && cursorType == ViewReadRequestCursorType.Auto)
			    || cursorType == ViewReadRequestCursorType.KeySet)
				return new ViewKeySetRequest();
			return new ViewStaticRequest();
		}
	}
}
