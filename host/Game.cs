using System;
using System.Linq;
using System.Reflection;
using UnityStandIn;

namespace Host
{
    /// <summary>
    /// Registers the builders that stand in for Unity's scene and asset files (every static
    /// <c>Register()</c> of a class in Host.Scenes or Host.Assets), then loads the boot scene.
    /// </summary>
    public static class Game
    {
        public const string BootScene = "Boot";
        static bool s_registered;

        /// <summary>A fresh start: saves are read from <paramref name="dataPath"/> (null: the setting or its default).</summary>
        public static void Boot(string dataPath)
        {
            Register();
            Engine.Reset(dataPath);
            Engine.LoadFirstScene(BootScene);
        }

        public static void Register()
        {
            if (s_registered)
                return;
            s_registered = true;
            var builders = typeof(Game).Assembly.GetTypes()
                .Where(t => t.Namespace == "Host.Scenes" || t.Namespace == "Host.Assets")
                .Select(t => t.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null))
                .Where(m => m != null)
                .OrderBy(m => m.DeclaringType.Name);
            foreach (var register in builders)
                register.Invoke(null, null);
        }
    }
}
