/*
 * Creates a CardDataSource from the toolbox only after its settings wizard closes with OK. On
 * cancel an empty array comes back, and nothing is added to the host.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	/// <summary>
	/// Элемент Toolbox для CardDataSource: новый источник настраивается мастером и попадает на форму
	/// только после OK.
	/// </summary>
	[Serializable]
	internal sealed class CardDataSourceToolboxItem : System.Drawing.Design.ToolboxItem
	{
		/// <summary>
		/// Used when a serialized toolbox item is read back; Deserialize restores the base
		/// ToolboxItem state.
		/// </summary>
		private CardDataSourceToolboxItem(SerializationInfo info, StreamingContext context)
		{
			Deserialize(info, context);
		}

		public CardDataSourceToolboxItem()
			: base(typeof(CardDataSource))
		{
		}

		protected override IComponent[] CreateComponentsCore(IDesignerHost host)
		{
			CardDataSource dataSource = new CardDataSource();
			using (CardDataSourceWizardForm form = new CardDataSourceWizardForm(dataSource, host.Container))
			{
				if (form.ShowDialog() != DialogResult.OK)
					return new IComponent[0];
			}
			// The component is added to the container only after the wizard, so a cancelled
			// component never gets a site.
			host.Container.Add(dataSource);
			return new IComponent[] { dataSource };
		}
	}
}
