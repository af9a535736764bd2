/*
 * Checks a requested Android permission against a fixed allow-list, then passes the dialog title,
 * message, callback GameObject name, callback method name and permission to a static Java plugin
 * method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PermissionGranter
{
	public const string RecordAudio = "android.permission.RECORD_AUDIO";
	static readonly HashSet<string> PermissionSet = new HashSet<string>{
		RecordAudio
	};

	public static void GrantPermission (GameObject callbackGameObject, Action<string> callbackMethod, string permission, string title, string message)
	{
		// Permissions outside the set throw before any Java call is made.
		if (!PermissionSet.Contains (permission))
		{
			throw new NotSupportedException (permission);
		}

		var javaClass = new AndroidJavaClass ("com.pelnerix.android.plugin.PermissionGranter");
		javaClass.CallStatic ("grantPermission", title, message, callbackGameObject.name, callbackMethod.Method.Name, permission);
	}
}
