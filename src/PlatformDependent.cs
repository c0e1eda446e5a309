/*
 * Hands out a single shared ASCII text encoding, set once statically.
 */
using UnityEngine;
using System.Text;

public static class PlatformDependent{
	//variables
	static Encoding encoding;

	static PlatformDependent(){
		encoding = Encoding.ASCII;
	}

	public static Encoding GetEncoding(){
		return encoding;
	}
}
