/*
 * Routes JSON messages to the Unity console, reporting errors as warnings.
 */
using UnityEngine;

namespace Boomlagoon.JSON {
	static class JSONLogger {
		public static void Log(string str){
			Debug.Log(str);
		}
		
		public static void Error(string str){
			Debug.LogWarning(str);
		}
	}
}
