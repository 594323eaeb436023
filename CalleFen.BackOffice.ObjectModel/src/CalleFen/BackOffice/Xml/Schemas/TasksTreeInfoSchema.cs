/*
 * Maps a task tree held as XML to objects through XmlSerializer. The root holds top-level
 * TaskTreeInfo elements, and each TaskTreeInfo nests its child tasks under that same element name,
 * so the tree can be of any depth. Each task also lists its delegations, and each delegation lists
 * the people it went to. Scalar values are attributes, and enumeration values are stored as
 * integers.
 */
namespace CalleFen.BackOffice.Xml.Schemas
{
    using System.Xml.Serialization;

    // The task-tree XSD is not part of the sources; these classes follow the members that
    // CalleFen.BackOffice.ObjectModel.TasksTreeInfo, TaskTreeInfo and TaskTreeInfoDelegate read:
    // each task or task group of a tree with its child tasks and its delegations.

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class TasksTreeInfo
    {
        /// <summary>
        /// The repeated TaskTreeInfo elements sit directly under the root, with no wrapper element
        /// around them.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("TaskTreeInfo")]
        public TaskTreeInfo[] TaskTreeInfos { get; set; }
    }

    [System.Serializable()]
    public partial class TaskTreeInfo
    {
        /// <summary>
        /// Children reuses the element name of the root's items, so a child is read with this same
        /// class and the nesting repeats to any depth.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("TaskTreeInfo")]
        public TaskTreeInfo[] Children { get; set; }

        /// <summary>
        /// Each delegation of this task is a Delegate element placed directly inside the task, next
        /// to its child TaskTreeInfo elements.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Delegate")]
        public TaskTreeInfoDelegate[] Delegates { get; set; }

        /// <summary>
        /// Guid attributes such as Id, KindId and StateId read as Guid.Empty when the attribute is
        /// absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid Id { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid ParentTaskId { get; set; }

        /// <summary>
        /// Tasks and task groups share this one element and class; this flag tells them apart.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsTaskGroup { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Author { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Responsible { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid KindId { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid StateId { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string State { get; set; }

        /// <summary>
        /// DateTime attributes are written in the xs:dateTime form, and an attribute missing on
        /// reading leaves DateTime.MinValue.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime CreationDate { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime StartDate { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime EndDate { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime StartDateActual { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime EndDateActual { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PerformersDescription { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CurrentPerformersDescription { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ActualDelegatesDescription { get; set; }

        /// <summary>A CalleFen.BackOffice.ObjectModel.TaskPriority value.</summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Priority { get; set; }

        /// <summary>
        /// This flag has no Specified partner, so it is always written, false included.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool OnControl { get; set; }

        /// <summary>A CalleFen.BackOffice.ObjectModel.TaskGroupExecutionType value.</summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ExecutionType { get; set; }
    }

    [System.Serializable()]
    public partial class TaskTreeInfoDelegate
    {
        /// <summary>
        /// Every person a delegation went to is one DelegatedTo element, carrying an id and a
        /// display name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("DelegatedTo")]
        public TaskTreeInfoDelegatedTo[] DelegatedTo { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid Id { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DelegatedPerformer { get; set; }

        /// <summary>A CalleFen.BackOffice.ObjectModel.TaskDelegateReason value.</summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int DelegateReason { get; set; }

        /// <summary>
        /// NeedReturnFromDelegation and ReturnedFromDelegation are separate flags, so a delegation
        /// can need a return that has not happened yet.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool NeedReturnFromDelegation { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ReturnedFromDelegation { get; set; }

        /// <summary>
        /// As with the task dates, a missing DelegationDate reads as DateTime.MinValue.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime DelegationDate { get; set; }
    }

    [System.Serializable()]
    public partial class TaskTreeInfoDelegatedTo
    {
        /// <summary>
        /// Id and DisplayName are both attributes, so each DelegatedTo element has no content of
        /// its own.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid Id { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayName { get; set; }
    }
}
