/*
 * Constant names of base card sections and their fields; each nested class covers one section,
 * with Alias naming the section and the other constants naming its fields.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public static class BaseCardDefinition
	{
		public static class Numbers
		{
			public const string Alias = "Numbers";
			public const string Number = "Number";
			public const string NumericPart = "NumericPart";

		}

		public static class Processes
		{
			public const string Alias = "Processes";
			public const string ProcessId = "ProcessId";
			public const string ProcessKind = "ProcessKind";
		}

		/// <summary>
		/// SignatureParts and Signatures both define SignatureType with the same text, so the
		/// nested class used decides which section is meant.
		/// </summary>
		public static class SignatureParts
		{
			public const string Alias = "SignatureParts";
			public const string Description = "Description";
			public const string TypeId = "TypeId";
			public const string ObjectId = "ObjectId";
			public const string CryptoId = "CryptoId";
			public const string FileId = "FileId";
			public const string FileVersion = "FileVersion";
			public const string ExpireDate = "ExpireDate"; 
			public const string Status = "Status";
			public const string SignatureType = "SignatureType";
			
		}

		public static class Signatures
		{
			public const string Alias = "Signatures";
			public const string Signer = "Signer";
			public const string Operation = "Operation";
			public const string Label = "Label";
			public const string SignedFrom = "SignedFrom";
			public const string SignedFromConfirmation = "SignedFromConfirmation";
			/// <summary>
			/// State also appears in System; the two are separate fields in different sections.
			/// </summary>
			public const string State = "State";
			public const string TimeStamp = "TimeStamp";
			public const string SignatureType = "SignatureType";
			public const string Certificate = "Certificate";
		}

		/// <summary>
		/// A nested class named System hides the System namespace inside BaseCardDefinition, so
		/// code placed here needs global::System to reach it.
		/// </summary>
		public static class System
		{
			public const string Alias = "System";
			public const string Kind = "Kind";
			public const string State = "State";
		}
	}
}
