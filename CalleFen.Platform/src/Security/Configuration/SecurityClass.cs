using System;
using System.Collections.Generic;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Security.Configuration
{
    /// <summary>
    /// The rights and inherit types of one object type. A class adds to those of its parent class
    /// (ParentId); Guid.Empty means no parent.
    /// </summary>
    public sealed class SecurityClass
    {
        private readonly List<AccessRight> accessRights = new List<AccessRight>();
        private readonly List<InheritType> inheritTypes = new List<InheritType>();

        public SecurityClass() { }

        public Guid Id { get; set; }
        public Guid ParentId { get; set; }
        public bool IsContainer { get; set; }

        public IList<AccessRight> AccessRights { get { return accessRights; } }
        public IList<InheritType> InheritTypes { get { return inheritTypes; } }

        internal void LoadSchema(configurationSecurityClass securityClassInfo)
        {
            Id = SchemaHelper.GetGuid(securityClassInfo.ID);
            ParentId = SchemaHelper.GetGuid(securityClassInfo.ParentID);
            IsContainer = securityClassInfo.IsContainerSpecified && securityClassInfo.IsContainer;

            accessRights.Clear();
            if (securityClassInfo.AccessRight != null)
                foreach (configurationSecurityClassAccessRight accessRightInfo in securityClassInfo.AccessRight)
                {
                    AccessRight accessRight = new AccessRight();
                    accessRight.LoadSchema(accessRightInfo);
                    accessRights.Add(accessRight);
                }

            inheritTypes.Clear();
            if (securityClassInfo.InheritType != null)
                foreach (configurationSecurityClassInheritType inheritTypeInfo in securityClassInfo.InheritType)
                {
                    InheritType inheritType = new InheritType();
                    inheritType.LoadSchema(inheritTypeInfo);
                    inheritTypes.Add(inheritType);
                }
        }

        internal configurationSecurityClass SaveSchema()
        {
            configurationSecurityClass schemaItem = new configurationSecurityClass()
            {
                ID = SchemaHelper.GetGuid(Id),
                ParentID = ParentId == Guid.Empty ? null : SchemaHelper.GetGuid(ParentId),
                IsContainer = IsContainer,
                IsContainerSpecified = IsContainer,
                AccessRight = new configurationSecurityClassAccessRight[accessRights.Count],
                InheritType = new configurationSecurityClassInheritType[inheritTypes.Count]
            };

            for (int i = 0; i < accessRights.Count; i++)
                schemaItem.AccessRight[i] = accessRights[i].SaveSchema();
            for (int i = 0; i < inheritTypes.Count; i++)
                schemaItem.InheritType[i] = inheritTypes[i].SaveSchema();

            return schemaItem;
        }
    }
}
