// Stand-in for the Unity engine's Android bridge: off-device there is no Java VM, so making one throws, as the engine's does.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { throw NoJavaVM(className); }
		internal static Exception NoJavaVM(string className) { return new Exception("JNI: no Java VM on this platform (" + className + " needs an Android device)"); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { throw NoJavaVM(methodName); }
		public FieldType GetStatic<FieldType>(string fieldName) { throw NoJavaVM(fieldName); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
