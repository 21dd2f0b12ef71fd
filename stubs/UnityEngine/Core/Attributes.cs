// Stand-in for the UnityEngine attributes src uses: SerializeField, RequireComponent, SelectionBase.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type p_type) { m_Type0 = p_type; }
		public RequireComponent(Type p_type, Type p_type2) { m_Type0 = p_type; m_Type1 = p_type2; }
		public RequireComponent(Type p_type, Type p_type2, Type p_type3) { m_Type0 = p_type; m_Type1 = p_type2; m_Type2 = p_type3; }
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public sealed class SelectionBase : Attribute { }
}
