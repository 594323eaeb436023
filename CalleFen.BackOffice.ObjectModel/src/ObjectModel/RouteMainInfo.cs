/*
 * Maps a route card's main-info section row onto typed properties. Each field is registered once
 * as a static ObjectProperty, and its accessor reads and writes the value through the base
 * GetValue and SetValue. Most getters cast the stored object directly, so a null passes through
 * for reference and nullable types. Priority and Urgency fall back to the property's DefaultValue
 * when nothing is stored, and Duration keeps null. Duration and Laboriousness go through
 * Convert.ToInt32, so a stored number of another integral type still reads as an int.
 */
using System;
using System.Xml.Schema;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	[Obsolete("TODO: remove or use")]
	internal sealed class RouteMainInfo : BaseCardSectionRow
	{
		#region Свойства

		/// <summary>
		/// Автор
		/// </summary>
		public static readonly ObjectProperty AuthorProperty = ObjectProperty.Register("Author", typeof(StaffEmployee), typeof(RouteMainInfo));

		/// <summary>
		/// Наименование
		/// </summary>
		public static readonly ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(RouteMainInfo), ObjectPropertyOptions.None, string.Empty);

		/// <summary>
		/// Описание
		/// </summary>
		public static readonly ObjectProperty ContentProperty = ObjectProperty.Register("Content", typeof(string), typeof(RouteMainInfo), ObjectPropertyOptions.None, string.Empty);

		/// <summary>
		/// Структура маршрута
		/// </summary>
		public static readonly ObjectProperty LayoutXmlProperty = ObjectProperty.Register("LayoutXml", typeof(string), typeof(RouteMainInfo), ObjectPropertyOptions.None, string.Empty);

		/// <summary>
		/// Руководство
		/// </summary>
		public static readonly ObjectProperty ReferenceListProperty = ObjectProperty.Register("ReferenceList", typeof(ReferenceList), typeof(RouteMainInfo));

		/// <summary>
		/// Подписал
		/// </summary>
		public static readonly ObjectProperty SignerProperty = ObjectProperty.Register("Signer", typeof(StaffEmployee), typeof(RouteMainInfo));

		/// <summary>
		/// Дата подписания
		/// </summary>
		public static readonly ObjectProperty SignDateProperty = ObjectProperty.Register("SignDate", typeof(DateTime?), typeof(RouteMainInfo), ObjectPropertyOptions.None, null);

		/// <summary>
		/// Дата начала
		/// </summary>
		public static readonly ObjectProperty StartDateProperty = ObjectProperty.Register("StartDate", typeof(DateTime?), typeof(RouteMainInfo), ObjectPropertyOptions.None, null);

		/// <summary>
		/// Дата окончания
		/// </summary>
		public static readonly ObjectProperty EndDateProperty = ObjectProperty.Register("EndDate", typeof(DateTime?), typeof(RouteMainInfo), ObjectPropertyOptions.None, null);

		/// <summary>
		/// Приоритет
		/// </summary>
		public static readonly ObjectProperty PriorityProperty = ObjectProperty.Register("Priority", typeof(RoutePriority), typeof(RouteMainInfo), ObjectPropertyOptions.None, RoutePriority.Normal);

		/// <summary>
		/// Трудоемкость, дней
		/// </summary>
		public static readonly ObjectProperty DurationProperty = ObjectProperty.Register("Duration", typeof(int?), typeof(RouteMainInfo));

		/// <summary>
		/// Трудоемкость, часов на выполнение
		/// </summary>
		public static readonly ObjectProperty LaboriousnessProperty = ObjectProperty.Register("Laboriousness", typeof(int), typeof(RouteMainInfo));

		/// <summary>
		/// Срочность
		/// </summary>
		public static readonly ObjectProperty UrgencyProperty = ObjectProperty.Register("Urgency", typeof(TaskGroupUrgency), typeof(RouteMainInfo));

		/// <summary>
		/// Процесс
		/// </summary>
		public static readonly ObjectProperty ProcessProperty = ObjectProperty.Register("Process", typeof(BaseCardProcess), typeof(RouteMainInfo));

		#endregion

		/// <summary>
		/// Parameterless constructor for rows built in code; it is internal, so code outside this
		/// assembly cannot create a row this way.
		/// </summary>
		internal RouteMainInfo() { }

		/// <summary>
		/// Builds the row from platform initialization data; all loading is left to the
		/// BaseCardSectionRow constructor.
		/// </summary>
		internal RouteMainInfo(ObjectInitializationData data)
			: base(data) { }

		/// <summary>
		/// Автор
		/// </summary>
		public StaffEmployee Author
		{
			// A reference-type cast, so if GetValue yields null the getter returns null rather
			// than throwing.
			get { return (StaffEmployee)GetValue(AuthorProperty); }
			set { SetValue(AuthorProperty, value); }
		}

		/// <summary>
		/// Наименование
		/// </summary>
		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}

		/// <summary>
		/// Описание
		/// </summary>
		public string Content
		{
			get { return (string)GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		/// <summary>
		/// Структура маршрута
		/// </summary>
		public string LayoutXml
		{
			// Holds the route layout as a plain string; this accessor does no XML parsing or
			// checking, so the text is stored exactly as given.
			get { return (string)GetValue(LayoutXmlProperty); }
			set { SetValue(LayoutXmlProperty, value); }
		}

		/// <summary>
		/// Руководство
		/// </summary>
		public ReferenceList ReferenceList
		{
			get { return (ReferenceList)GetValue(ReferenceListProperty); }
			set { SetValue(ReferenceListProperty, value); }
		}

		/// <summary>
		/// Подписал
		/// </summary>
		public StaffEmployee Signer
		{
			get { return (StaffEmployee)GetValue(SignerProperty); }
			set { SetValue(SignerProperty, value); }
		}

		/// <summary>
		/// Дата подписания
		/// </summary>
		public DateTime? SignDate
		{
			// The cast to DateTime? accepts a null from GetValue, which matches the null default
			// registered for all three date properties.
			get { return (DateTime?)GetValue(SignDateProperty); }
			set { SetValue(SignDateProperty, value); }
		}

		/// <summary>
		/// Дата начала
		/// </summary>
		public DateTime? StartDate
		{
			get { return (DateTime?)GetValue(StartDateProperty); }
			set { SetValue(StartDateProperty, value); }
		}

		/// <summary>
		/// Дата окончания
		/// </summary>
		public DateTime? EndDate
		{
			get { return (DateTime?)GetValue(EndDateProperty); }
			set { SetValue(EndDateProperty, value); }
		}

		/// <summary>
		/// Приоритет
		/// </summary>
		public RoutePriority Priority
		{
			get
			{
				// A boxed enum cannot be unboxed from null, so an empty value is replaced by
				// PriorityProperty.DefaultValue, which is registered above as
				// RoutePriority.Normal.
				var priority = GetValue(PriorityProperty);
				if (priority != null)
					return (RoutePriority)priority;
				return (RoutePriority)PriorityProperty.DefaultValue;
			}
			set { SetValue(PriorityProperty, value); }
		}

		/// <summary>
		/// Трудоемкость, дней
		/// </summary>
		public int? Duration
		{
			get
			{
				// Convert.ToInt32 is used instead of an unboxing cast: a boxed long 5 would throw
				// InvalidCastException when unboxed to int but converts to 5 here. Null is
				// returned unchanged, so an unset duration stays distinct from 0.
				var duration = GetValue(DurationProperty);
				if (duration != null)
					return Convert.ToInt32(duration);
				return null;
			}
			set { SetValue(DurationProperty, value); }
		}

		/// <summary>
		/// Трудоемкость, часов на выполнение
		/// </summary>
		public int Laboriousness
		{
			// Convert.ToInt32 turns a null stored value into 0, so an unset laboriousness reads as
			// 0 hours; a stored value outside the int range throws OverflowException.
			get { return Convert.ToInt32(GetValue(LaboriousnessProperty)); }
			set { SetValue(LaboriousnessProperty, value); }
		}

		/// <summary>
		/// Срочность
		/// </summary>
		public TaskGroupUrgency Urgency
		{
			get
			{
				// Uses the same fallback as Priority, but UrgencyProperty is registered without an
				// explicit default, so the result for an empty value depends on the default that
				// Register assigns.
				var urgency = GetValue(UrgencyProperty);
				if (urgency != null)
					return (TaskGroupUrgency)urgency;
				return (TaskGroupUrgency)UrgencyProperty.DefaultValue;
			}
			set { SetValue(UrgencyProperty, value); }
		}

		/// <summary>
		/// Процесс
		/// </summary>
		public BaseCardProcess Process
		{
			get { return (BaseCardProcess)GetValue(ProcessProperty); }
			set { SetValue(ProcessProperty, value); }
		}
	}
}
