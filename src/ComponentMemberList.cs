/*
 * Records the field and property names chosen for one component, identified by name and
 * componentIndex, in two serializable string arrays. Adding a name grows its array by one and
 * copies the old entries across. Removing a name rebuilds the array through an ArrayList.
 * SortMembers orders both arrays, and IsEmpty reports when neither holds a name.
 */
using System;
using System.Collections;

[Serializable]
public class ComponentMemberList
{
    public string name;
    public int componentIndex;
    public string[] fields = new string[0];
    public string[] properties = new string[0];

    public ComponentMemberList()
    {
    }

    /// <summary>
    /// Appends only when MiscUtil.FindStringInArray reports the name absent, so repeated adds leave
    /// a single copy at the end of the array.
    /// </summary>
    public void AddField(string f)
    {
        if (!MiscUtil.FindStringInArray(f, this.fields))
        {
            string[] temp = this.fields;
            this.fields = new string[temp.Length + 1];
            temp.CopyTo(fields, 0);
            fields[fields.Length - 1] = f;
        }
    }

    public void AddProperty(string p)
    {
        if (!MiscUtil.FindStringInArray(p, this.properties))
        {
            string[] temp = this.properties;
            this.properties = new string[temp.Length + 1];
            temp.CopyTo(this.properties, 0);
            this.properties[properties.Length - 1] = p;
        }
    }

    /// <summary>
    /// removeIndex ends at the last matching position, so if the array holds a name twice only that
    /// last copy is dropped. With no match, the array is left unchanged.
    /// </summary>
    public void RemoveField(string f)
    {
        int removeIndex = -1;
        ArrayList list = new ArrayList();
        for (int i = 0; i < this.fields.Length; i++)
        {
            list.Add(this.fields[i]);
            if (f == this.fields[i])
            {
                removeIndex = i;
            }
        }
        if (removeIndex > -1)
        {
            list.RemoveAt(removeIndex);
            this.fields = (string[])list.ToArray(typeof(string));
        }
    }

    public void RemoveProperty(string p)
    {
        int removeIndex = -1;
        ArrayList list = new ArrayList();
        for (int i = 0; i < this.properties.Length; i++)
        {
            list.Add(this.properties[i]);
            if (p == this.properties[i])
            {
                removeIndex = i;
            }
        }
        if (removeIndex > -1)
        {
            list.RemoveAt(removeIndex);
            this.properties = (string[])list.ToArray(typeof(string));
        }
    }

    /// <summary>
    /// Sorts each array with ArrayList's default comparer, which orders strings by the current
    /// culture.
    /// </summary>
    public void SortMembers()
    {
        ArrayList m = new ArrayList();
        for (int i = 0; i < this.fields.Length; i++)
        {
            m.Add(this.fields[i]);
        }
        m.Sort();
        this.fields = (string[])m.ToArray(typeof(string));
        m.Clear();
        for (int i = 0; i < this.properties.Length; i++)
        {
            m.Add(this.properties[i]);
        }
        m.Sort();
        this.properties = (string[])m.ToArray(typeof(string));
    }

    public bool IsEmpty()
    {
        if (this.fields.Length == 0 && this.properties.Length == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
