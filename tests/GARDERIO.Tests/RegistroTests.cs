using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using BIMVision;
using Xunit;

namespace GARDERIO.Tests
{
    public class RegistroTests
    {
        // The viewer calls PluginDll's private static exports by name.
        private static object[] Export(string name, params object[] args)
        {
            typeof(PluginDll).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
            return args;
        }

        private static PluginInfo Info(string culture)
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            try { return (PluginInfo)Export("GetPluginInfo", new PluginInfo())[0]; }
            finally { Thread.CurrentThread.CurrentCulture = before; }
        }

        [Fact]
        public void ElVisorRegistraElPluginEnModoDemostrativo()
        {
            var version = (ApiVersion)Export("GetApiVersion", new ApiVersion { major = 5, minor = 40 }, new ApiVersion())[1];
            Assert.Equal(SDK.API_VERSION_MAJOR, version.major);
            Assert.Equal(SDK.API_VERSION_MINOR, version.minor);

            PluginInfo es = Info("es-ES"), en = Info("en");
            Assert.Equal("GARDERIO", es.name);
            Assert.Equal("Calrerex", es.producer);
            Assert.StartsWith("Cuantificación de modelos IFC", es.description);
            Assert.StartsWith("IFC models's quantity takeoff", en.description);

            var key = typeof(PluginDll).GetMethod("GetPluginKey", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Assert.Equal(IntPtr.Zero, key);
        }
    }
}
