using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Represents a stored procedure of the database metadata model.
	/// </summary>
	public sealed class DbProcedure : DbNamedObject
	{
        /// <summary>
        /// The collection is created with this procedure as its owner, so parameters added to it
        /// belong to the procedure.
        /// </summary>
        private readonly DbNamedObjectCollection<DbParameter> parameters;
		/// <summary>
		/// Initializes a new instance of the <see cref="DbProcedure"/> class.
		/// </summary>
		/// <param name="name">The name of the stored procedure.</param>
		public DbProcedure(string name) : base(name) 
		{
            this.parameters = new DbNamedObjectCollection<DbParameter>(this);
		}

        /// <summary>
        /// The name goes to the public constructor first so that the parameter collection exists
        /// before parameters are loaded below.
        /// </summary>
        internal DbProcedure(Xml.Schemas.DbProcedure procedureInfo) : this(procedureInfo.Name)
        {
            Body = procedureInfo.Body;
            // A procedure with no parameters may come with a null array; in that case the
            // collection stays empty.
            if (procedureInfo.Parameters != null)
            {
                foreach (Xml.Schemas.DbParameter par in procedureInfo.Parameters)
                {
                    parameters.Add(new DbParameter(par));
                }
            }
            // NotEncrypt keeps its default of false unless the schema explicitly carries a value.
            if (procedureInfo.NotEncryptSpecified)
                NotEncrypt = procedureInfo.NotEncrypt;
        }

        /// <summary>
        /// Get stored procedure parameters.
        /// </summary>
        public DbNamedObjectCollection<DbParameter> Parameters
        {
            get { return this.parameters; }
        }
		
		/// <summary>
		/// Gets or sets the body of the stored procedure.
		/// </summary>
		public string Body { get; set; }
		
		/// <summary>
		/// Encryption option.
		/// </summary>
		public bool NotEncrypt { get; set; }
	
    	
        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor to accept.</param>
        /// <exception cref="ArgumentNullException"><c>visitor</c> is a null reference.</exception>
        public override void Accept(DbObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // Parameters are visited before the procedure itself, so a visitor sees every
                // parameter before its owning procedure; a false PreVisit skips both.
                this.parameters.Accept(visitor);

                visitor.Visit(this);
            }
        }
	}
}
