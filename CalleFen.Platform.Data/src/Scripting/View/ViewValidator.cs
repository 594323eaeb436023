using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CalleFen.Platform.Data.Metadata.ViewModel;

namespace CalleFen.Platform.Data.Scripting.View
{
	/// <summary>
	/// Валидатор представления карточки.
	/// </summary>
	internal sealed class ViewValidator
	{
		private const string mainAlias = "Main";
		private const string InstAlias = "Inst";
		private const string InstDateAlias = "tDate";
		private const string InstReadAlias = "tInstRead";
		private const string ShortcutAlias = "Shortcuts";
		private const string CardsAlias = "tCards";
		private const string TreeAlias = "Tree";

		private static readonly Regex badSqlName = new Regex(@"[^\w]", RegexOptions.Singleline);
		private static readonly Regex badTableName = new Regex(@"[\s]", RegexOptions.Singleline);
		private string columnContext;

		/// <summary>
		/// Установить контекст для валидации колонки представления.
		/// </summary>
		/// <param name="viewColumnName">Наименование колонки представления.</param>
		public void SetContext(string viewColumnName)
		{
			columnContext = viewColumnName;
		}

		/// <summary>
		/// Сбросить контекст валидации колонки представления.
		/// </summary>
		public void ResetContext()
		{
			columnContext = string.Empty;
		}

		/// <summary>
		/// Проверить имена объектов, используемых для сбора данных карточки.
		/// </summary>
		/// <param name="sectionField">Валидируемый объект.</param>
		/// <exception cref="ArgumentException">Некорректное имя объекта или псевдоним.</exception>
		public void Check(SectionFieldRef sectionField)
		{
			if (sectionField != null)
			{
				CheckSqlName(sectionField.SectionAlias, Resources.Error_InvalidSectionAlias);
				CheckSqlName(sectionField.Name, Resources.Error_InvalidFieldName);
				CheckSqlName(sectionField.Alias, Resources.Error_InvalidAlias);
			}
		}

		/// <summary>
		/// Проверить имена объектов, используемых для сбора данных карточки.
		/// </summary>
		/// <param name="dataItem">Валидируемый объект.</param>
		/// <exception cref="ArgumentException">Некорректное имя объекта или псевдоним.</exception>
		public void Check(DataItem dataItem)
		{
			if (dataItem != null)
			{
				if (!string.IsNullOrEmpty(dataItem.SectionName))
				{
					CheckSqlName(dataItem.SectionName, Resources.Error_InvalidSectionAlias);
					CheckSqlName(dataItem.Value, Resources.Error_InvalidFieldName);
				}
				else if (dataItem.IsParam)
				{
					CheckSqlName(dataItem.Value, Resources.Error_InvalidAlias);
				}
			}
		}

		/// <summary>
		/// Проверить имена объектов, используемых для группировки и агрегации данных карточек.
		/// </summary>
		/// <param name="aggregation">Валидируемый объект.</param>
		/// <exception cref="ArgumentException">Некорректное имя объекта или псевдоним.</exception>
		public void Check(Aggregation aggregation)
		{
			if (aggregation != null)
			{
				CheckSqlName(aggregation.SectionName, Resources.Error_InvalidSectionAlias);
				if (!string.IsNullOrEmpty(aggregation.PrimaryKey))
					CheckSqlName(aggregation.PrimaryKey, Resources.Error_InvalidFieldName);
				if (!string.IsNullOrEmpty(aggregation.OrderSection))
				{
					CheckSqlName(aggregation.OrderSection, Resources.Error_InvalidSectionAlias);
					CheckSqlName(aggregation.OrderField, Resources.Error_InvalidFieldName);
				}
			}
		}

		/// <summary>
		/// Проверить объект представления.
		/// </summary>
		/// <param name="joinDef">Валидируемый объект.</param>
		/// <exception cref="ArgumentException">Некорректное имя объекта или псевдоним.</exception>
		public void Check(JoinDef joinDef)
		{
			if (joinDef != null)
			{
				CheckSqlName(joinDef.Name, Resources.Error_InvalidSectionAlias);
				CheckSqlName(joinDef.DestField, Resources.Error_InvalidFieldName);
				CheckSqlName(joinDef.SourceName, Resources.Error_InvalidSectionAlias);
				CheckSqlName(joinDef.SourceField, Resources.Error_InvalidFieldName);
				if (!string.IsNullOrEmpty(joinDef.PrimaryKeyField))
					CheckSqlName(joinDef.PrimaryKeyField, Resources.Error_InvalidFieldName);
				if (!string.IsNullOrEmpty(joinDef.TableName))
					CheckTableName(joinDef.TableName, Resources.Error_InvalidTableName);
				if (joinDef.TreeInfo != null)
				{
					CheckSqlName(joinDef.TreeInfo.KeyField, Resources.Error_InvalidFieldName);
					CheckSqlName(joinDef.TreeInfo.ParentKeyField, Resources.Error_InvalidFieldName);
				}
				Check(joinDef.ConditionGroup);
			}
		}

		/// <summary>
		/// Проверить условие.
		/// </summary>
		/// <param name="conditionGroup">Группа условий.</param>
		public void Check(DataConditionGroup conditionGroup)
		{
			if (conditionGroup != null)
			{
				if (conditionGroup.Conditions != null)
				{
					foreach (DataCondition condition in conditionGroup.Conditions)
						Check(condition);
				}

				if (conditionGroup.ConditionGroups != null)
				{
					foreach (DataConditionGroup subGroup in conditionGroup.ConditionGroups)
						Check(subGroup);
				}
			}
		}

		/// <summary>
		/// Проверить объект.
		/// </summary>
		/// <param name="condition">Валидируемый объект.</param>
		/// <exception cref="ArgumentException">Некорректное имя объекта или псевдоним.</exception>
		public void Check(DataCondition condition)
		{
			if (condition != null && condition.ConditionItems != null)
			{
				foreach (DataConditionItem item in condition.ConditionItems)
					Check(item);
			}
		}

		public void Check(DataConditionItem item)
		{
			if (item != null)
			{
				if (!string.IsNullOrEmpty(item.SectionName))
				{
					CheckSqlName(item.SectionName, Resources.Error_InvalidSectionAlias);
					CheckSqlName(item.Value, Resources.Error_InvalidFieldName);
				}
				else if (item.IsParam)
				{
					CheckSqlName(item.Value, Resources.Error_InvalidFieldName);
				}
			}
		}

		public void Check(ViewObjectCollection<ViewDataSorting> sortColumns)
		{
			foreach (ViewDataSorting sort in sortColumns)
				CheckSqlName(sort.SortColumn, Resources.Error_InvalidFieldName);
		}

		/// <summary>
		/// Проверить объекты условий связи с секцией, нет ли циклич. ссылок.
		/// </summary>
		/// <exception cref="ArgumentException">Секции представления имеют циклические ссылки.</exception>
		public static void CheckCycles(ViewObjectCollection<JoinDef> joinDefs)
		{
			List<Node> nodes = new List<Node>
								{
									new Node { Name = mainAlias }, new Node { Name = InstAlias },
									new Node { Name = InstDateAlias }, new Node { Name = InstReadAlias },
									new Node { Name = ShortcutAlias }, new Node { Name = CardsAlias },
									new Node { Name = TreeAlias }
								};

			foreach (JoinDef def in joinDefs)
			{
				Node node = new Node { Name = def.Name };

				if (def.ConditionGroup != null)
					GetRefs(def.ConditionGroup, node.RefsTo);

				node.RefsTo.Remove(def.Name);

				node.RefsTo.Add(TranslateAlias(def.SourceName));

				nodes.Add(node);
			}

			// проверяем узлы на предмет циклов
			List<Node> cycleNodes;
			if (CycleFinder.HasCycle(nodes, out cycleNodes))
			{
				StringBuilder names = new StringBuilder("(");
				foreach (string s in cycleNodes.Select(cycleNode => cycleNode.Name))
				{
					names.Append(s);
					names.Append(" ");
				}
				names.Append(")");
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resources.Error_JoinDefCycle, names));
			}
		}

		private static string TranslateAlias(string alias)
		{
			if (string.IsNullOrEmpty(alias))
				return mainAlias;

			return alias;
		}

		private static void GetRefs(DataConditionGroup conditionGroup, HashSet<string> refs)
		{
			foreach (string item in
				conditionGroup.Conditions
				.SelectMany(condition => condition.ConditionItems)
				.Select(conditionItem => TranslateAlias(conditionItem.SectionName)))
			{
				refs.Add(item);
			}
			foreach (DataConditionGroup subGroup in conditionGroup.ConditionGroups)
				GetRefs(subGroup, refs);
		}

		private void CheckSqlName(string name, string msgTemplate)
		{
			if (string.IsNullOrEmpty(name) || badSqlName.IsMatch(name))
			{
				string message = AddColumnInfo(string.Format(msgTemplate, name));
				throw new ArgumentException(message);
			}
		}

		private void CheckTableName(string name, string msgTemplate)
		{
			if (string.IsNullOrEmpty(name) || badTableName.IsMatch(name))
			{
				string message = AddColumnInfo(string.Format(msgTemplate, name));
				throw new ArgumentException(message);
			}
		}

		private string AddColumnInfo(string message)
		{
			if (!string.IsNullOrEmpty(columnContext))
				message = string.Format(CultureInfo.InvariantCulture, Resources.Error_ProcessColumn, columnContext) + ". " + message;

			return message;
		}

		#region Cycle-finder

		internal class Node
		{
			public Node()
			{
				RefsTo = new HashSet<string>();
			}

			public string Name { get; set; }

			public HashSet<string> RefsTo { get; set; }
		}

		internal static class CycleFinder
		{
			public static bool HasCycle(List<Node> nodes, out List<Node> cycleNodes)
			{
				bool[,] matrix = new bool[nodes.Count, nodes.Count];

				Dictionary<string, int> aliasToIndex = new Dictionary<string, int>();

				for (int i = 0; i < nodes.Count; i++)
					aliasToIndex.Add(nodes[i].Name, i);

				for (int i = 0; i < nodes.Count; i++)
				{
					foreach (string refAlias in nodes[i].RefsTo)
					{
						if (!aliasToIndex.ContainsKey(refAlias))
							throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resources.Error_UnknownJoinAlias, refAlias));

						int target = aliasToIndex[refAlias];

						matrix[i, target] = true;
					}
				}

#if DEBUG
				PrintMatrix(matrix, nodes.Count);
#endif

				int[] cycleIndexes;
				bool hasCycle = HasCycle(matrix, out cycleIndexes);

				cycleNodes = new List<Node>();

				if (hasCycle)
				{
					foreach (int index in cycleIndexes)
						cycleNodes.Add(nodes[index]);
				}

				return hasCycle;
			}

			private static bool HasCycle(bool[,] matrix, out int[] cycleNodes)
			{
				int length = matrix.GetLength(0);

				bool stop = false;

				while (!stop)
				{
					stop = !ExcludeNode(matrix, length);
				}

				List<int> nodes = new List<int>();

				bool hasCycle = false;

				for (int i = 0; i < length; i++)
				{
					if (!ColumnIsEmpty(matrix, length, i))
					{
						nodes.Add(i);
						hasCycle = true;
					}
				}

				cycleNodes = nodes.ToArray();

				return hasCycle;
			}

			private static bool ExcludeNode(bool[,] matrix, int length)
			{
				bool excluded = false;

				for (int i = 0; i < length; i++)
				{
					if (ColumnIsEmpty(matrix, length, i) && !RowIsEmpty(matrix, length, i))
					{
						MakeRowEmpty(matrix, length, i);
						excluded = true;
					}
					if (RowIsEmpty(matrix, length, i) && !ColumnIsEmpty(matrix, length, i))
					{
						MakeColumnEmpty(matrix, length, i);
						excluded = true;
					}
				}

				return excluded;
			}

			private static bool ColumnIsEmpty(bool[,] matrix, int length, int i)
			{
				bool empty = true;

				for (int j = 0; j < length; j++)
				{
					if (matrix[i, j])
					{
						empty = false;
						break;
					}
				}

				return empty;
			}

			private static void MakeColumnEmpty(bool[,] matrix, int length, int i)
			{
				for (int j = 0; j < length; j++)
					matrix[i, j] = false;
			}

			private static bool RowIsEmpty(bool[,] matrix, int length, int i)
			{
				bool empty = true;

				for (int j = 0; j < length; j++)
				{
					if (matrix[j, i])
					{
						empty = false;
						break;
					}
				}

				return empty;
			}

			private static void MakeRowEmpty(bool[,] matrix, int length, int i)
			{
				for (int j = 0; j < length; j++)
					matrix[j, i] = false;
			}

			private static void PrintMatrix(bool[,] matrix, int length)
			{
				System.Console.WriteLine("-------------");
				for (int i = 0; i < length; i++)
				{
					for (int j = 0; j < length; j++)
					{
						System.Console.Write(matrix[i, j] ? 1 : 0);
						System.Console.Write(" ");
					}
					System.Console.WriteLine();
				}
			}
		}

		#endregion
	}
}
