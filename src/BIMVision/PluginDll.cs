/*
 * Bridges host entry points to one managed Plugin subclass. The static constructor first hooks
 * assembly resolution so that dependencies load from a per-plugin folder. It then sets up a lazy
 * instance that is built on first use of CurrentPlugin. Each private static entry method forwards
 * to that instance and turns enum results into ints. GetPluginKey and OnLoad share pPluginKey: the
 * key array is held there once it is handed out and dropped in OnLoad.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace BIMVision
{
  public class DemoModeCallLimitException : System.Exception
  {
    public DemoModeCallLimitException()
      : base("Se ha alcanzado el límite de funcionamiento de BIM Vision en modo demostrativo.")
    {
    }
  }

  public class PluginDll
  {
    /// <summary>
    /// Created in thread-safe mode, so concurrent first calls build only one Plugin.
    /// </summary>
    private static readonly System.Lazy<Plugin> lazyPlugin;
    /// <summary>
    /// Keeps the key array referenced after GetPluginKey returns its address; OnLoad sets it back
    /// to null.
    /// </summary>
    static byte[] pPluginKey;

    static PluginDll()
    {
      // Add the plugin's dependency directory to the assembly probe paths
      var executingDirectoryName = Path.GetFileName(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
      // Goes two levels up from the assembly's folder, then into plugins_x64 and that folder's own
      // name: for X\plugins\Foo\Foo.dll this gives X\plugins_x64\Foo.
      var pluginDependencyDirectory = Path.Combine(Directory.GetParent(Directory.GetParent(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)).FullName).FullName, "plugins_x64", executingDirectoryName);
      AddPluginDependencyDirectory(pluginDependencyDirectory);

      // Initialize the instance of the Plugin subclass
      lazyPlugin = new System.Lazy<Plugin>(() => CreatePluginInstance(), true);
    }

    public static void AddPluginDependencyDirectory(string directory)
    {
      if (directory == null)
        throw new ArgumentNullException("directory");

      var directoryAssemblies = new Dictionary<string, Assembly>(StringComparer.InvariantCultureIgnoreCase);
      // Each call adds another handler. It maps the requested simple name to directory\Name.dll
      // and caches the loaded assembly by path, ignoring case. It returns null when no such file
      // exists, so resolution continues elsewhere.
      AppDomain.CurrentDomain.AssemblyResolve += delegate (object sender, ResolveEventArgs args)
      {
        var name = new AssemblyName(args.Name);
        var path = Path.Combine(directory, name.Name + ".dll");

        Assembly assembly;
        if (directoryAssemblies.TryGetValue(path, out assembly))
          return assembly;

        return File.Exists(path)
          ? directoryAssemblies[path] = Assembly.Load(File.ReadAllBytes(path))
          : null;
      };
    }

    protected static Plugin CurrentPlugin { get { return lazyPlugin.Value; } }

    private static void GetApiVersion(ref ApiVersion host_ver, ref ApiVersion plugin_ver) => CurrentPlugin.GetApiVersion(host_ver, ref plugin_ver);
    private static void GetPluginInfo(ref PluginInfo pi) => CurrentPlugin.GetPluginInfo(ref pi);
    private static IntPtr GetPluginKey()
    {
      pPluginKey = CurrentPlugin.GetPluginKey();
      // Only a key of exactly 292 bytes is passed on; null or any other length yields IntPtr.Zero.
      if (pPluginKey != null && pPluginKey.Length == 292)
        return Marshal.UnsafeAddrOfPinnedArrayElement(pPluginKey, 0);
      else return IntPtr.Zero;
    }
    private static void OnLoad(PLUGIN_ID pluginId, bool registered, IntPtr viewerHwnd)
    {
      pPluginKey = null;
      CurrentPlugin.OnLoad(pluginId, registered, viewerHwnd);
    }
    private static void OnCallLimit() => CurrentPlugin.OnCallLimit();
    private static void OnUnload() => CurrentPlugin.OnUnload();
    private static void OnGuiColorsChange() => CurrentPlugin.OnGuiColorsChange();
    private static int OnDragEnter([System.Runtime.InteropServices.MarshalAs(UnmanagedType.LPStr)] string data, int x, int y) => (int)CurrentPlugin.OnDragEnter(data, x, y);
    private static int OnDragOver(int x, int y, int dropEffect) => (int)CurrentPlugin.OnDragOver(x, y, (DropEffect)dropEffect);
    private static int OnDrop([System.Runtime.InteropServices.MarshalAs(UnmanagedType.LPStr)] string data, int x, int y, int dropEffect) => (int)CurrentPlugin.OnDrop(data, x, y, (DropEffect)dropEffect);
    private static int OnError() => (int)CurrentPlugin.OnError();

    private static Plugin CreatePluginInstance()
    {
      // Searches only the assembly that defines Plugin and takes the first derived type it finds.
      var impl = typeof(Plugin).Assembly.GetTypes().FirstOrDefault(a => a != typeof(Plugin) && typeof(Plugin).IsAssignableFrom(a));
      return (Plugin)Activator.CreateInstance(impl);
    }
  }
}
