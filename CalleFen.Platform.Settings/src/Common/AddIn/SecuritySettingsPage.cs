/*
 * Shows the discrete group rights flag of a SecuritySettings object as a pair of radio buttons and
 * saves it on apply. Each button's CheckedChanged handler writes its fixed value into the settings
 * at once, so the object already holds the edit when ApplyChanges serializes it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;

namespace CalleFen.Platform.Settings.Common.AddIn
{
	/// <summary>
	/// Страница параметров безопасности.
	/// </summary>
	public class SecuritySettingsPage : ExtensionPage
	{
		/// <summary>
		/// Параметры безопасности.
		/// </summary>
		private readonly SecuritySettings settings;

		/// <summary>
		/// Контейнер компонентов.
		/// </summary>
		private IContainer components;

		private TableLayoutPanel tableLayoutPanel;
		private RadioButton rbEnable;
		private RadioButton rbDisable;
		private Label lblSettingName;

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="settings">Параметры безопасности.</param>
		public SecuritySettingsPage(SecuritySettings settings)
		{
			InitializeComponent();
			this.settings = settings;
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="container">Контейнер для страницы настроек.</param>
		/// <param name="settings">Параметры безопасности.</param>
		public SecuritySettingsPage(IContainer container, SecuritySettings settings) : this(settings)
		{
			// Adding the page to the container ties its disposal to that container's disposal.
			container.Add(this);
		}

		protected override void Initialize(ExtensionNode extensionNode)
		{
			base.Initialize(extensionNode);
			// Checking a button here fires the CheckedChanged handlers, which write the loaded
			// value back into the same settings object.
			RefreshUi();
		}

		private void RefreshUi()
		{
			if (settings.DiscreteGroupRights)
			{
				rbEnable.Checked = true;
				return;
			}

			rbDisable.Checked = true;
		}

		protected override bool ApplyChanges()
		{
			base.ApplyChanges();
			settings.Serialize();
			return true;
		}

		/// <summary>
		/// Both handlers run on any change of Checked, including being cleared, and neither reads
		/// Checked; the value left in the settings is the one written by the handler that ran last.
		/// </summary>
		private void RbDisableOnCheckedChanged(object sender, EventArgs e)
		{
			settings.DiscreteGroupRights = false;
		}

		private void RbEnableOnCheckedChanged(object sender, EventArgs e)
		{
			settings.DiscreteGroupRights = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Создание элементов управления страницы.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(SecuritySettingsPage));
			tableLayoutPanel = new TableLayoutPanel();
			lblSettingName = new Label();
			rbDisable = new RadioButton();
			rbEnable = new RadioButton();
			SuspendLayout();

			// rbDisable
			resources.ApplyResources(rbDisable, "rbDisable");
			rbDisable.CheckedChanged += RbDisableOnCheckedChanged;

			// rbEnable
			resources.ApplyResources(rbEnable, "rbEnable");
			rbEnable.CheckedChanged += RbEnableOnCheckedChanged;

			// lblSettingName
			resources.ApplyResources(lblSettingName, "lblSettingName");

			// tableLayoutPanel
			resources.ApplyResources(tableLayoutPanel, "tableLayoutPanel");
			tableLayoutPanel.RowCount = 4;
			tableLayoutPanel.Controls.Add(lblSettingName);
			tableLayoutPanel.Controls.Add(rbDisable);
			tableLayoutPanel.Controls.Add(rbEnable);

			// SecuritySettingsPage
			Controls.Add(tableLayoutPanel);
			ResumeLayout(false);
		}
	}
}
