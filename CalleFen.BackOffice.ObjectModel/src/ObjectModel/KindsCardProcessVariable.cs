using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// A process variable. It is bound either by identifier or by a section and field alias, and it
	/// can be required before the process starts.
	/// </summary>
	public class KindsCardProcessVariable : ObjectBase
	{
		public static readonly ObjectProperty VariableProperty =
			ObjectProperty.Register("Variable", typeof(Guid), typeof(KindsCardProcessVariable));

		public static readonly ObjectProperty RequiredProperty =
			ObjectProperty.Register("Required", typeof(bool), typeof(KindsCardProcessVariable));

		/// <summary>
		/// Stored as int and exposed as KindsCardProcessVariableSync through the Sync property.
		/// </summary>
		public static readonly ObjectProperty SyncProperty =
			ObjectProperty.Register("Sync", typeof(int), typeof(KindsCardProcessVariable));

		public static readonly ObjectProperty SectionIdProperty =
			ObjectProperty.Register("SectionId", typeof(Guid), typeof(KindsCardProcessVariable));

		public static readonly ObjectProperty FieldNameProperty =
			ObjectProperty.Register("FieldName", typeof(string), typeof(KindsCardProcessVariable));

		internal KindsCardProcessVariable()
		{
		}

		internal KindsCardProcessVariable(ObjectInitializationData data)
			: base(data)
		{
		}

		/// <summary>
		/// Возвращает или задает идентификатор виртуальной переменной.
		/// </summary>
		public Guid Variable
		{
			get { return (Guid)GetValue(VariableProperty); }
			set { SetValue(VariableProperty, value); }
		}

		/// <summary>
		/// Обязательна ли переменная для запуска процесса.
		/// </summary>
		public bool Required
		{
			get { return (bool)GetValue(RequiredProperty); }
			set { SetValue(RequiredProperty, value); }
		}

		/// <summary>
		/// Возвращает или задает определение режима синхронизации переменной процесса.
		/// </summary>
		public KindsCardProcessVariableSync Sync
		{
			get { return (KindsCardProcessVariableSync)GetValue(SyncProperty); }
			set { SetValue(SyncProperty, (int)value); }
		}

		/// <summary>
		/// Возвращает или задает идентификатор секции.
		/// </summary>
		public Guid SectionId
		{
			get { return (Guid)GetValue(SectionIdProperty); }
			set { SetValue(SectionIdProperty, value); }
		}

		/// <summary>
		/// Возвращает или задает псевдоним поля карточки.
		/// </summary>
		public string FieldName
		{
			get { return (string)GetValue(FieldNameProperty); }
			set { SetValue(FieldNameProperty, value); }
		}
	}
}
