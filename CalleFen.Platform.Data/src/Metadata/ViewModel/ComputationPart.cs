/*
 * Describes one operand of a computation group: a list of case items, an optional data item and a
 * part type. LoadSchema and SaveSchema map it to and from Xml.Schemas.ComputationPart. Accept
 * hands the case items and then the data item to the visitor before the part itself.
 */
using System;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    public sealed class ComputationPart : ViewObject
    {
        private readonly ViewObjectCollection<CaseItem> caseItems;

        public ComputationPart()
        {
            caseItems = new ViewObjectCollection<CaseItem>(this);
        }

        public ViewObjectCollection<CaseItem> CaseItems
        {
            get { return caseItems; }
        }

        public DataItem DataItem { get; set; }
        public ComputationPartType Type { get; set; }

        public override void Accept(ViewObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            // If PreVisit returns false, the case items, the data item and Visit for this part are
            // all skipped.
            if (visitor.PreVisit(this))
            {
                if (CaseItems != null)
                {
                    CaseItems.Accept(visitor);
                }
                if (this.DataItem != null)
                {
                    this.DataItem.Accept(visitor);
                }

                visitor.Visit(this);
            }
        }

        #region Schema loading

        internal void LoadSchema(Xml.Schemas.ComputationPart computationPartDef)
        {
            // Case items are appended in definition order, and SaveSchema writes them back in the
            // same order.
            if (computationPartDef.CaseItems != null)
            {
                foreach (var caseItemInfo in computationPartDef.CaseItems)
                {
                    CaseItem caseItem = new CaseItem();
                    caseItem.LoadSchema(caseItemInfo);
                    this.CaseItems.Add(caseItem);
                }
            }
            // A definition without a data item keeps the current DataItem, which is null on a new
            // part.
            if (computationPartDef.DataItem != null)
            {
                this.DataItem = new DataItem();
                this.DataItem.LoadSchema(computationPartDef.DataItem);
            }

            Type = SchemaHelper.ConvertComputationPartType(computationPartDef.Type);
        }

        internal Xml.Schemas.ComputationPart SaveSchema()
        {
            Xml.Schemas.ComputationPart computationPartDef = new Xml.Schemas.ComputationPart();
            // With no case items the array stays null rather than empty.
            if (this.CaseItems.Count > 0)
            {
                computationPartDef.CaseItems = new Xml.Schemas.CaseItem[this.CaseItems.Count];
                for (int i = 0; i < this.CaseItems.Count; i++)
                {
                    computationPartDef.CaseItems[i] = this.CaseItems[i].SaveSchema();
                }
            }
            // A null DataItem leaves the definition's data item unset.
            if (this.DataItem != null)
            {
                computationPartDef.DataItem = this.DataItem.SaveSchema();
            }

            computationPartDef.Type = SchemaHelper.ConvertComputationPartType(Type);

            return computationPartDef;
        }

        #endregion
    }
}
