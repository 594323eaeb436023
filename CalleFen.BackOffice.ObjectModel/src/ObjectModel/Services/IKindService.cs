/*
 * Edits the card kinds dictionary exposed by KindsDictionary. It adds card types and kinds,
 * extended setting groups, extensions, process settings and creation settings, and it locks and
 * unlocks kinds and types. Card kinds hang off a card type, a parent kind or a kind collection, so
 * a caller needs one of those before it can add a kind. Kinds and types each have a lock and
 * unlock pair, a forced unlock overload and a lock-info query.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for managing card kinds.</summary>
	public interface IKindService
	{
		Kinds KindsDictionary { get; }

		/// <summary>
		/// Marked obsolete, so every call to this overload draws a compiler warning; the overload
		/// below takes only the card type id.
		/// </summary>
		[Obsolete("Use method without digest")]
		KindsCardType AddCardType(Guid cardtypeId, string digest);

		KindsCardType AddCardType(Guid cardtypeId);

		KindsCardKind AddCardKind(KindsCardType cardType);

		KindsCardKind AddCardKind(KindsCardKind parentKind);

		/// <summary>
		/// Unlike the other AddCardKind overloads, this one takes the target collection and a name
		/// rather than an owning type or parent kind.
		/// </summary>
		KindsCardKind AddCardKind(ObjectCollection<KindsCardKind> cardKinds, string name);

		KindsCardKind AddCardKind(KindsCardKind parentKind, string name);

		KindsCardExtendedSettingGroup AddExtendedSettingGroup(KindsCardExtendedSettingGroupCollection groups);

		KindsCardExtension AddExtension(string typeName, string extensionName);

		void RemoveExtension(KindsCardExtension extension);

		KindsCardProcess AddProcessSettings(KindsCardKind cardKind, Guid templateId, string name);

		KindsCardProcessOperation AddProcessOperation(KindsCardProcess process, StatesOperation operation);

		KindsCardProcessVariable AddProcessVariable(
			KindsCardProcess process, Guid variableId, Guid sectionId, string fieldName, bool required, KindsCardProcessVariableSync sync);

		KindsCardProcessBranch AddProcessStateBranch(KindsCardProcess process, StatesStateMachineBranch branch);

		KindsCardType GetCardType(Guid cardTypeId);

		/// <summary>
		/// This and the next two methods take and return a KindsCardKind, differing only in the
		/// criterion their names give: general, by layout or by extended settings.
		/// </summary>
		KindsCardKind GetPreferredCardKind(KindsCardKind cardKind);

		KindsCardKind GetPreferredCardKindByLayout(KindsCardKind cardKind);

		KindsCardKind GetPreferredCardKindByExtendedSettings(KindsCardKind cardKind);

		void RemoveCardKind(KindsCardKind cardKind);

		/// <summary>
		/// Binds a creation mode id and display name to a kind, with a creator kind, a flag for all
		/// children and a StatesOperation.
		/// </summary>
		KindsCardCreationSetting AddCreationSettings(
			KindsCardKind cardKind, Guid modeId, string displayName, KindsCardKind creatorKind, bool withAllChildren, StatesOperation operation);

		void RemoveCreationSettings(KindsCardKind cardKind, KindsCardCreationSetting setting);

		string GetCardDefaultLocationDescription(KindsCardCreationSettingLocation location);

		void LockCardKind(KindsCardKind cardKind);

		void UnlockCardKind(KindsCardKind cardKind);

		/// <summary>
		/// The extra force flag is the only difference from the one-argument UnlockCardKind above;
		/// the same pair exists for card types below.
		/// </summary>
		void UnlockCardKind(KindsCardKind cardKind, bool force);

		ObjectLockInfo GetCardKindLockInfo(KindsCardKind cardKind);


		/// <summary>
		/// The attribute only quiets a code-analysis naming warning and does nothing at run time;
		/// the method returns a concrete mutable List of KindLockInfo.
		/// </summary>
		[SuppressMessage(
			"Microsoft.Naming", 
			"CA1716:IdentifiersShouldNotMatchKeywords", 
			MessageId = "Return", 
			Justification = "Invalid StyleCop rule")]
		System.Collections.Generic.List<KindLockInfo> GetLockedKindsInfo();

		void LockCardType(KindsCardType cardType);

		void UnlockCardType(KindsCardType cardType);

		void UnlockCardType(KindsCardType cardType, bool force);

		ObjectLockInfo GetCardTypeLockInfo(KindsCardType cardType);
	}
}
