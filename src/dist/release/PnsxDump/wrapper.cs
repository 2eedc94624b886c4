/*
 * Acts as a plugin host that writes each lifecycle step to a log file in the temp folder, runs the
 * base initialization, then creates one PnsxDumpModule, initializes it, and registers three of its
 * parameterless methods under fixed function names. Each registered method is wrapped in
 * ActionPluginFunction, which adapts it to PluginFunction. Failures at each stage are logged and
 * swallowed, so later stages still run. Fixed directory paths are kept as constants in
 * InstallPaths.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Topomatic.ApplicationPlatform.Plugins;

namespace PnsxDump
{
    public class PnsxDumpPluginHost : PluginHostInitializator
    {
        /// <summary>
        /// Appends a millisecond-timestamped line to a log in the temp folder, and ignores any IO
        /// error so that logging can never abort initialization.
        /// </summary>
        static void WriteLog(string line)
        {
            try
            {
                string logPath = Path.Combine(Path.GetTempPath(), "pnsx_init_test.log");
                File.AppendAllText(logPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [PluginHost] " + line + "\r\n");
            }
            catch { }
        }

        static PnsxDumpPluginHost() { WriteLog("static ctor"); }
        public PnsxDumpPluginHost() { WriteLog("ctor"); }

        /// <summary>
        /// Reports only PnsxDumpModule as the type for the base host to handle.
        /// </summary>
        protected override Type[] GetTypes()
        {
            WriteLog("GetTypes called");
            return new Type[] { typeof(PnsxDumpModule) };
        }

        public override void Initialize(PluginFactory factory)
        {
            WriteLog("Initialize called, factory=" + (factory != null ? factory.GetType().FullName : "null"));
            try
            {
                // This call has its own try block so that a failure here still lets the manual
                // registration below run.
                base.Initialize(factory);
                WriteLog("base.Initialize OK");
            }
            catch (Exception ex) { WriteLog("base.Initialize error: " + ex); }

            // Always instantiate, call its Initialize, and manually register all functions
            try
            {
                PnsxDumpModule mod = new PnsxDumpModule();
                try { mod.Initialize(factory); WriteLog("m.Initialize OK"); }
                catch (Exception ex) { WriteLog("m.Initialize error: " + ex); }

                // With a null factory the module is still created and initialized, but no function
                // is registered.
                if (factory != null)
                {
                    factory.RegisterFunction("pnsx_dump_network", new ActionPluginFunction(mod.DumpNetwork));
                    factory.RegisterFunction("pnsx_get_mat", new ActionPluginFunction(mod.GetMat));
                    factory.RegisterFunction("pnsx_vor_so", new ActionPluginFunction(mod.ShowVorSoInfo));
                    WriteLog("Manual RegisterFunction for all 3 functions OK");
                }
            }
            catch (Exception ex) { WriteLog("Initialize overall error: " + ex); }
        }

        private class ActionPluginFunction : PluginFunction
        {
            private readonly Action _action;
            public ActionPluginFunction(Action action) { _action = action; }
            /// <summary>
            /// Ignores args and always returns null, and any exception thrown by the action goes to
            /// the caller.
            /// </summary>
            public override object Execute(object[] args)
            {
                WriteLog("ActionPluginFunction.Execute called!");
                _action();
                return null;
            }
        }
    }

    internal static class InstallPaths
    {
        public const string RoburDir = @"C:\_macro1\_ii\robur\выгрузка данных из robur\SpecVedomost\robur";
        public const string DanoDir = @"C:\_macro1\_ii\robur\выгрузка данных из robur\SpecVedomost\dano";
        public const string RezultDir = @"C:\_macro1\_ii\robur\выгрузка данных из robur\SpecVedomost\robur\rezult";
    }
}
