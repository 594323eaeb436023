using System;

using CalleFen.BackOffice.Attributes;
using CalleFen.Workflow.Enums;
using CalleFen.Workflow.Attributes;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Управляет штрих-кодами.
	/// </summary>
	[WorkflowVisible(WorkflowVisibility.Code)]
	[ResDescription("IBarcodeService"), ResName("IBarcodeService")]
	public interface IBarcodeService
	{
		/// <summary>
		/// Заполняет штрих-код карточки.
		/// </summary>
		/// <remarks>
		/// <para>Сложение компонентов штрих-кода выделяется в отдельную функцию по следующим причинам:</para>
		/// <list type="bullet">
		/// <item>Компоненты штрих-кода для документов и задач отличаются, но записываются в одно место:
		/// КартотекаТО.Код = ШтрихКод_НомерТО + ШтрихКод_ТипТО + ШтрихКод_Префикс + ШтрихКод_Номер;</item>
		/// <item>Компоненты различны не только для задач и документов, но и для разных документов, например: документ и обращение;</item>
		/// <item>Функция реестра, которая заполняет штрих-код, может перегружаться в будущих версиях, разработчики не ограничены фиксированным
		/// набором компонентов.</item>
		/// </list>
		/// </remarks>
		/// <param name="document">Карточка, для которой будет создан штрих-код.</param>
		[WorkflowVisible(WorkflowVisibility.Code)]
		[ResDescription("BarcodeService_GenerateBarcode"), ResName("BarcodeService_GenerateBarcode")]
		[return: ResDescription("BarcodeService_GenerateBarcode_String"), ResName("BarcodeService_GenerateBarcode_String")]
		string GenerateBarcode([ResDescription("BarcodeService_GenerateBarcode_Document"), ResName("BarcodeService_GenerateBarcode_Document")] Document document);

		/// <summary>
		/// Заполняет штрих-код карточки.
		/// </summary>
		/// <remarks>
		/// <para>Сложение компонентов штрих-кода выделяется в отдельную функцию по следующим причинам:</para>
		/// <list type="bullet">
		/// <item>Компоненты штрих-кода для документов и задач отличаются, но записываются в одно место:
		/// КартотекаТО.Код = ШтрихКод_НомерТО + ШтрихКод_ТипТО + ШтрихКод_Префикс + ШтрихКод_Номер;</item>
		/// <item>Компоненты различны не только для задач и документов, но и для разных документов, например: документ и обращение;</item>
		/// <item>Функция реестра, которая заполняет штрих-код, может перегружаться в будущих версиях, разработчики не ограничены фиксированным
		/// набором компонентов.</item>
		/// </list>
		/// </remarks>
		/// <param name="document">Карточка, для которой будет создан штрих-код.</param>
		/// <param name="documentDate">Дата документа.</param>
		[WorkflowVisible(WorkflowVisibility.Code)]
		[ResDescription("BarcodeService_GenerateBarcodeByDate"), ResName("BarcodeService_GenerateBarcodeByDate")]
		[return: ResDescription("BarcodeService_GenerateBarcode_String"), ResName("BarcodeService_GenerateBarcode_String")]
		string GenerateBarcode([ResDescription("BarcodeService_GenerateBarcode_Document"), ResName("BarcodeService_GenerateBarcode_Document")] Document document,
			[ResDescription("BarcodeService_GenerateBarcode_DocumentDate"), ResName("BarcodeService_GenerateBarcode_DocumentDate")] DateTime documentDate);

		/// <summary>
		/// Изменяет штрих-код карточки.
		/// </summary>
		/// <param name="document">Карточка документа, на которой изменяется штрих-код.</param>
		/// <param name="newBarcode">Новое значение штрихкода.</param>
		/// <remarks>Штрих-код в случаем изменения пересоздается в соответствии с
		/// настройками системы и штриха документа.</remarks>
		/// <exception cref="ArgumentException">Новый штрих-код не переданной карточки документа не уникален.</exception>
		[WorkflowVisible(WorkflowVisibility.Code)]
		[ResDescription("BarcodeService_ChangeBarcode"), ResName("BarcodeService_ChangeBarcode")]
		void ChangeBarcode([ResDescription("BarcodeService_ChangeBarcode_Document"), ResName("BarcodeService_ChangeBarcode_Document")] Document document,
			[ResDescription("BarcodeService_ChangeBarcode_NewBarсode"), ResName("BarcodeService_ChangeBarcode_NewBarсode")] string newBarcode);

		/// <summary>
		/// Returns the barcode print settings that apply to the given employee for the given card
		/// kind. The result is a collection, so a caller may receive several settings to choose
		/// from before printing.
		/// </summary>
		BarcodePrintSettingsCollection GetBarcodePrintSettings(StaffEmployee employee, KindsCardKind cardKind);

		/// <summary>
		/// Prints the barcode of the document using one of the print settings and the printer
		/// settings from System.Drawing.Printing. The barcode is the one already stored on the
		/// document, so GenerateBarcode or ChangeBarcode should run first if the value may be
		/// stale.
		/// </summary>
		void PrintBarcode(Document document, BarcodePrintSettings settings, System.Drawing.Printing.PrinterSettings printerSettings);
	}
}
