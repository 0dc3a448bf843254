// Stand-in for the BIM Vision SDK's Plugin base class (the host maker's code, served by no registry).
// PluginDll hands the viewer's export calls to the one subclass of it in this assembly.
using System;

namespace BIMVision
{
    public abstract class Plugin
    {
        // Answers the SDK version this plug-in is built against.
        public virtual void GetApiVersion(ApiVersion hostVersion, ref ApiVersion pluginVersion)
        {
            pluginVersion.major = SDK.API_VERSION_MAJOR;
            pluginVersion.minor = SDK.API_VERSION_MINOR;
        }

        public abstract void GetPluginInfo(ref PluginInfo info);
        public abstract byte[] GetPluginKey();
        public abstract void OnLoad(PLUGIN_ID pluginId, bool registered, IntPtr viewerHwnd);
        public abstract void OnCallLimit();
        public abstract void OnUnload();
        public abstract void OnGuiColorsChange();

        // No drops are taken by default.
        public virtual DropEffect OnDragEnter(string data, int x, int y) => DropEffect.None;
        public virtual DropEffect OnDragOver(int x, int y, DropEffect dropEffect) => DropEffect.None;
        public virtual DropEffect OnDrop(string data, int x, int y, DropEffect dropEffect) => DropEffect.None;

        // 0: the viewer's default error handling.
        public virtual int OnError() => 0;
    }
}
