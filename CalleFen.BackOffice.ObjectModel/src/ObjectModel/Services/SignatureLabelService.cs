/*
 * Manages labels in the signature labels dictionary, which is fetched from the context by
 * RefSignatureLabels.ID on every access. Labels can be added and removed, and each label can gain
 * names for individual locale ids.
 */
using System.Collections.Generic;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform;
using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	internal sealed class SignatureLabelService : ContextService, ISignatureLabelService
	{
		public SignatureLabelsDictionary SignatureLabelsDictionary
		{
			get
			{
				return Context.GetObject<SignatureLabelsDictionary>(RefSignatureLabels.ID);
			}
		}

		public SignatureLabel AddSignatureLabel(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw ServiceError.ArgumentNull("name");

			// New labels are always marked CanDelete, and empty or null names are rejected as
			// ArgumentNull.
			var newLabel = new SignatureLabel()
			{
				Label = name,
				CanDelete = true
			};

			this.SignatureLabelsDictionary.Labels.Add(newLabel);

			return newLabel;
		}

		public void RemoveSignatureLabel(SignatureLabel label)
		{
			if (label == null)
				throw ServiceError.ArgumentNull("label");

			this.SignatureLabelsDictionary.Labels.Remove(label);
		}

		public SignatureLabelName AddSignatureLabelLocalizedName(SignatureLabel label, int localeId, string name)
		{
			if (label == null)
				throw Error.ArgumentNull("label");
			// Locale checks run before the name check: negative ids are out of range, and the ids
			// listed below are refused as NotSupported.
			if (localeId < 0)
				throw Error.ArgumentOutOfRange("localeId", "Locale id must be non negative value");

			switch (localeId)
			{
				case 0x0000:
				case 0x0400:
				case 0x0800:
				case 0x0C00:
				case 0x1000:
					throw Error.NotSupported("Culture '{0}' not supported", localeId);
			}

			if (string.IsNullOrEmpty(name))
				throw Error.ArgumentNull("name");

			// The new name is appended to LabelNames without looking for an existing entry with
			// the same LocaleID.
			var localizedName = new SignatureLabelName() { LocaleID = localeId, Name = name };
			label.LabelNames.Add(localizedName);
			return localizedName;
		}
	}
}
