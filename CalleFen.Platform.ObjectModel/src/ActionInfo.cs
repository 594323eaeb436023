/*
 * Holds deferred callbacks with their target object and data, and runs them in list order.
 * ProcessList passes each action to ExecuteAction, which skips actions already flagged for
 * removal, runs the callback and flags non-recurrent actions. Flagged actions leave the list only
 * after the loop ends.
 */
using CalleFen.Platform.Tracing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalleFen.Platform.ObjectModel
{
	public class ActionInfo
	{
		public ActionState State { get; set; }

		public ObjectBase Object { get; set; }
		
		public object Data { get; set; }

		public bool ThrowOnError { get; set; }

		public bool Recurrent { get; set; }
	}
}

namespace CalleFen.Platform.ObjectModel
{
	public class ActionList
	{
		private readonly IList<ActionInfo> _actions;

		public ActionList()
		{
			_actions = new List<ActionInfo>();
		}

		public IList<ActionInfo> GetItems()
		{
			return _actions;
		}

		public void SetItems(IList<ActionInfo> actions)
		{
			if (actions != null)
			{
				_actions.Clear();

				foreach (var a in actions)
				{
					_actions.Add(a);
				}
			}
		}

		internal void ProcessList(Func<ActionInfo, bool> filterFunc = null)
		{
			var removeActions = new List<ActionInfo>();

			try
			{
				// The filter is applied lazily over the same list, so removals must wait until
				// enumeration ends; removing inside the loop would make the list enumerator throw.
				var actions = filterFunc != null ? _actions.Where(filterFunc) : _actions;

				foreach (var action in actions)
				{
					ExecuteAction(action);
					if (action.State.ShouldBeRemoved)
					{
						removeActions.Add(action);
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				throw;
			}
			finally
			{
				// This runs even when an action threw, so actions that already ran are still
				// removed.
				foreach (var ai in removeActions)
				{
					if (ai.State.ShouldBeRemoved)
					{
						_actions.Remove(ai);
					}
				}
			}
		}

		private void ExecuteAction(ActionInfo ai)
		{
			if (!ai.State.ShouldBeRemoved)
			{
				try
				{
					ai.State.Action(new ActionParameter(ai.Object, ai.Data));
				}
				catch (Exception ex)
				{
					Trace.TraceError(ex);

					if (ai.ThrowOnError)
					{
						throw;
					}
				}
				finally
				{
					// Non-recurrent actions are flagged whether the callback succeeded or failed,
					// so a failing one-shot action is not run again.
					if (!ai.Recurrent)
					{
						ai.State.ShouldBeRemoved = true;
					}
				}
			}
		}
	}
}

namespace CalleFen.Platform.ObjectModel
{
	public class ActionState
	{
		internal bool ShouldBeRemoved { get; set; }

		public Action<ActionParameter> Action { get; set; }
	}

	public class ActionParameter
	{
		private ObjectBase _object;
		private object _data;

		public ActionParameter(ObjectBase targetObject, object data)
		{
			_object = targetObject;
			_data = data;
		}

		public ObjectBase Object
		{
			get { return _object; }
			set { _object = value; }
		}

		public object Data
		{
			get { return _data; }
			set { _data = value; }
		}
	}
}
