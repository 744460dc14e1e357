using System;

/// <summary>
/// The fixed element count of an array field of a data record, as the record is laid out in the
/// data files and packets.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class myattAttribute : Attribute
{
    public readonly int Size;

    public myattAttribute(int size)
    {
        Size = size;
    }
}
