using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Содержит список полных XML-схем <see cref="T:CalleFen.BackOffice.Xml.Schemas.TaskTreeInfo" />, описывающих поддеревья задач, которые необходимо копировать.
	/// </summary>
	public sealed class TasksTreeInfo
	{
		#region Variables
		/// <summary>
		/// Filled only by Load; each Load call appends, so loading twice without clearing holds
		/// both sets of entries.
		/// </summary>
		private List<TaskTreeInfo> rootTasksTreeInfos = new List<TaskTreeInfo>();
		/// <summary>
		/// Shared by all instances and created lazily on first use.
		/// </summary>
		private static XmlSerializer serializer;
		#endregion

		#region Properties
		/// <summary>
		/// Возвращает коллекцию информации, описывающей подзадачи дерева задач.
		/// </summary>
		public IList<TaskTreeInfo> RootTasksTreeInfos
		{
			get { return rootTasksTreeInfos; }
		}

		/// <summary>
		/// Возвращает сериализатор типа <see cref="T:CalleFen.BackOffice.Xml.Schemas.TasksTreeInfo" />.
		/// </summary>
		internal static XmlSerializer Serializer
		{
			get
			{
				// The null check is not locked; two threads may each build a serializer, and one
				// simply replaces the other.
				if (serializer == null)
					serializer = new XmlSerializer(typeof(CalleFen.BackOffice.Xml.Schemas.TasksTreeInfo));
				return serializer;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Загружает информацию о дереве задач и подзадачах из XML-документа.
		/// </summary>
		/// <param name="reader">Экземпляр <see cref="T:System.Xml.XmlReader" />, с помощью которой загружается XML-документ. Не может быть null. </param>
		public void Load(XmlReader reader)
		{
			// Checked first so a null reader fails with an argument error instead of inside the
			// deserializer.
			if (reader == null)
				throw Error.ArgumentNull("reader");

			// Deserializes the whole document into the schema type before any entries are added,
			// so a malformed document adds nothing.
			var tasksTreeInfo = (CalleFen.BackOffice.Xml.Schemas.TasksTreeInfo)Serializer.Deserialize(reader);

			Load(tasksTreeInfo);
		}

		private void Load(CalleFen.BackOffice.Xml.Schemas.TasksTreeInfo tasksTreeInfo)
		{
			// A document with no TaskTreeInfos element leaves the array null; that case adds no
			// entries instead of failing.
			if (tasksTreeInfo.TaskTreeInfos != null)
				for (int i = 0; i < tasksTreeInfo.TaskTreeInfos.Length; i++)
				{
					var t = new TaskTreeInfo();
					// Each schema entry is converted into a TaskTreeInfo, which loads its own
					// subtree.
					t.Load(tasksTreeInfo.TaskTreeInfos[i]);
					RootTasksTreeInfos.Add(t);
				}
		}
		#endregion
	}
}
