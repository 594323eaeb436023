/*
 * Supplies the home page of the common settings extension with one grouping, by category.
 * GetGroups rebuilds the shared groups dictionary for the requested grouping. The GroupingChanged
 * handler reads that dictionary to put every node into the category group, so it relies on
 * GetGroups having run for the current grouping first.
 */
using System;
using System.Collections.Generic;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;

namespace CalleFen.Platform.Settings.Common.AddIn
{
	/// <summary>
	/// Домашняя страница расширения <see cref="CommonExtension" />.
	/// </summary>
	internal sealed class CommonExtensionHomePage: ExtensionHomePage
	{
		#region Поля

		/// <summary>
		/// Группы страницы.
		/// </summary>
		private Dictionary<string, ExtensionNodeGroup> groups;

		/// <summary>
		/// Первый вариант группировки (по категориям).
		/// </summary>
		private static readonly ExtensionPageGrouping categoryGrouping = new ExtensionPageGrouping(
			Resources.Name_CategoryGroup, Resources.Name_CategoryGroup);

		#endregion Поля


		#region Конструкторы

		/// <summary>
		/// Конструктор.
		/// </summary>
		public CommonExtensionHomePage()
		{
			GroupingChanged += TestExtensionPage_GroupingChanged;
		}

		#endregion Конструкторы


		#region Свойства

		/// <summary>
		/// Варианты группировок страницы.
		/// </summary>
		protected override ExtensionPageGrouping[] Groupings
		{
			// Returns a new array on each read, always holding the same static grouping instance
			// that GetGroups compares against with Equals.
			get { return new[] {categoryGrouping}; }
		}

		#endregion Свойства


		#region Методы

		/// <summary>
		/// Получить группы.
		/// </summary>
		/// <param name="grouping">Группировка страницы.</param>
		/// <returns>Массив групп.</returns>
		protected override ExtensionNodeGroup[] GetGroups(ExtensionPageGrouping grouping)
		{
			// The empty grouping yields null rather than an empty array, and the dictionary from
			// the previous call is left in place.
			if (!grouping.Equals(EmptyGrouping))
			{
				groups = new Dictionary<string, ExtensionNodeGroup>();

				if (grouping.Equals(categoryGrouping))
				{
					var categoryGroup = new ExtensionNodeGroup(Resources.Name_CategoryGroup,
						Resources.Name_CategoryGroup);
					groups.Add(Resources.Name_CategoryGroup, categoryGroup);
				}

				// For any grouping other than the category one, the dictionary stays empty and a
				// zero-length array is returned.
				var result = new ExtensionNodeGroup[groups.Count];
				groups.Values.CopyTo(result, 0);
				return result;
			}

			return null;
		}

		/// <summary>
		/// Обработчик события "Изменена группировка".
		/// </summary>
		private void TestExtensionPage_GroupingChanged(object sender, EventArgs e)
		{
			foreach (ExtensionNode node in ExtensionNode.Nodes)
			{
				if (groups.ContainsKey(Resources.Name_CategoryGroup))
				{
					node.Group = groups[Resources.Name_CategoryGroup];
				}
			}
		}

		#endregion Методы
	}
}
