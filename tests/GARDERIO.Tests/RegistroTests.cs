/*
 * Calls PluginDll's exports through Viewer.Export, the way the viewer registers a plug-in. The
 * tests check the API version the plug-in reports, its name, producer and description in two
 * cultures, and its plug-in key.
 */
using System;
using System.Globalization;
using System.Threading;
using BIMVision;
using BimVisionHost;
using Xunit;

namespace GARDERIO.Tests
{
    public class RegistroTests
    {
        /// <summary>
        /// The formatting culture is switched just for the export call and restored in finally, so
        /// later tests keep the culture they started with.
        /// </summary>
        private static PluginInfo Info(string cultura)
        {
            CultureInfo antes = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(cultura);
            try { return (PluginInfo)Viewer.Export(typeof(PluginDll), "GetPluginInfo", new PluginInfo())[0]; }
            finally { Thread.CurrentThread.CurrentCulture = antes; }
        }

        [Fact]
        public void ElVisorRegistraElPluginEnModoDemostrativo()
        {
            // The second argument is read back after the call as the plug-in's version.
            var version = (ApiVersion)Viewer.Export(typeof(PluginDll), "GetApiVersion", new ApiVersion { major = 5, minor = 40 }, new ApiVersion())[1];
            Assert.Equal(SDK.API_VERSION_MAJOR, version.major);
            Assert.Equal(SDK.API_VERSION_MINOR, version.minor);

            PluginInfo es = Info("es-ES"), en = Info("en");
            Assert.Equal("GARDERIO", es.name);
            Assert.Equal("Calrerex", es.producer);
            Assert.StartsWith("Cuantificación de modelos IFC", es.description);
            Assert.StartsWith("IFC models's quantity takeoff", en.description);

            // GetPluginKey is private and static, so it is invoked by reflection with no
            // arguments.
            var llave = typeof(PluginDll).GetMethod("GetPluginKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
            Assert.Equal(IntPtr.Zero, llave);
        }
    }
}
