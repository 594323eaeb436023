/*
 * Settable data holder describing one navigator command; the properties are virtual so subclasses
 * can compute them.
 */
using System.Drawing;
using CalleFen.Platform;

namespace CalleFen.Platform.Extensibility
{
	public class NavCommand
	{
		/// <summary>
		/// Holds NavCommandTypes bits, combinable, e.g. Menu | ToolBar = 3.
		/// </summary>
		public virtual NavCommandTypes CommandType { get; set; }

		public virtual Icon Icon { get; set; }

		public virtual string Name { get; set; }

		public virtual string Description { get; set; }

		public virtual string SubName { get; set; }

	}
}
