using System;
using System.Collections;

public class ComponentMemberListComparer : IComparer
{
	private static ComponentMemberList l1;
	private static ComponentMemberList l2;

	int IComparer.Compare (object a, object b)
	{
		ComponentMemberListComparer.l1 = (ComponentMemberList)a;
		ComponentMemberListComparer.l2 = (ComponentMemberList)b;
		return ComponentMemberListComparer.l1.name.CompareTo (ComponentMemberListComparer.l2.name);
	}
}
