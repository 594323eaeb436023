using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.ViewModel;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	/// <summary>
	/// Edits a data item of a card's virtual field in a DataItemControl and writes the virtual
	/// field's definition back to the card.
	/// </summary>
	internal sealed class DataItemEditorControl : EditorControl
	{
		/// <summary>
		/// The alias the view generator gives the section that the virtual field belongs to.
		/// </summary>
		private const string MainSectionAlias = "Main";

		private readonly CardVirtualField cardVirtualField;
		private readonly VirtualField virtualField;
		private readonly DataItemControl ctlDataItem;

		public DataItemEditorControl(CardVirtualField cardVirtualField, VirtualField virtualField)
		{
			if (cardVirtualField == null)
				throw Error.ArgumentNull("cardVirtualField");
			if (virtualField == null)
				throw Error.ArgumentNull("virtualField");

			this.cardVirtualField = cardVirtualField;
			this.virtualField = virtualField;

			ctlDataItem = new DataItemControl();
			ctlDataItem.Dock = DockStyle.Fill;
			ctlDataItem.Name = "ctlDataItem";
			ctlDataItem.DataChanged += delegate { IsChanged = true; };
			Controls.Add(ctlDataItem);
			Name = "DataItemEditorControl";
			Size = ctlDataItem.Size;
		}

		public override string Caption
		{
			get { return Resources.Caption_DataItemEditor; }
		}

		public override void Initialize(IServiceProvider serviceProvider)
		{
			base.Initialize(serviceProvider);

			ctlDataItem.ServiceProvider = this;
		}

		/// <summary>
		/// The item is shown when the control loads; its sections are the virtual field's own
		/// section and those its joins name.
		/// </summary>
		public override void SetContent(object content)
		{
			IMetadataProvider metadataProvider = ServiceUtil.QueryService<IMetadataProvider>(this);
			List<JoinInfo> joins = new List<JoinInfo>();
			joins.Add(new JoinInfo(MainSectionAlias, FindSection(metadataProvider, virtualField.SectionTypeId)));
			foreach (JoinDef joinDef in virtualField.JoinDefs)
			{
				joins.Add(new JoinInfo(joinDef.Name, FindSection(metadataProvider, joinDef.SectionId)));
			}

			ctlDataItem.Joins = joins;
			ctlDataItem.Initialize((DataItem)content);
		}

		public override bool SaveChanges()
		{
			try
			{
				if (!ctlDataItem.IsValid)
					throw new ArgumentException(Resources.Error_DataItemSource);

				ctlDataItem.Save();
				cardVirtualField.SetVirtualField(virtualField);
				return true;
			}
			catch (Exception ex)
			{
				UIServiceHelper.ShowError(this, ex);
				return false;
			}
		}

		public override void ShowContextMenu(int x, int y)
		{
		}

		private static CardSection FindSection(IMetadataProvider metadataProvider, Guid sectionId)
		{
			return (metadataProvider != null) ? metadataProvider.GetSection(sectionId) : null;
		}
	}
}
