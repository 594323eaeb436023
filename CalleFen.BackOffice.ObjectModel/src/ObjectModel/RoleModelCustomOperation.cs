using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	#region Entities

	/// <summary>
	/// Сущность "Пользовательские типовые КУ".
	/// </summary>
	public class RoleModelCustomOperation : ObjectBase, ICloneable
	{
		#region Properties

		static RoleModelCustomOperation()
		{
			// Name, AssemblyName and ClassName reuse property names registered on other types;
			// registration takes the owner type as the third argument, so the names only need to
			// be unique per type.
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(RoleModelCustomOperation));
			OperationAliasProperty = ObjectProperty.Register("OperationAlias", typeof(string), typeof(RoleModelCustomOperation));
			// Script and CustomParameter hold nested entities, and Clone copies them separately
			// rather than sharing the same instances.
			ScriptProperty = ObjectProperty.Register("Script", typeof(ScriptingScript), typeof(RoleModelCustomOperation));
			AssemblyNameProperty = ObjectProperty.Register("AssemblyName", typeof(string), typeof(RoleModelCustomOperation));
			ClassNameProperty = ObjectProperty.Register("ClassName", typeof(string), typeof(RoleModelCustomOperation));
			ValueTypeProperty = ObjectProperty.Register("ValueType", typeof(RoleModelCustomOperationValueType), typeof(RoleModelCustomOperation));
			ValueReferenceCardTypeIdProperty = ObjectProperty.Register("ValueReferenceCardTypeId", typeof(Guid), typeof(RoleModelCustomOperation));
			ValueReferenceSectionIdProperty = ObjectProperty.Register("ValueReferenceSectionId", typeof(Guid), typeof(RoleModelCustomOperation));
			ValueCustomAssemblyNameProperty = ObjectProperty.Register("ValueCustomAssemblyName", typeof(string), typeof(RoleModelCustomOperation));
			ValueCustomClassNameProperty = ObjectProperty.Register("ValueCustomClassName", typeof(string), typeof(RoleModelCustomOperation));
			ParameterProperty = ObjectProperty.Register("Parameter", typeof(RoleModelCustomOperationParameter), typeof(RoleModelCustomOperation));
			CustomParameterProperty = ObjectProperty.Register("CustomParameter", typeof(RoleModelCustomParameter), typeof(RoleModelCustomOperation));
		}
		
		/// <summary>
		/// Идентификатор пользовательской операции.
		/// </summary>
		public static ObjectProperty NameProperty;
		/// <summary>
		/// Функциональное имя типовой операции, которое возвращает модуль операции.
		/// </summary>
		public static ObjectProperty OperationAliasProperty;
		/// <summary>
		/// Код скриптлета для типа операции Скрипт.
		/// </summary>
		public static ObjectProperty ScriptProperty;
		/// <summary>
		/// Имя сборки для типа операции Другое.
		/// </summary>
		public static ObjectProperty AssemblyNameProperty;
		/// <summary>
		/// Имя класса для типа операции Другое.
		/// </summary>
		public static ObjectProperty ClassNameProperty;
		/// <summary>
		/// Тип значения вычисленного пользовательского параметра.
		/// </summary>
		public static ObjectProperty ValueTypeProperty;
		/// <summary>
		/// Идентификатор вида карточки/секции для типа значения Ссылка.
		/// </summary>
		public static ObjectProperty ValueReferenceCardTypeIdProperty;
		/// <summary>
		/// Идентификатор секции.
		/// </summary>
		public static ObjectProperty ValueReferenceSectionIdProperty;
		/// <summary>
		/// Имя сборки для типа значения Другое.
		/// </summary>
		public static ObjectProperty ValueCustomAssemblyNameProperty;
		/// <summary>
		/// Имя класса для типа значения Другое.
		/// </summary>
		public static ObjectProperty ValueCustomClassNameProperty;
		/// <summary>
		/// Значение типового параметра, использующегося в текущей операции.
		/// </summary>
		public static ObjectProperty ParameterProperty;
		/// <summary>
		/// Имя пользовательского, использующегося в текущей операции.
		/// </summary>
		public static ObjectProperty CustomParameterProperty;

		#endregion

		#region Constructors

		internal RoleModelCustomOperation()
		{
		}

		internal RoleModelCustomOperation(ObjectInitializationData data)
			: base(data)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Идентификатор пользовательской операции.
		/// </summary>
		public string Name
		{
			get { return (string) this.GetValue(NameProperty); }
			set { this.SetValue(NameProperty, value); }
		}

		/// <summary>
		/// Функциональное имя типовой операции, которое возвращает модуль операции.
		/// </summary>
		public string OperationAlias
		{
			get { return (string) this.GetValue(OperationAliasProperty); }
			set { this.SetValue(OperationAliasProperty, value); }
		}

		/// <summary>
		/// Код скриптлета для типа операции Скрипт.
		/// </summary>
		public ScriptingScript Script
		{
			get { return (ScriptingScript) this.GetValue(ScriptProperty); }
			set { this.SetValue(ScriptProperty, value); }
		}

		/// <summary>
		/// Имя сборки для типа операции Другое.
		/// </summary>
		public string AssemblyName
		{
			get { return (string) this.GetValue(AssemblyNameProperty); }
			set { this.SetValue(AssemblyNameProperty, value); }
		}

		/// <summary>
		/// Имя класса для типа операции Другое.
		/// </summary>
		public string ClassName
		{
			get { return (string) this.GetValue(ClassNameProperty); }
			set { this.SetValue(ClassNameProperty, value); }
		}

		/// <summary>
		/// Тип значения вычисленного пользовательского параметра.
		/// </summary>
		public RoleModelCustomOperationValueType ValueType
		{
			get { return (RoleModelCustomOperationValueType) this.GetValue(ValueTypeProperty); }
			set { this.SetValue(ValueTypeProperty, value); }
		}

		/// <summary>
		/// Идентификатор вида карточки/секции для типа значения Ссылка.
		/// </summary>
		public Guid ValueReferenceCardTypeId
		{
			get { return (Guid) this.GetValue(ValueReferenceCardTypeIdProperty); }
			set { this.SetValue(ValueReferenceCardTypeIdProperty, value); }
		}

		/// <summary>
		/// Идентификатор секции.
		/// </summary>
		public Guid ValueReferenceSectionId
		{
			get { return (Guid) this.GetValue(ValueReferenceSectionIdProperty); }
			set { this.SetValue(ValueReferenceSectionIdProperty, value); }
		}

		/// <summary>
		/// Имя сборки для типа значения Другое.
		/// </summary>
		public string ValueCustomAssemblyName
		{
			get { return (string) this.GetValue(ValueCustomAssemblyNameProperty); }
			set { this.SetValue(ValueCustomAssemblyNameProperty, value); }
		}

		/// <summary>
		/// Имя класса для типа значения Другое.
		/// </summary>
		public string ValueCustomClassName
		{
			get { return (string) this.GetValue(ValueCustomClassNameProperty); }
			set { this.SetValue(ValueCustomClassNameProperty, value); }
		}

		/// <summary>
		/// Значение типового параметра, использующегося в текущей операции.
		/// </summary>
		public RoleModelCustomOperationParameter Parameter
		{
			get { return (RoleModelCustomOperationParameter) this.GetValue(ParameterProperty); }
			set { this.SetValue(ParameterProperty, value); }
		}

		/// <summary>
		/// Имя пользовательского, использующегося в текущей операции.
		/// </summary>
		public RoleModelCustomParameter CustomParameter
		{
			get { return (RoleModelCustomParameter) this.GetValue(CustomParameterProperty); }
			set { this.SetValue(CustomParameterProperty, value); }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Получает отображаемое имя типа пользовательского параметра.
		/// </summary>
		/// <param name="valueType">Тип значения.</param>
		/// <returns>Отображаемое имя.</returns>
		public static string GetValueTypeDescription(RoleModelCustomOperationValueType valueType)
		{
			// The initial empty string is always overwritten, since every branch of the switch
			// including default assigns a value.
			string description = string.Empty;
			switch (valueType)
			{
				case RoleModelCustomOperationValueType.Integer:
					description = Resources.CustomOperation_TypeInteger;
					break;
				case RoleModelCustomOperationValueType.Float:
					description = Resources.CustomOperation_TypeFloat;
					break;
				case RoleModelCustomOperationValueType.String:
					description = Resources.CustomOperation_TypeString;
					break;
				case RoleModelCustomOperationValueType.Boolean:
					description = Resources.CustomOperation_TypeBoolean;
					break;
				case RoleModelCustomOperationValueType.Reference:
					description = Resources.CustomOperation_TypeReference;
					break;
				case RoleModelCustomOperationValueType.Custom:
					description = Resources.CustomOperation_TypeCustom;
					break;
				// A value outside the known cases falls back to the enum name from ToString, so
				// the method returns text rather than throwing; for an undefined numeric value
				// that text is the number itself.
				default:
					description = valueType.ToString();
					break;
			}

			return description;
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Клонирует сущность, с определением нового идентификатора автоматически.
		/// </summary>
		/// <returns>Клонированный объект.</returns>
		object ICloneable.Clone()
		{
			// The explicit ICloneable implementation forwards to the typed Clone, so both paths
			// yield the same copy.
			return this.Clone();
		}

		/// <summary>
		/// Клонирует сущность, с определением нового идентификатора автоматически.
		/// </summary>
		/// <returns>Клонированный объект.</returns>
		public RoleModelCustomOperation Clone()
		{
			// The clone is built with the parameterless constructor, so it gets no
			// ObjectInitializationData from the source.
			RoleModelCustomOperation clone = new RoleModelCustomOperation();
			clone.Name = this.Name;
			clone.OperationAlias = this.OperationAlias;
			// Script is cloned only when present; when it is null the clone's Script is left at
			// its default.
			if (this.Script != null)
			{
				clone.Script = this.Script.Clone();
			}
			clone.AssemblyName = this.AssemblyName;
			clone.ClassName = this.ClassName;
			clone.ValueType = this.ValueType;
			clone.ValueReferenceCardTypeId = this.ValueReferenceCardTypeId;
			clone.ValueReferenceSectionId = this.ValueReferenceSectionId;
			clone.ValueCustomAssemblyName = this.ValueCustomAssemblyName;
			clone.ValueCustomClassName = this.ValueCustomClassName;
			// Parameter is assigned by reference, not cloned, so the clone and the source point to
			// the same parameter object.
			clone.Parameter = this.Parameter;
			// CustomParameter is cloned deeply through RoleModelCustomParameter.Clone, so edits to
			// the clone's parameter do not affect the source.
			if (this.CustomParameter != null)
			{
				clone.CustomParameter = this.CustomParameter.Clone();
			}

			return clone;
		}

		#endregion
	}
	#endregion
}
