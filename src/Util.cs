/*
 * Parses a name into enum T with Enum.Parse, which is case-sensitive and throws on unknown names.
 */
using System;

public class Util {
	public Util() {
	}

	public static T StringToEnum<T>(string stringValue) {
		return (T)Enum.Parse(typeof(T), stringValue);
	}

}
