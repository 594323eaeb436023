using System;
using System.Text;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Параметры вычисления поля из карточки, используемой для вычисления 
    /// сотрудников по участникам маршрута.
    /// </summary>
    public sealed class RoleModelCardField
    {
        /// <summary>
        /// The internal constructor means instances are only made inside this assembly.
        /// </summary>
        internal RoleModelCardField()
        {}

        /// <summary>
        /// Возвращает значение, определяющее, вычисляется ли поле
        /// на основе значения поля карточного файла (true) или из
        /// результата выполнения хранимой процедуры.
        /// </summary>
        public bool IsField 
        { 
            get
            {
                // It is a field only when a section is set and no stored procedure is named. A
                // non-empty StoredProcedure always wins, and an empty SectionId with no procedure
                // means neither.
                return this.SectionId != Guid.Empty && String.IsNullOrEmpty(this.StoredProcedure);
            }
        }

        /// <summary>
        /// Возвращает или задает идентификатор карточки, на которую указывает
        /// поле с псевдонимом FieldAlias из секции с идентификатором, распознанным 
        /// по псевдониму SectionAlias.
        /// </summary>
        public Guid? ReferenceSectionId { get; set; }

        /// <summary>
        /// Возвращает или задает псевдоним поля, на которое указывает
        /// поле с псевдонимом FieldAlias из секции с идентификатором, распознанным 
        /// по псевдониму SectionAlias.
        /// </summary>
        public string ReferenceFieldAlias { get; set; }

        /// <summary>
        /// Возвращает или задает идентификатор секции, из которого берется
        /// поле с псевдонимом FieldAlias.
        /// </summary>
        public Guid SectionId { get; set; }

        /// <summary>
        /// Возвращает или задает псевдоним поля, из которого берется
        /// значение из секции с идентификатором, распознанным 
        /// по псевдониму SectionAlias.
        /// </summary>
        public string FieldAlias { get; set; }

        /// <summary>
        /// Возвращает или задает псевдоним хранимой процедуры.
        /// </summary>
        public string StoredProcedure { get; set; }

        /// <summary>
        /// Возвращает строковое представление экземпляра класса.
        /// </summary>
        /// <returns>Строка, описывающая экземпляр класса.</returns>
        public override string ToString()
        {
            // A stored procedure hides all the field details in the text. This is the same
            // precedence IsField uses.
            if (!String.IsNullOrEmpty(this.StoredProcedure))
            {
                return String.Format("Stored procedure({0})", this.StoredProcedure);
            }

            StringBuilder result = new StringBuilder();
            // There are no separators between the optional parts. For example, the output reads
            // "Field(A),Section(<guid>)ReferenceField(B)".
            result.AppendFormat("Field({0}),Section({1})", this.FieldAlias, this.SectionId);
            if(!String.IsNullOrEmpty(this.ReferenceFieldAlias))
            {
                result.AppendFormat("ReferenceField({0})", this.ReferenceFieldAlias);
            }
            if(this.ReferenceSectionId.HasValue)
            {
                result.AppendFormat("ReferenceSection({0})", this.ReferenceSectionId.Value);
            }
            return result.ToString();
        }
    }
    
    /// <summary>
    /// Содержит информацию об условии использования матрицы ролей относительно календаря.
    /// </summary>
    public abstract class RoleModelConditionWorkStatus 
    {
		/// <summary>
		/// Возвращает идентификатор календаря.
		/// </summary>
        public System.Guid BusinessCalendarId
        {
			get;
			set;
        }

		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
        protected RoleModelConditionWorkStatus()
        {
        }
    }

    /// <summary>
    /// Содержит информацию об условии использования матрицы ролей относительно календаря,
    /// учитывающем только даты.
    /// </summary>
    public class RoleModelConditionDayWorkStatus : RoleModelConditionWorkStatus
    {
		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
        internal RoleModelConditionDayWorkStatus()
		{
		}

        /// <summary>
        /// Возвращает или задает информацию об условии календаря.
        /// </summary>
        public RoleModelConditionValueDayWorkStatus Status
        {
            get;
			set;
        }
    }

    /// <summary>
    /// Содержит информацию об условии использования матрицы ролей относительно календаря,
    /// учитывающем даты и время.
    /// </summary>
    public class RoleModelConditionTimeWorkStatus : RoleModelConditionWorkStatus
    {
		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
        internal RoleModelConditionTimeWorkStatus()
		{
		}

        /// <summary>
        /// Возвращает или задает информацию об условии календаря.
        /// </summary>
        public RoleModelConditionValueTimeWorkStatus Status
        {
            get;
			set;
        }
    }

    /// <summary>
    /// Матрица ролей, соответствующая типу карточки или группе типов карточек.
    /// </summary>
    public class RoleModelCardKindRoleSetting : ObjectBase
    {
		/// <summary>
		/// Определяет свойство Kind.
		/// </summary>
        public static ObjectProperty KindProperty = ObjectProperty.Register("Kind",
            typeof(KindsCardKind), typeof(RoleModelCardKindRoleSetting));

		/// <summary>
		/// Определяет свойство CommonRolesContainer.
		/// </summary>
        public static ObjectProperty CommonRolesContainerProperty = ObjectProperty.Register(
            "CommonRolesContainer", typeof(Boolean), typeof(RoleModelCardKindRoleSetting));

		/// <summary>
		/// Определяет свойство Roles.
		/// </summary>
        public static ObjectProperty RolesProperty = ObjectProperty.Register("Roles",
            typeof(ObjectCollection<RoleModelRole>), typeof(RoleModelCardKindRoleSetting));

		/// <summary>
		/// Определяет свойство Links.
		/// </summary>
        public static ObjectProperty LinksProperty = ObjectProperty.Register("Links",
            typeof(ObjectCollection<RoleModelLink>), typeof(RoleModelCardKindRoleSetting));

		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		internal RoleModelCardKindRoleSetting()
		{
		}

		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		/// <param name="data">Данные для инициализации объекта.</param>
		internal RoleModelCardKindRoleSetting(ObjectInitializationData data)
			: base(data)
		{
		}

		/// <summary>
		/// Возвращает или задает тип карточки.
		/// </summary>
        public KindsCardKind Kind
        {
			get { return GetValue(KindProperty) as KindsCardKind; }
			set
			{
				// Assigning null is ignored silently, so once a kind has been set it cannot be
				// cleared through this setter.
				if (value != null)
				{
					SetValue(KindProperty, value);
				}
			}
		}

		/// <summary>
		/// Возвращает или задает значение, определяющее, являются ли
		/// указанные группы руководителей областью видимости всех
		/// найденных руководителей.
		/// </summary>
        public bool CommonRolesContainer
        {
            get { return (bool)GetValue(CommonRolesContainerProperty); }
            set { SetValue(CommonRolesContainerProperty, value); }
        }

		/// <summary>
		/// Возвращает или задает коллекцию ролей, определенных в матрице для текущего типа карточки.
		/// </summary>
        public ObjectCollection<RoleModelRole> Roles
        {
            get { return (ObjectCollection<RoleModelRole>)GetValue(RolesProperty); }
            set { SetValue(RolesProperty, value); }
        }

		/// <summary>
		/// Возвращает или задает коллекцию связей, определенных в матрице для текущего типа карточки.
		/// </summary>
        public ObjectCollection<RoleModelLink> Links
        {
            get { return (ObjectCollection<RoleModelLink>)GetValue(LinksProperty); }
            set { SetValue(LinksProperty, value); }
        }
    }
}
