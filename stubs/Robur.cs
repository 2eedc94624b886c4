// Stand-in for Topomatic Robur, the CAD host that loads plug-ins: only what PnsxDump calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Topomatic.ApplicationPlatform.Plugins
{
    public abstract class PluginFunction
    {
        public abstract object Execute(object[] args);
    }

    public class PluginFactory
    {
        internal readonly Dictionary<string, PluginFunction> Functions = new Dictionary<string, PluginFunction>();
        public void RegisterFunction(string name, PluginFunction function) { Functions[name] = function; }
    }

    public abstract class PluginHostInitializator
    {
        protected abstract Type[] GetTypes();
        public virtual void Initialize(PluginFactory factory) { }
    }

    internal static class Program
    {
        static void Main(string[] args)
        {
            PluginFactory factory = new PluginFactory();
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                foreach (Type type in Assembly.LoadFrom(dll).GetTypes())
                    if (type.IsSubclassOf(typeof(PluginHostInitializator)))
                        ((PluginHostInitializator)Activator.CreateInstance(type)).Initialize(factory);
            factory.Functions[args[0]].Execute(new object[0]);
        }
    }
}
