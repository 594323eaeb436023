/*
 * Answers whether the current user may run a state operation on a card, and which roles they hold
 * on it, by asking a server extension for XML access data and parsing it into AccessInfo.
 * Operation data is cached per card together with the state it was read for, and it is dropped
 * once the card's state changes. Role lists are cached per card with no state check.
 * StoreAccessInfo fills both caches from data the caller already has, and the ResetRolesCache
 * overloads empty them. When staff impersonation is on, an operation allowed for the session user
 * is checked again against the impersonated employee.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.Security;
using CalleFen.Platform.StorageServer;
using CalleFen.Workflow.Objects;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	internal class AccessCheckingService : ContextService, IAccessCheckingService
	{
		/// <summary>
		/// Role lists per card. Unlike accessInfoCache, entries are not tied to a state: they stay
		/// until a ResetRolesCache call or StoreAccessInfo replaces them.
		/// </summary>
		private readonly Dictionary<BaseCard, IEnumerable<RoleModelRole>> accessContextCache =
			new Dictionary<BaseCard, IEnumerable<RoleModelRole>>();

		/// <summary>
		/// Operation access data per card, stored with the state it was read for so that
		/// GetAccessInfo can discard it after a state change.
		/// </summary>
		private readonly ConcurrentDictionary<BaseCard, AccessInfoWithState> accessInfoCache =
			new ConcurrentDictionary<BaseCard, AccessInfoWithState>();

		private const String AttributeId = "id";
		private const String NodeRole = "role";
		private const String NodeRoles = "roles";

		#region Parametersnames
		private const String ArgumentUser = "User";
		private const String ArgumentCard = "Card";
		private const String ArgumentKind = "Kind";
		private const String ArgumentUserId = "UserId";
		private const String ArgumentCardId = "CardId";
		private const String ArgumentCardTypeId = "CardTypeId";
		private const String ArgumentKindId = "KindId";
		#endregion

		public bool EditMode { get; set; }

		/// <summary>
		/// Goes through kind, then state, then access info. An operation that is absent from the
		/// access info, or present with any result other than Allowed, yields false.
		/// </summary>
		public bool IsOperationAllowed(BaseCard card, StatesOperation operation)
		{
			// check kind
			if (card.SystemInfo.CardKind == null)
			{
				// A card without a kind is not governed by state rules, so every operation is
				// allowed.
				return true;
			}

			// check state
			if (card.SystemInfo.State == null)
			{
				// A card with no state but whose kind defines states has no access info to
				// consult, so the operation is treated as denied.
				var cardKindStateSetting = Context.GetService<IStateService>().GetPreferredCardKindSetting(
					card.SystemInfo.CardKind);
				// A null setting or an empty state list means the kind has no state model, so a
				// stateless card of that kind is not restricted.
				if (cardKindStateSetting == null || cardKindStateSetting.States.Count == 0)
				{
					return true;
				}

				return false;
			}

			// get access info
			var accessInfo = this.GetAccessInfo(card);

			// check operation (search in access info)
			var operationId = Context.GetObjectRef(operation).Id;
			// Operations are matched by object id, not by reference.
			var accessInfoItem = accessInfo.Operations.FirstOrDefault(item => item.OperationId == operationId);
			var result = false;

			// if operation is allowed in access info, check impersonating
			if (accessInfoItem != null &&
				accessInfoItem.Result == AccessInfoOperationResult.Allowed)
			{
				var staffService = Context.GetService<IStaffService>();

				// Without impersonation the session user's allowed result stands as it is.
				if (!staffService.Impersonated)
				{
					result = true;
				}
				else
				{
					// check operation with impersonated employee
					var operations = this.GetUserOperations(card, staffService.GetImpersonatedEmployee());
					// Under impersonation, an operation allowed for the session user must also be
					// allowed for the impersonated employee. This asks the server directly and
					// bypasses accessInfoCache.
					result = operations.Contains(operation);
				}
			}

			return result;
		}

		public bool IsOperationAllowed(BaseCard card, BuiltInOperation builtInOperation)
		{
			var stateService = Context.GetService<IStateService>();
			var operation = stateService.FindOperationByBuiltIn(builtInOperation, card);
			// A built-in operation that the state service cannot map to a state operation for this
			// card is treated as allowed.
			return operation == null || IsOperationAllowed(card, operation);
		}

		/// <summary>
		/// Serves the current user's roles from accessContextCache after the first successful call.
		/// Any failure while fetching or resolving roles is traced and yields an empty array. That
		/// array is not cached, so the next call retries.
		/// </summary>
		public IEnumerable<RoleModelRole> GetUserRoles(BaseCard card)
		{
			#region Проверка аргументов

			if (card == null)
			{
				throw ServiceError.ArgumentNull(ArgumentCard);
			}

			#endregion

			AccessInfo accessInfo;
			try
			{
				if (accessContextCache.ContainsKey(card))
				{
					return accessContextCache[card];
				}
				accessInfo = GetRolesInfo(card);
				var roles = new List<RoleModelRole>();
				foreach (var accessInfoRole in accessInfo.Roles)
				{
					roles.Add(Context.GetObject<RoleModelRole>(accessInfoRole.RoleId));
				}
				accessContextCache.Add(card, roles);
				return roles;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				return new RoleModelRole[] { };
			}
		}

		/// <summary>
		/// Unlike the single-argument overload, this neither caches nor catches exceptions. A null
		/// card gives an empty list.
		/// </summary>
		public IEnumerable<RoleModelRole> GetUserRoles(BaseCard card, Guid employeeId)
		{
			var roles = new List<RoleModelRole>();

			if (card == null)
			{
				return roles;
			}

			var cardId = Context.GetObjectRef(card).Id;

			var accessInfo = GetRolesInfo(cardId, employeeId);
			foreach (var accessInfoRole in accessInfo.Roles)
			{
				roles.Add(Context.GetObject<RoleModelRole>(accessInfoRole.RoleId));
			}

			return roles;
		}

		/// <summary>
		/// A null card or employee yields an empty list rather than an exception. Otherwise the
		/// call goes through the employee's id.
		/// </summary>
		public IEnumerable<RoleModelRole> GetUserRoles(BaseCard card, StaffEmployee employee)
		{
			var roles = new List<RoleModelRole>();

			if (card == null)
			{
				return roles;
			}

			if (employee == null)
			{
				return roles;
			}

			var employeeId = Context.GetObjectRef(employee).Id;

			return GetUserRoles(card, employeeId);
		}


		/// <summary>
		/// Возвращает список операций, доступных для выполнения для указанного сотрудника на указанной карточке
		/// </summary>
		/// <param name="card">Карточка</param>
		/// <param name="employee">Сотрудник</param>
		/// <returns>Список доступных операций</returns>
		public IEnumerable<StatesOperation> GetUserOperations(BaseCard card, StaffEmployee employee)
		{
			#region Проверка аргументов

			if (card == null)
			{
				throw Error.ArgumentNull("card");
			}

			if (employee == null)
			{
				throw Error.ArgumentNull("employee");
			}

			#endregion

			var cardId = Context.GetObjectRef(card).Id;

			// The kind id sent to the server is the preferred kind that the kind service picks for
			// the card's kind, not the card's kind reference itself.
			var cardKind = Context.GetService<IKindService>().GetPreferredCardKind(card.SystemInfo.CardKind);

			var cardKindId = Context.GetObjectRef(cardKind).Id;

			var stateId = Context.GetObjectRef(card.SystemInfo.State).Id;
			var employeeId = Context.GetObjectRef(employee).Id;

			// Fetched from the server on every call and never cached. Only entries marked Allowed
			// are resolved to StatesOperation objects.
			var xmlAccessInfo = Context.GetService<IServerExtensionProxyService>().GetOperationsAccessInfo(cardId,
				cardKindId, stateId, employeeId);
			var accessInfo = GetAccessInfo(xmlAccessInfo);

			var result = new List<StatesOperation>();
			foreach (var operation in accessInfo.Operations)
			{
				if (operation.Result == AccessInfoOperationResult.Allowed)
				{
					result.Add(Context.GetObject<StatesOperation>(operation.OperationId));
				}
			}

			return result;
		}

		public void ResetRolesCache()
		{
			// After this, the next GetUserRoles or GetAccessInfo call for any card goes back to
			// the server.
			accessContextCache.Clear();
			accessInfoCache.Clear();
		}

		public void ResetRolesCache(BaseCard baseCard)
		{
			if (accessContextCache.ContainsKey(baseCard))
				accessContextCache.Remove(baseCard);
			if (accessInfoCache.ContainsKey(baseCard))
			{
				AccessInfoWithState temp;
				accessInfoCache.TryRemove(baseCard, out temp);
			}
		}

		/// <summary>
		/// Resolves the card object by id through the context, then clears its entries as the
		/// overload above does.
		/// </summary>
		public void ResetRolesCache(Guid cardId)
		{
			var baseCard = Context.GetObject<BaseCard>(cardId);
			ResetRolesCache(baseCard);
		}

		public AccessInfo GetAccessInfo(BaseCard card)
		{
			#region Проверка аргументов

			if (card == null)
			{
				throw ServiceError.ArgumentNull(ArgumentCard);
			}

			#endregion

			AccessInfoWithState accessInfoWithState;

			if (accessInfoCache.TryGetValue(card, out accessInfoWithState))
			{
				// A cached entry is reused only while its stored state equals the card's current
				// state under ==. Otherwise it is removed and the info is read again.
				if (accessInfoWithState.State == card.SystemInfo.State)
				{
					return accessInfoWithState.AccessInfo;
				}

				AccessInfoWithState temp;
				accessInfoCache.TryRemove(card, out temp);
			}

			var accessInfo = this.GetOperationsAccessInfo(card);

			// AccessInfoWithState throws on a null state, so this path needs a card that has a
			// state. IsOperationAllowed returns before reaching here for stateless cards.
			var newInfoWithState = new AccessInfoWithState(card.SystemInfo.State, accessInfo);
			// If another thread added an entry first, TryAdd keeps that one, but the freshly read
			// info is still returned.
			accessInfoCache.TryAdd(card, newInfoWithState);

			return accessInfo;
		}

		/// <summary>
		/// Nothing is stored for a card without a state. Operations are cached only when the list
		/// is non-empty, and roles only when non-empty; each replaces any earlier entry for the
		/// card.
		/// </summary>
		public void StoreAccessInfo(BaseCard card, AccessInfo accessInfo)
		{
			#region Проверка аргументов

			if (card == null)
			{
				throw ServiceError.ArgumentNull(ArgumentCard);
			}

			if (accessInfo == null)
			{
				throw ServiceError.ArgumentNull("accessInfo");
			}
			#endregion

			if (card.SystemInfo != null && card.SystemInfo.State != null)
			{
				if (accessInfo.Operations != null
					&& accessInfo.Operations.Count > 0)
				{
					if (accessInfoCache.ContainsKey(card))
					{
						AccessInfoWithState temp;
						accessInfoCache.TryRemove(card, out temp);
					}

					var newInfoWithState = new AccessInfoWithState(card.SystemInfo.State, accessInfo);
					accessInfoCache.TryAdd(card, newInfoWithState);
				}

				if (accessInfo.Roles != null && accessInfo.Roles.Count > 0)
				{
					if (accessContextCache.ContainsKey(card))
						accessContextCache.Remove(card);

					var roles = new List<RoleModelRole>();

					foreach (var accessInfoRole in accessInfo.Roles)
					{
						roles.Add(Context.GetObject<RoleModelRole>(accessInfoRole.RoleId));
					}
					accessContextCache.Add(card, roles);
				}
			}
		}

		private AccessInfo GetRolesInfo(BaseCard card)
		{
			var cardId = Context.GetObjectRef(card).Id;
			var kindId = Context.GetObjectRef(card.SystemInfo.CardKind).Id;
			// A card without a state is still queried for roles, with Guid.Empty sent as its state
			// id.
			var stateId = card.SystemInfo.State == null ? Guid.Empty : Context.GetObjectRef(card.SystemInfo.State).Id;

			return GetAccessInfo(Context.GetService<IServerExtensionProxyService>().GetExecutedRolesData(cardId, kindId, stateId));
		}

		private AccessInfo GetRolesInfo(Guid cardId, Guid employeeId)
		{
			return GetAccessInfo(Context.GetService<IServerExtensionProxyService>().GetExecutedRolesData(cardId,
				employeeId));
		}

		private AccessInfo GetOperationsAccessInfo(BaseCard card)
		{
			var cardId = Context.GetObjectRef(card).Id;

			var kindId = Context.GetObjectRef(card.SystemInfo.CardKind).Id;

			var stateId = Context.GetObjectRef(card.SystemInfo.State).Id;

			return GetAccessInfo(Context.GetService<IServerExtensionProxyService>().GetAccessInfo(cardId, kindId, stateId));
		}

		/// <summary>
		/// A null or empty reply gives a fresh AccessInfo with nothing loaded. If Load throws, the
		/// exception is swallowed and whatever Load filled before it is returned.
		/// </summary>
		private static AccessInfo GetAccessInfo(String extensionResult)
		{
			var accessInfo = new AccessInfo();
			if (!String.IsNullOrEmpty(extensionResult))
			{
				try
				{
					using (var reader = XmlReader.Create(new StringReader(extensionResult)))
					{
						accessInfo.Load(reader);
					}
				}
				catch
				{
					// exception has been throwed in extension
				}
			}
			return accessInfo;
		}

		/// <summary>
		/// Pairs access info with the state it was read for. Both are required and neither can be
		/// changed afterwards.
		/// </summary>
		private sealed class AccessInfoWithState
		{
			private AccessInfo accessInfo;
			private StatesState state;

			public AccessInfoWithState(StatesState state, AccessInfo accessInfo)
			{
				if (state == null)
				{
					throw Error.ArgumentNull("state");
				}

				if (accessInfo == null)
				{
					throw Error.ArgumentNull("accessInfo");
				}

				this.state = state;
				this.accessInfo = accessInfo;
			}

			public AccessInfo AccessInfo
			{
				get { return this.accessInfo; }
			}

			public StatesState State
			{
				get { return this.state; }
			}
		}
	}
}
