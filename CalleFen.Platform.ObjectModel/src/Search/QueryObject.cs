using System;
using System.Collections.Generic;

namespace CalleFen.Platform.ObjectModel.Search
{
    /// <summary>
    /// Represents a searching query object.
    /// </summary>
    public class QueryObject
    {
        /// <summary>
        /// Criteria.
        /// </summary>
        private IList<Criterion> criteria = new List<Criterion>();

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryObject"/> class.
        /// </summary>
        public QueryObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryObject"/> class with query criterion.
        /// </summary>
        /// <param name="criterion">Search criterion.</param>
        public QueryObject(Criterion criterion)
        {
            AddCriterion(criterion);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryObject"/> class with search field property name and its value to compare to.
        /// </summary>
        /// <param name="fieldName">A absolute property name (Type1.Property1).</param>
        /// <param name="value">Value.</param>
        public QueryObject(string fieldName, object value)
        {
            AddCriterion(fieldName, value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryObject"/> class with search field property name and comparison operation.
        /// </summary>
        /// <param name="fieldName">A absolute property name (Type1.Property1).</param>
        /// <param name="operation">Operation.</param>
        public QueryObject(string fieldName, CompareOperation operation)
        {
            // The explicit null picks the three-argument overload; passing an operation alone with
            // no value picks the operation overload.
            AddCriterion(fieldName, null, operation);
        }

        /// <summary>
        /// Gets or sets comparison operation.
        /// </summary>
        /// <value>Comparison operation.</value>
        public QueryOperation Operation { get; set; }

        /// <summary>
        /// Gets a list of search criteria.
        /// </summary>
        /// <value>Search criteria.</value>
        public IEnumerable<Criterion> Criteria
        {
            // Returns the live list, not a copy; the order of the criteria is the order in which
            // they were added.
            get { return criteria; }
        }

        /// <summary>
        /// Gets or sets document type ID. If set, the search will be by specific document type. Default search is performed by all document types
        /// </summary>
        /// <value>Type ID.</value>
        public Guid? ObjectTypeId { get; set; }

        /// <summary>
        /// Adds search criterion with search field property name and its value to compare to.
        /// </summary>
        /// <param name="fieldName">A absolute property name (Type1.Property1).</param>
        /// <param name="value">Value.</param>
        /// <returns>Returns a newly created search criterion</returns>
        public Criterion AddCriterion(string fieldName, object value)
        {
            Criterion criterion = new Criterion(fieldName, value);
            criteria.Add(criterion);
            return criterion;
        }

        /// <summary>
        /// Adds search criterion with search field property name and comparison operation.
        /// </summary>
        /// <param name="fieldName">A absolute property name (Type1.Property1).</param>
        /// <param name="operation">Operation.</param>
        /// <returns>Returns a newly created search criterion</returns>
        public Criterion AddCriterion(string fieldName, CompareOperation operation)
        {
            Criterion criterion = new Criterion(fieldName, operation);
            criteria.Add(criterion);
            return criterion;
        }

        /// <summary>
        /// Adds search criterion with search field property name, its value and comparison operation.
        /// </summary>
        /// <param name="fieldName">A absolute property name (Type1.Property1).</param>
        /// <param name="value">Value.</param>
        /// <param name="operation">Operation.</param>
        /// <returns>Returns a newly created search criterion</returns>
        public Criterion AddCriterion(string fieldName, object value, CompareOperation operation)
        {
            Criterion criterion = new Criterion(fieldName, value, operation);
            criteria.Add(criterion);
            return criterion;
        }

        /// <summary>
        /// Adds search criterion.
        /// </summary>
        /// <param name="criterion">Search criterion.</param>
        public void AddCriterion(Criterion criterion)
        {
            // Null is not rejected and is added to the list as it is.
            criteria.Add(criterion);
        }
    }
}
