/*
 * Adds and removes signature labels and adds localized names to a label.
 */
using System.Diagnostics.CodeAnalysis;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Defines methods for managing signature labels.</summary>
	public interface ISignatureLabelService
	{
		SignatureLabel AddSignatureLabel(string name);
		void RemoveSignatureLabel(SignatureLabel label); 
		/// <summary>
		/// The locale is passed as an int id.
		/// </summary>
		SignatureLabelName AddSignatureLabelLocalizedName(SignatureLabel label, int localeId, string name);
	}
}
