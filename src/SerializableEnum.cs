/*
 * Holds an enum-type value in a Unity-serializable class; Value reads and writes only m_EnumValue.
 */
using System;
using UnityEngine;
 
[Serializable]
public class SerializableEnum<T>
	where T : struct, IConvertible
{
    public SerializableEnum()
	{
	}

	public T Value
	{
		get
		{
			return this.m_EnumValue;
		}
		set
		{
			this.m_EnumValue = value;
		}
	}


	[SerializeField]
	private string m_EnumValueAsString;

	[SerializeField]
	private T m_EnumValue;
}
