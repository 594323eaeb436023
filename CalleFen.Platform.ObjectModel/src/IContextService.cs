/*
 * Declares one method through which an implementation is handed an ObjectContext.
 */
using CalleFen.Platform.ObjectManager;
using System.Data.Common;

namespace CalleFen.Platform.ObjectModel
{
	public interface IContextService
	{
		void SetContext(ObjectContext context);
	}
}
