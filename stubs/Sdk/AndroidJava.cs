// Stand-in for Unity's Android Java bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy): there is no Java VM; every call into a Java plugin class (class, method, arguments)
// is printed and kept in UnityStandIn.SdkHost.JavaCalls, so that scheduled or cancelled notifications and
// permission requests can be read back.
using System;
using UnityStandIn;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string m_ClassName;

        protected AndroidJavaObject(string className) { m_ClassName = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            var call = new JavaCall(m_ClassName, methodName, args ?? Array.Empty<object>());
            SdkHost.JavaCalls.Add(call);
            Debug.Log("[Java] " + call);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        /// <summary>The Java interface this C# object implements.</summary>
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }
    }
}
