using System;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Names the service contract that a context service class implements (a service factory hands
	/// the class out for that type). Declarative: the factories register their services in code.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ImplementationAttribute : Attribute
	{
		public ImplementationAttribute(Type serviceType)
		{
			ServiceType = serviceType;
		}

		public Type ServiceType { get; private set; }
	}

	/// <summary>
	/// Names a type (a service or an object type with its mapper) that a context service needs in
	/// its context. Declarative, like <see cref="ImplementationAttribute"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed class DependsOnServiceAttribute : Attribute
	{
		public DependsOnServiceAttribute(Type serviceType)
		{
			ServiceType = serviceType;
		}

		public Type ServiceType { get; private set; }
	}
}
