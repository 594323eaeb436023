using System;

namespace CalleFen.Platform.ObjectModel.Search
{
    /// <summary>
    /// Represents search criterion.
    /// </summary>
    public class Criterion
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Criterion"/> class with search field property and operation.
        /// </summary>
        /// <param name="fieldName">A absolute property name (Type1.Property1).</param>
        /// <param name="operation">Operation.</param>
        public Criterion(string fieldName, CompareOperation operation)
            : this(fieldName, null, operation)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Criterion"/> class with search field property and value.
        /// </summary>
        /// <param name="fieldName">A absolute property name (Type1.Property1).</param>
        /// <param name="value">Value.</param>
        public Criterion(string fieldName, object value)
            : this(fieldName, value, CompareOperation.Equals)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Criterion"/> class with search field property, value and operation.
        /// </summary>
        /// <param name="fieldName">A absolute property name (Type1.Property1).</param>
        /// <param name="value">Value.</param>
        /// <param name="operation">Operation.</param>
        public Criterion(string fieldName, object value, CompareOperation operation)
        {
            // No validation is done; a null field name or value is stored as given.
            FieldName = fieldName;
            Value = value;
            Operation = operation;
        }

        /// <summary>
        /// Gets or sets field name.
        /// </summary>
        /// <value>Field name.</value>
        public string FieldName { get; set; }

        /// <summary>
        /// Gets or sets criterion value.
        /// </summary>
        /// <value>Criterion value.</value>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets compare operation.
        /// </summary>
        /// <value>Compare operation.</value>
        public CompareOperation Operation { get; set; }

        /// <summary>
        /// Gets or sets Type ID.
        /// </summary>
        /// <value>Type ID.</value>
        public Guid? ObjectTypeId { get; set; }
    }
}
