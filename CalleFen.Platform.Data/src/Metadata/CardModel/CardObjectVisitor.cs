namespace CalleFen.Platform.Data.Metadata.CardModel
{
    /// <summary>
    /// Represents a basic class for a card object visitor based on base logic.
    /// </summary>
    public abstract class CardObjectVisitor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CardObjectVisitor"/> class.
        /// </summary>
        protected CardObjectVisitor()
        {
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(Card node)
        {
            // Each typed overload forwards to its base type's overload: named objects go to the
            // CardNamedObject overload and from there to CardObject. Overriding a base-level
            // method therefore covers every derived type that has not been overridden itself.
            return PreVisit((CardNamedObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(Card node)
        {
            // Visit forwards along the same chain as PreVisit, so pairs of overrides at matching
            // levels stay consistent.
            Visit((CardNamedObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(CardAction node)
        {
            return PreVisit((CardNamedObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(CardAction node)
        {
            Visit((CardNamedObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(CardLibrary node)
        {
            return PreVisit((CardNamedObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(CardLibrary node)
        {
            Visit((CardNamedObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(CardMode node)
        {
            return PreVisit((CardNamedObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(CardMode node)
        {
            Visit((CardNamedObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(CardNamedObject node)
        {
            // Every PreVisit chain ends here; overriding this method alone applies one decision to
            // all card objects.
            return PreVisit((CardObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(CardNamedObject node)
        {
            Visit((CardObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(CardObject node)
        {
            // By default every node is visited, because the whole chain returns true unless an
            // override returns false.
            return true;
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(CardObject node)
        {
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(CardSection node)
        {
            return PreVisit((CardNamedObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(CardSection node)
        {
            Visit((CardNamedObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(FieldEnumValue node)
        {
            // FieldEnumValue is not a named object and goes straight to the CardObject overload,
            // skipping the named-object level.
            return PreVisit((CardObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(FieldEnumValue node)
        {
            Visit((CardObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(Installer node)
        {
            // Installer, linked fields, report parameters and SQL files, constraints, display
            // fields and sort fields also bypass the CardNamedObject overloads.
            return PreVisit((CardObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(Installer node)
        {
            Visit((CardObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(LinkedField node)
        {
            return PreVisit((CardObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(LinkedField node)
        {
            Visit((CardObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(Report node)
        {
            // Reports, fields, search words, transformations and virtual fields go through the
            // named-object level, like cards and sections.
            return PreVisit((CardNamedObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(Report node)
        {
            Visit((CardNamedObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(ReportParameter node)
        {
            return PreVisit((CardObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(ReportParameter node)
        {
            Visit((CardObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(ReportSqlFile node)
        {
            return PreVisit((CardObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(ReportSqlFile node)
        {
            Visit((CardObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(SectionConstraint node)
        {
            return PreVisit((CardObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(SectionConstraint node)
        {
            Visit((CardObject)node);
        }
        
        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(SectionDisplayFields node)
        {
            return PreVisit((CardObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(SectionDisplayFields node)
        {
            Visit((CardObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(SectionField node)
        {
            return PreVisit((CardNamedObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(SectionField node)
        {
            Visit((CardNamedObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(SectionSearchWord node)
        {
            return PreVisit((CardNamedObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(SectionSearchWord node)
        {
            Visit((CardNamedObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(SectionSortField node)
        {
            return PreVisit((CardObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(SectionSortField node)
        {
            Visit((CardObject)node);
        }

        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(Transformation node)
        {
            return PreVisit((CardNamedObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(Transformation node)
        {
            Visit((CardNamedObject)node);
        }
        
        /// <summary>
        /// Called before visiting a card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        /// <returns><c>true</c> if continue visiting, <c>false</c> otherwise.</returns>
        public virtual bool PreVisit(CardVirtualField node)
        {
            // Virtual fields reach the CardNamedObject overloads, so a visitor that handles named
            // objects also receives virtual fields.
            return PreVisit((CardNamedObject)node);
        }

        /// <summary>
        /// Visits the specified card object of the card model.
        /// </summary>
        /// <param name="node">The card object to visit.</param>
        public virtual void Visit(CardVirtualField node)
        {
            Visit((CardNamedObject)node);
        }
    }
}
