/*
 * Looks up the SecurityClass describing an object type Guid.
 */
using System;

namespace CalleFen.Platform.Security.Configuration
{
	public interface ISecurityClassProvider
	{
		SecurityClass GetSecurityClass(Guid objectType);
	}
}
