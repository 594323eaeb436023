using System;
using System.Drawing;
using System.Windows.Forms;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;
using CalleFen.Platform.Cards.Session.ObjectModel;

namespace CalleFen.Platform.Settings.Common.AddIn
{
	/// <summary>
	/// Узел настроек сканера.
	/// </summary>
	sealed class ScannerSettingsNode : ExtensionNode, IPropertyObjectHolder
	{
		/// <summary>
		/// Инициализация узла.
		/// </summary>
		/// <param name="extension">Реализация расширений типов карточек на сервере.</param>
		/// <param name="nodeName">Тип настройки.</param>
		public ScannerSettingsNode(Extension extension, string nodeName) : base(extension, nodeName)
		{
			// Settings are read once from the setting group named by nodeName. Later changes reach
			// the page only through RefreshControls.
			group = extension.ExtensionInfo.SettingGroups.GetGroup(nodeName);
			settings = new ScannerSettings(group);
			settings.Deserialize();
		}

		/// <summary>
		/// интерфейс IPropertyObjectHolder.
		/// </summary>
		public PropertyObject PropertyObject
		{
			get { return settings; }
		}

		/// <summary>
		/// Имя узла.
		/// </summary>
		public override string Text
		{
			get { return Resources.Name_ScannerSettings; }
		}

		/// <summary>
		/// All-Tasks.Description.
		/// </summary>
		public override string TooltipText
		{
			get { return Resources.Description_ScannerSettings; }
		}

		/// <summary>
		/// All-Tasks.Icon.
		/// </summary>
		public override Image SmallImage
		{
			get { return Resources.ScannerSettingsNodeSmall; }
		}

		/// <summary>
		/// Иконка в окне конфигурации.
		/// </summary>
		public override Image LargeImage
		{
			get { return Resources.ScannerSettingsNode; }
		}

		/// <summary>
		/// Создание страницы настроек.
		/// </summary>
		/// <returns>Страница.</returns>
		protected override ExtensionPage CreatePage()
		{
			// The page is kept so task clicks can sync it. It stays null until the page is first
			// created.
			settingsPage = new ScannerSettingsPage(settings);
			return settingsPage;
		}

		/// <summary>
		/// Формирование списка задач.
		/// </summary>
		/// <returns>Список задач.</returns>
		protected override TaskItem[] CreateTasks()
		{
            TaskAction advancedSettingTask = new TaskAction(Resources.NodeTask_Advanced, Resources.NodeTask_Advanced, TaskItemClick)
            {
                Image = Resources.AdvancedSettings
            };
            return new TaskItem[] { advancedSettingTask };
		}

		/// <summary>
		/// Обработка кликов по задачам слева.
		/// </summary>
		private void TaskItemClick(object sender, EventArgs e)
		{
			// Page edits are pushed into settings before the dialog opens. If the page rejects
			// them, no dialog is shown.
			if (settingsPage != null && !settingsPage.UpdateControls())
				return;
			ITaskService taskService = (ITaskService)GetService(typeof(ITaskService));
			if (taskService.ShowPageDialog(this, typeof(ExtensionPropertyPage)) == DialogResult.OK)
			{
				// Only after OK is the page reloaded from the settings the dialog changed. Cancel
				// leaves the page untouched.
				if (settingsPage != null)
					settingsPage.RefreshControls();
				((CommonExtension)Extension).CloseMessageRequired = true;
			}
		}

		SettingGroup group;
		ScannerSettings settings;
		ScannerSettingsPage settingsPage;
	}
}
