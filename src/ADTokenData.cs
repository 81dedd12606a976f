/*
 * Binds the native GetToken entry point: string in, bool out.
 */
using System.Runtime.InteropServices;
using UnityEngine;
				
public class ADTokenData
{
	[DllImport("native", EntryPoint = "GetToken")]
	public static extern bool GetToken(string str);
}
