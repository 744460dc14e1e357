/*
 * Converts enum members to and from names, positions and integers, and reads display names from
 * EnumNameAttribute. Positions follow either underlying value order or the order set by
 * EnumOrderAttribute on each field, and index and value conversions come in matching pairs for
 * both orders. The AutoSelect methods choose the attribute pair when the enum has a field carrying
 * EnumOrderAttribute. Methods that check for an enum type call D.warn and return a default when T
 * is not one.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Linq;

public static class EnumUtil
{
	public static string GetName <T>(T kind )
	{
		if (!typeof(T).IsEnum)
		{
			D.warn (typeof(T).Name + " is not Enum! return default value.");
			return string.Empty;
		}
		return Enum.GetName (typeof(T), kind);
	}
	
	public static int ConvertToIdx <T>(T kind)
	{
		if (!typeof(T).IsEnum)
		{
			D.warn (typeof(T).Name + " is not Enum! return default value.");
			return 0;
		}
		// Enum.GetValues is sorted by underlying value, so for { A = 1, B = 5, C = 3 } the
		// positions are A 0, C 1, B 2. A value with no match also returns 0, the same as the first
		// position.
		Array ay = Enum.GetValues(typeof(T)); 
		int i = 0; 
		foreach (var enumelem in ay) { 
			if (object.Equals (enumelem, kind)) {
				return i;
			}
			++i;
		}
		return 0;
	}

	public static int ConvertToIdxUseAttribute <T>(T kind)
	{
		if (!typeof(T).IsEnum)
		{
			D.warn (typeof(T).Name + " is not Enum! return default value.");
			return 0;
		}
		// Position in SortEnum order. With Order A = 2, B = 0, C = 1 the result for A is 2.
		T[] ay = SortEnum<T>(); 
		int i = 0; 
		foreach (var enumelem in ay) { 
			if (object.Equals (enumelem, kind)) {
				return i;
			}
			++i;
		}
		return 0;
	}

	public static string GetAttributeName<T>(T kind)
	{
		if (!typeof(T).IsEnum)
		{
			D.warn (typeof(T).Name + " is not Enum! return default value.");
			return string.Empty;
		}

		var ay = GetAttributeNameAy <T>();
		// The names array and this index are both in underlying value order.
		var i = ConvertToIdx <T>(kind);
		if (GUtil.CheckIndex<string> (ay, i))
			return ay[i];
		return string.Empty;

	}

	public static string[] GetAttributeNameAy <T>()
	{
		if (!typeof(T).IsEnum)
		{
			D.warn (typeof(T).Name + " is not Enum! return default value.");
			return null;
		}
		var ay = GetEnumNameAttributeAy <T>();
		return ay;
	}

	public static int AutoSelectConverToIdx <T> (T kind)
	{
		int idx = 0;
		Type type = typeof(T);
		// Public members of an enum are its named fields, so the attribute path is taken when at
		// least one field has EnumOrderAttribute. SortEnum then requires it on every field.
		MemberInfo[] member = type.GetMembers().Where(m => m.GetCustomAttributes (typeof(EnumOrderAttribute), false).Length > 0).ToArray();
		if (member.Length > 0)
		{
			idx = ConvertToIdxUseAttribute <T> (kind);
		}
		else
		{
			idx = ConvertToIdx <T> (kind);
		}
		return idx;
	}

	public static int ConvertToValue <T>(int Idx)
	{
		if (!typeof(T).IsEnum)
		{
			D.warn (typeof(T).Name + " is not Enum! return default value.");
			return 0;
		}
		Array ay = Enum.GetValues(typeof(T));
		// An index out of range calls D.error and gives 0, which is also the result for a member
		// whose value is 0.
		if (!GUtil.CheckIndex<T> (ay, Idx))
		{
			D.error ("ConvertToValue Out Of Range");
			return 0;
		}
		// For the example enum above, index 1 gives 3.
		return Convert.ToInt32 ((T)ay.GetValue (Idx));
	}

	public static int ConvertToValueUseAttribute <T>(int Idx)
	{
		if (!typeof(T).IsEnum)
		{
			D.warn (typeof(T).Name + " is not Enum! return default value.");
			return 0;
		}
		T[] ay = SortEnum<T>();
		if (!GUtil.CheckIndex<T> (ay, Idx))
		{
			D.error ("ConvertToValue Out Of Range");
			return 0;
		}
		return Convert.ToInt32 (ay [Idx]);
	}

	public static int AutoSelectConverToValue <T>(int Idx)
	{
		int i = 0;
		Type type = typeof(T);
		MemberInfo[] member = type.GetMembers().Where(m => m.GetCustomAttributes (typeof(EnumOrderAttribute), false).Length > 0).ToArray();
		if (member.Length > 0)
		{
			i = ConvertToValueUseAttribute <T> (Idx);
		}
		else
		{
			i = ConvertToValue <T> (Idx);
		}
		return i;
	}

	public static T[] SortEnum<T>()
	{
		Type myEnumType = typeof(T);
		T[] myEnumTypes = Enum.GetValues(myEnumType).Cast<T>().ToArray();
		string[] names = Enum.GetNames(myEnumType);
		// Every named field must carry EnumOrderAttribute, otherwise indexing the empty attribute
		// array throws. GetNames and GetValues share value order, so orders[k] belongs to
		// myEnumTypes[k].
		int[] orders = Array.ConvertAll (names, n => { EnumOrderAttribute attribute = (EnumOrderAttribute)(myEnumType.GetField (n).GetCustomAttributes (typeof(EnumOrderAttribute), false))[0]; return attribute.Order; });
		// Sorts the values by the Order keys, moving both arrays together. Array.Sort is unstable,
		// so members with equal Order have no fixed relative order.
		Array.Sort (orders, myEnumTypes);
		return myEnumTypes;
	}

	public static T IntToEnum<T>(int i)
	{
		if(!typeof(T).IsEnum)
		{
			D.warn (typeof(T).Name + " is not Enum! return default value.");
			return default(T);
		}
		
		Array ay = Enum.GetValues(typeof(T));
		foreach(var enumelem in ay) {
			// Compares by numeric value whatever the underlying type is.
			if(Convert.ToInt64 (enumelem) == i) {
				return (T)enumelem;
			}
		}
		// With no match the result is default(T), numeric 0, whether or not a member has that
		// value.
		D.warn ("Can not find enum value of " + i + " return default value.");
		return default(T);
	}

	public static bool IntCheckHaveEnum<T>(int i)
	{
		if(!typeof(T).IsEnum)
		{
			D.warn (typeof(T).Name + " is not Enum! return default value.");
			return false;
		}


		Array ay = Enum.GetValues (typeof(T));
		foreach (var enumelem in ay) {
			if (Convert.ToInt64 (enumelem) == i) {
				return true;
			}
		}
		D.warn ("Can not find enum value of " + i + " return default value.");
		return false;
	}

	/// <summary>
	/// Each overload widens the receiver to int before the lookup.
	/// </summary>
	public static bool CheckHaveEnum<T>(this int i)
	{
		return IntCheckHaveEnum<T>(i);
	}
	public static bool CheckHaveEnum<T>(this ushort i)
	{
		return IntCheckHaveEnum<T>(i);
	}
	public static bool CheckHaveEnum<T>(this byte i)
	{
		return IntCheckHaveEnum<T>(i);
	}
	public static T ToEnum<T>(this int i)
	{
		return IntToEnum <T> (i);
	}
	public static T ToEnum<T>(this short i)
	{
		return IntToEnum <T> (i);
	}
	public static T ToEnum<T>(this ushort i)
	{
		return IntToEnum <T> (i);
	}
	public static T ToEnum<T>(this byte i)
	{
		return IntToEnum <T> (i);
	}

	/// <summary>
	/// Widening keeps the sign, so sbyte -1 matches a member whose value is -1.
	/// </summary>
	public static T ToEnum<T>(this sbyte i)
	{
		return IntToEnum <T> (i);
	}


	static string[] GetEnumNameAttributeAy<T>()
	{
		Type myEnumType = typeof(T);
		string[] names = Enum.GetNames(myEnumType);
		// Like SortEnum, this requires EnumNameAttribute on every field, and the names come out in
		// underlying value order.
		string[] enumName =Array.ConvertAll(names, n =>{ EnumNameAttribute attribute = (EnumNameAttribute)(myEnumType.GetField (n).GetCustomAttributes (typeof(EnumNameAttribute), false))[0]; return attribute.Name;});
		return enumName;
	}


}

/// <summary>
/// SortEnum is the only reader of Order, and an attribute whose Order is never set sorts as 0.
/// </summary>
[AttributeUsage (AttributeTargets.Field, AllowMultiple = false)]
public class EnumOrderAttribute: Attribute
{
	public EnumOrderAttribute()
	{
	}
	public int Order {get; set;}
}

/// <summary>
/// GetAttributeName returns Name for the member it marks.
/// </summary>
[AttributeUsage (AttributeTargets.Field, AllowMultiple = false)]
public class EnumNameAttribute: Attribute
{
	public EnumNameAttribute()
	{}
	public string Name {get; set;}
}
