// Part of the BackOffice extension stand-in (see BackOfficeExtension.cs): the role model. No role condition
// is evaluated: of the roles of the card kind's role model, those without conditions are everyone's and the
// others nobody's; an operation of the card's state gets the status that the kind's links give those roles,
// a denial winning. The answers are 006's access-info documents (<AccessInfo> with <Operations> and <Roles>).
namespace CalleFen.Stubs.BackOfficeExtension
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;

	using CalleFen.Platform.StorageServer;
	using CalleFen.Platform.StorageServer.Database;
	using CalleFen.Platform.StorageServer.Extensibility;

	public sealed partial class BackOfficeExtension
	{
		// The role model card (CardDefs.RefRoleModel) and its sections; the kinds card (CardDefs.RefKinds) and its kinds.
		private static readonly Guid RoleModel = new Guid("7984F2CE-9345-4C59-B66B-7125DD9195A1");
		private static readonly Guid KindRoleSettings = new Guid("E71930E3-F799-40C6-891F-CE824273A101");
		private static readonly Guid Roles = new Guid("1C088782-C467-4FB0-B988-D5C5235500A1");
		private static readonly Guid ConditionGroups = new Guid("9BE0DEAF-DA5A-441B-A796-28E01D025361");
		private static readonly Guid Conditions = new Guid("F86B5616-6899-418A-B82F-EE278DD83817");
		private static readonly Guid Links = new Guid("E8A7312B-A972-498E-AAF2-2744D85DF180");
		private static readonly Guid Kinds = new Guid("8F704E7D-A123-4917-94B4-F3B851F193B2");
		private static readonly Guid CardKinds = new Guid("C7BA000C-6203-4D7F-8C6B-5CB6F1E6F851");

		/// <summary>The operations of the state that the card's kind names in its links, each with its status, and the executed roles.</summary>
		[ExtensionMethod]
		public string GetAccessInfo(Guid cardId, Guid kindId, Guid stateId)
		{
			return AccessInfo(kindId, stateId, true);
		}

		/// <summary>As <see cref="GetAccessInfo"/> for an employee: no condition is evaluated, so every employee has the same roles.</summary>
		[ExtensionMethod]
		public string GetOperationsAccessInfo(Guid cardId, Guid kindId, Guid stateId, Guid employeeId)
		{
			return AccessInfo(kindId, stateId, true);
		}

		/// <summary>The executed roles of the card's kind.</summary>
		[ExtensionMethod]
		public string GetExecutedRoles(Guid cardId, Guid kindId, Guid stateId)
		{
			return AccessInfo(kindId, stateId, false);
		}

		/// <summary>The executed roles of a card for an employee: those of the kind in the card's system section.</summary>
		[ExtensionMethod]
		public string GetExecutedRolesEx(Guid cardId, Guid employeeId)
		{
			return AccessInfo(GuidAttribute(SystemRow(cardId), "Kind"), Guid.Empty, false);
		}

		/// <summary>Nothing to drop: the stand-in keeps no roles cache.</summary>
		[ExtensionMethod]
		public void ResetRolesCache(Guid cardId)
		{
		}

		private static string AccessInfo(Guid kindId, Guid stateId, bool operations)
		{
			Guid kind = PreferredKind(kindId);
			XElement[] settings = Rows(RoleModel, KindRoleSettings);
			Guid own = settings.Where(s => GuidAttribute(s, "Kind") == kind).Select(Id).FirstOrDefault();
			HashSet<Guid> containers = new HashSet<Guid>(settings.Where(s => Id(s) == own || (bool?)s.Attribute("CommonRolesContainer") == true).Select(Id));
			// A role has conditions when a condition lies in one of its condition groups.
			HashSet<Guid> groups = new HashSet<Guid>(Rows(RoleModel, Conditions).Select(c => GuidAttribute(c, "ParentRowID")));
			HashSet<Guid> conditional = new HashSet<Guid>(Rows(RoleModel, ConditionGroups).Where(g => groups.Contains(Id(g))).Select(g => GuidAttribute(g, "ParentRowID")));
			HashSet<Guid> roles = new HashSet<Guid>(Rows(RoleModel, Roles).Where(r => containers.Contains(GuidAttribute(r, "ParentRowID")) && !conditional.Contains(Id(r))).Select(Id));

			XElement info = new XElement("AccessInfo");
			if (operations)
				// Statuses: 0 none, 1 allowed, 2 denied; the greatest of the roles' wins.
				info.Add(new XElement("Operations", Rows(RoleModel, Links)
					.Where(l => own != Guid.Empty && GuidAttribute(l, "ParentRowID") == own && GuidAttribute(l, "State") == stateId)
					.GroupBy(l => GuidAttribute(l, "Operation"))
					.Select(o => new XElement("Operation", new XAttribute("ID", o.Key),
						new XAttribute("Result", o.Where(l => roles.Contains(GuidAttribute(l, "Role"))).Select(l => (int)l.Attribute("Status")).DefaultIfEmpty(0).Max())))));
			info.Add(new XElement("Roles", roles.Select(r => new XElement("Role", new XAttribute("ID", r)))));
			return info.ToString();
		}

		/// <summary>The kind whose settings a kind uses: itself or its nearest parent with its own settings (else itself).</summary>
		private static Guid PreferredKind(Guid kindId)
		{
			XElement[] kinds = Rows(Kinds, CardKinds);
			for (XElement kind = kinds.FirstOrDefault(k => Id(k) == kindId); kind != null; kind = kinds.FirstOrDefault(k => Id(k) == GuidAttribute(kind, "ParentTreeRowID")))
				if ((bool?)kind.Attribute("UseOwnSettings") == true)
					return Id(kind);
			return kindId;
		}

		/// <summary>The row of a card's system section (its kind and state).</summary>
		private static XElement SystemRow(Guid cardId)
		{
			Guid system = SessionRequest.Current.Base.CardDefs.GetCard(CardType(cardId)).Sections.First(s => s.Name == "System").Id;
			return Rows(cardId, system).Single();
		}

		/// <summary>A card's type, as the server finds it (dvsys_card_get_type).</summary>
		private static Guid CardType(Guid cardId)
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_get_type"))
			{
				command.SetParameter("InstanceID", cardId);
				command.SetParameter("CardTypeID", System.Data.DbType.Guid, System.Data.ParameterDirection.Output);
				command.SetParameter("SDID", System.Data.DbType.Guid, System.Data.ParameterDirection.Output);
				command.ExecuteNonQuery();
				return command.GetGuidParameter("CardTypeID");
			}
		}
	}
}
