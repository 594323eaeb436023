using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;
using System.Diagnostics;
using static CalleFen.Platform.Interop.NativeMethods;

namespace CalleFen.Platform.Wpf
{
	/// <summary>
	/// Обеспечивает информацию о библиотеке, используемой пользовательским интерфейсом
	/// клиентского рабочего места карточки CalleFen, для получения различной информации о свойствах библиотеки. 
	/// </summary>
	[Guid("5555AAC3-3EE4-4639-AA9D-1128D4A61617")]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(ICardLibraryInfo))]
	[ClassInterface(ClassInterfaceType.None)]
	[ToolboxItem(false)]
	public class CardLibrary : Component, ICardLibraryInfo, ICardLibraryInfo2
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="CardLibrary"/> со значениями по умолчанию.
		/// </summary>
		public CardLibrary()
		{
		}

		#region ICardLibraryInfo members

		/// <summary>
		/// Возвращает версию файла.
		/// </summary>
		/// <returns>
		/// Версия файла.
		/// </returns>
		public virtual Version GetFileVersion()
		{
			string path = new Uri(this.GetType().Assembly.CodeBase).AbsolutePath;
			return new Version(FileVersionInfo.GetVersionInfo(Uri.UnescapeDataString(path)).FileVersion);
		}

		/// <summary>
		/// Возвращает версию.
		/// </summary>
		/// <returns>
		/// Версия.
		/// </returns>
		public virtual Version GetVersion()
		{
			Version fileVersion = GetFileVersion();
			int build = 0;
			try
			{
				build = GetLibraryVersion();
			}
			catch (NotSupportedException)
			{
			}
			catch (Exception error)
			{
				Tracing.Trace.TraceError("Unable to get library '" + this.GetType().FullName + "' version.", error);
			}

			return new Version(fileVersion.Major, fileVersion.Minor, build);
		}
		
		int ICardLibraryInfo.Version
		{
			get { return this.GetVersion().Build; }
		}

		/// <summary>
		/// Возвращает иконку подключаемой библиотеки к ярлыкам карточек, которые устанавливает подключаемая библиотека.
		/// </summary>
		/// <returns>
		/// Иконка подключаемой библиотеки.
		/// </returns>
		public virtual Icon GetIcon()
		{
			return Resources.Icon_CardLibrary;
		}

		object ICardLibraryInfo.Icon
		{
			get { return ConvertHelper.GetIconBytes(this.GetIcon()); }
		}

		/// <summary>
		/// Возвращает иконку типа карточки.
		/// </summary>
		/// <param name="cardTypeId">
		/// Уникальный идентификатор типа карточки.
		/// </param>
		/// <returns>
		/// Иконка, используемая для представления типа карточки в папке "Типы карточек" или ярлыке карточки.
		/// Размер иконки должен обязательно быть 16 на 16 пикселей. Если получен пустой объект <see cref="Icon"/>,
		/// для представления иконки будет использоваться системная иконка.
		/// </returns>
		public virtual Icon GetCardIcon(Guid cardTypeId)
		{
			return Resources.Icon_CardType;
		}

		object ICardLibraryInfo.GetCardTypeIcon(string cardTypeId)
		{
			return ConvertHelper.GetIconBytes(this.GetCardIcon(ConvertHelper.StringToGuid(cardTypeId)));
		}

		/// <summary>
		/// Возвращает определение печатного представления типа карточки способом, определённым пользователем.
		/// </summary>
		/// <param name="cardTypeId">
		/// Уникальный идентификатор типа карточки.
		/// </param>
		/// <returns>
		/// Печатное представление типа карточки.
		/// </returns>
		/// <remarks>
		/// Метод <see cref="CardLibrary.GetCardDefinition"/> может быть использован для возвращения дополнительной
		/// информации о пользовательском типе карточек. Пример определения
		/// печатного представления типа карточки способом, определённым пользователем, приведен ниже:
		/// <code>
		/// public override string GetCardDefinition(Guid cardTypeId)
		/// {
		/// 	String definition = String.Empty;
		/// 	if (cardTypeId == MyCustomCardID)
		/// 	{
		/// 		definition = "&lt;Custom&gt;&lt;MyCustomContent /&gt;&lt;/Custom&gt;";
		/// 	}
		/// 	return definition;
		/// }
		/// </code>
		/// </remarks>
		/// <seealso cref="GetCardIcon"/>
		public virtual string GetCardDefinition(Guid cardTypeId)
		{
			throw Error.NotSupported();
		}

		string ICardLibraryInfo.GetCardTypeDefinition(string cardTypeId)
		{
			return this.GetCardDefinition(ConvertHelper.StringToGuid(cardTypeId));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Возвращает определение библиотеки карточек, записанное в ее атрибутах ресурсов, необходимых библиотеке.
		/// </summary>
		/// <returns>
		/// Определение библиотеки карточек, записанное в ее атрибутах ресурсов.
		/// </returns>
		protected virtual string GetLibraryDefinition()
		{
			throw Error.NotSupported();
		}
		#endregion

		#region Private methods

		private int GetLibraryVersion()
		{
			string def = GetLibraryDefinition();

			XmlDocument file = new XmlDocument();
			file.XmlResolver = null;
			file.LoadXml(def);

			string buildStr = file.DocumentElement.GetAttribute("Version");
			int build = 0;
			int.TryParse(buildStr, out build);

			return build;
		}

		#endregion

		#region ICardLibraryInfo2 members

		int ICardLibraryInfo2.BuildVersion
		{
			get { return this.GetFileVersion().Build; }
		}

		object ICardLibraryInfo2.Icon
		{
			get { return ((ICardLibraryInfo)this).Icon; }
		}

		object ICardLibraryInfo2.GetCardTypeIcon(string cardTypeID)
		{
			return ((ICardLibraryInfo)this).GetCardTypeIcon(cardTypeID);
		}

		string ICardLibraryInfo2.GetCardTypeDefinition(string cardTypeID)
		{
			return ((ICardLibraryInfo)this).GetCardTypeDefinition(cardTypeID);
		}

		int ICardLibraryInfo2.Version
		{
			get { return ((ICardLibraryInfo)this).Version; }
		}

		#endregion
	}
}
