/*
 * Describes a computation as a tree. Each group holds nested groups and computation parts, an
 * operation, a result data type and an optional aggregation over its parts. LoadSchema and
 * SaveSchema convert the tree to and from Xml.Schemas.ComputationGroup recursively. Accept walks
 * it for a visitor, handing over children before the group itself.
 */
using System;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    public sealed class ComputationGroup : ViewObject
    {
        private readonly ViewObjectCollection<ComputationPart> computationParts;
        private readonly ViewObjectCollection<ComputationGroup> computationGroups;

        public ComputationGroup()
        {
            computationParts = new ViewObjectCollection<ComputationPart>(this);
            computationGroups = new ViewObjectCollection<ComputationGroup>(this);
        }

        public ViewObjectCollection<ComputationPart> ComputationParts
        {
            get { return computationParts; }
        }

        public ViewObjectCollection<ComputationGroup> ComputationGroups
        {
            get { return computationGroups; }
        }

        public ComputationOperation Operation { get; set; }
        public DataType Type { get; set; }
        public Aggregation ComputationPartsAggregation { get; set; }

        public override void Accept(ViewObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            // The visit order is nested groups, then parts, then the aggregation, then Visit on
            // this group. If PreVisit returns false, all of them are skipped.
            if (visitor.PreVisit(this))
            {
                ComputationGroups.Accept(visitor);
                ComputationParts.Accept(visitor);

                if (ComputationPartsAggregation != null)
                {
                    ComputationPartsAggregation.Accept(visitor);
                }

                visitor.Visit(this);
            }
        }

        #region Schema loading

        /// <summary>
        /// Loading appends to the existing collections without clearing them. Nested groups are
        /// loaded recursively in definition order.
        /// </summary>
        internal void LoadSchema(Xml.Schemas.ComputationGroup computationGroupDef)
        {
            if (computationGroupDef.ComputationGroups != null)
            {
                foreach (var computationGroupSchema in computationGroupDef.ComputationGroups)
                {
                    ComputationGroup innerComputationGroup = new ComputationGroup();
                    innerComputationGroup.LoadSchema(computationGroupSchema);
                    this.ComputationGroups.Add(innerComputationGroup);
                }
            }
            if (computationGroupDef.ComputationParts != null)
            {
                // In the XML, the parts and their aggregation share one wrapper element, so the
                // aggregation is read only when that wrapper exists.
                if (computationGroupDef.ComputationParts.Aggregation != null)
                {
                    this.ComputationPartsAggregation = new Aggregation();
                    this.ComputationPartsAggregation.LoadSchema(computationGroupDef.ComputationParts.Aggregation);
                }
                foreach (var computationPartSchema in computationGroupDef.ComputationParts.ComputationPart)
                {
                    ComputationPart part = new ComputationPart();
                    part.LoadSchema(computationPartSchema);
                    this.ComputationParts.Add(part);
                }
            }

            // Operation and Type are always overwritten, even when there are no groups or parts.
            this.Operation = SchemaHelper.ConvertComputationOperation(computationGroupDef.Operation);
            this.Type = SchemaHelper.ConvertTypeInfo(computationGroupDef.Type);
        }


        internal Xml.Schemas.ComputationGroup SaveSchema()
        {
            Xml.Schemas.ComputationGroup computationGroupSchema = new Xml.Schemas.ComputationGroup();

            // With no nested groups the array stays null, which LoadSchema's null check reads back
            // as none.
            if (this.ComputationGroups.Count > 0)
            {
                computationGroupSchema.ComputationGroups = new Xml.Schemas.ComputationGroup[this.ComputationGroups.Count];
                for (int i = 0; i < this.ComputationGroups.Count; i++)
                {
                    computationGroupSchema.ComputationGroups[i] = this.ComputationGroups[i].SaveSchema();
                }
            }
            // The wrapper is written only when there is at least one part. An aggregation set on a
            // group with no parts is therefore not saved.
            if (this.ComputationParts.Count > 0)
            {
                computationGroupSchema.ComputationParts = new Xml.Schemas.ComputationGroupComputationParts();
                computationGroupSchema.ComputationParts.ComputationPart = new Xml.Schemas.ComputationPart[this.computationParts.Count];
                for (int i = 0; i < this.ComputationParts.Count; i++)
                {
                    computationGroupSchema.ComputationParts.ComputationPart[i] = this.ComputationParts[i].SaveSchema();
                }
                if (this.ComputationPartsAggregation != null)
                {
                    computationGroupSchema.ComputationParts.Aggregation = this.ComputationPartsAggregation.SaveSchema();
                }                
            }

            computationGroupSchema.Operation = SchemaHelper.ConvertComputationOperation(this.Operation);
            computationGroupSchema.Type = SchemaHelper.ConvertTypeInfo(this.Type);

            return computationGroupSchema;
        }

        #endregion
    }
}
