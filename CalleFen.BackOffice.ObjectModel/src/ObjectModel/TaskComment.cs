/*
 * Holds one comment row of a card section. Author, creation date and text each sit under a
 * property registered with ObjectProperty.Register and are read or written through GetValue and
 * SetValue. ShortContent stores nothing; it builds a one-line preview from Content on every read.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Строка секции Комментарии карточки задания
	/// </summary>
	public class TaskComment : BaseCardSectionRow
	{
        internal TaskComment()
        {
        }

        /// <summary>
        /// Builds the row from initialization data handed to the base class, while the
        /// parameterless constructor creates an empty row.
        /// </summary>
        internal TaskComment(ObjectInitializationData data) : base(data)
        {
        }

        #region Свойства
        #region Author

        /// <summary>
        /// Свойство "Автор"
        /// </summary>
        public static readonly ObjectProperty AuthorProperty = ObjectProperty.Register("Author", typeof(StaffEmployee), typeof(TaskComment));

        /// <summary>
        /// Автор
        /// </summary>
        public StaffEmployee Author
        {
            get { return (StaffEmployee)GetValue(AuthorProperty); }
            set { SetValue(AuthorProperty, value); }
        }
        #endregion

        #region CreationDate

        /// <summary>
        /// Свойство "Дата создания"
        /// </summary>
        public static readonly ObjectProperty CreationDateProperty = ObjectProperty.Register("CreationDate",
            typeof(DateTime), typeof(TaskComment));

        /// <summary>
        /// Дата создания
        /// </summary>
        public DateTime CreationDate
        {
            get { return (DateTime)GetValue(CreationDateProperty); }
            set { SetValue(CreationDateProperty, value); }
        }
        #endregion

        #region Content

        /// <summary>
        /// Свойство "Комментарий"
        /// </summary>
        public static readonly ObjectProperty ContentProperty = ObjectProperty.Register("Content",
            typeof(string), typeof(TaskComment));
        /// <summary>
        /// Комментарий
        /// </summary>
        public string Content
        {
            get { return (string)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
        #endregion

        /// <summary>
        /// Короткий комментарий, который содержит только первую строку Content
        /// </summary>
        public string ShortContent
        {
            get
            {
                // A null or empty Content gives null rather than an empty preview.
                if (string.IsNullOrEmpty(Content))
                    return null;

                // Splitting on both '\r' and '\n' turns a Windows line break into two separators,
                // so "first\r\nsecond" yields ["first", "", "second"], three parts, and the result
                // is "first...". Trimming first stops leading or trailing breaks from adding
                // parts.
                var lines = Content.Trim().Split('\n', '\r');
                // With a single part the untrimmed Content is returned, so "abc\n" comes back as
                // "abc\n" and "   " as "   ".
                if (lines.Length <= 1)
                    return Content;

                return lines[0] + "...";
            }

        }
        #endregion



    }
}
