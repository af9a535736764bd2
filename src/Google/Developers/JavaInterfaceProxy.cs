/*
 * Lets subclasses implement a named Java interface from C# by passing the interface name to
 * AndroidJavaProxy.
 */
using Google.Developers;
using UnityEngine;
using UnityEngine.Analytics;
using Facebook.Unity;
using UnityEngine.EventSystems;

namespace Google.Developers
{
    public abstract class JavaInterfaceProxy : AndroidJavaProxy
    {
        public JavaInterfaceProxy( string interfaceName ) : base( interfaceName ) { }
    }
}
