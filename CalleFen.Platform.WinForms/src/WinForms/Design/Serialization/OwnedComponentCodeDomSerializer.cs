/*
 * Serializes a component of type T with the code generator registered for T's base type, then
 * appends a statement that assigns this to the component's Owner property. The generated code
 * therefore links the component to the object being designed. Deserialization is handed entirely
 * to the base type's serializer.
 */
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace CalleFen.Platform.WinForms.Design.Serialization
{
	internal sealed class OwnedComponentCodeDomSerializer<T> : CodeDomSerializer where T : IComponent
	{

		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			if (manager == null)
				throw Error.ArgumentNull("manager");
			if (codeObject == null)
				throw Error.ArgumentNull("codeObject");

			// The base type's serializer is used. If none is registered, null is returned.
			CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(T).BaseType, typeof(CodeDomSerializer));
			if (serializer == null)
				return null;

			return serializer.Deserialize(manager, codeObject);
		}

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(T).BaseType, typeof(CodeDomSerializer));
			if (serializer == null)
				return null;

			object codeObject = serializer.Serialize(manager, value);

			CodeStatementCollection statements = codeObject as CodeStatementCollection;
			if (statements != null)
			{
				// The statement "component.Owner = this" is appended only when the base serializer
				// produced statements and an expression for the component is found.
				CodeExpression target = GetExpression(manager, value);
				if (target != null)
				{
					CodeAssignStatement assignStmt = new CodeAssignStatement(new CodePropertyReferenceExpression(target, "Owner"), new CodeThisReferenceExpression());
					statements.Add(assignStmt);
				}
			}

			return codeObject;
		}
	}
}
