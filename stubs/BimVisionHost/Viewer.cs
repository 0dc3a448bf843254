// Stand-in for BIM Vision's main window (part of the BIM Vision host stand-in): a toolbar with Open and
// the plug-ins' buttons, and a view of the model's objects in tree order. It loads plug-ins through the
// exports of their BIMVision.PluginDll, called by name, and accepts no key: every plug-in runs in demo mode.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BIMVision;

namespace BimVisionHost
{
    public partial class Viewer : Form
    {
        public readonly ToolStrip Toolbar = new ToolStrip();
        public readonly ListBox View = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, IntegralHeight = false };
        public Model Model = new Model();

        private readonly Dictionary<int, Type> plugins = new Dictionary<int, Type>(); // PluginDll of each plug-in id.
        private readonly List<Api.callback_fun> selectionCallbacks = new List<Api.callback_fun>();
        private readonly List<Api.callback_fun> modelLoadCallbacks = new List<Api.callback_fun>();
        private bool updatingView;

        public Viewer()
        {
            Text = "BIM Vision";
            ClientSize = new Size(640, 480);
            var open = new ToolStripButton("Open") { Name = "Open" };
            open.Click += (s, e) =>
            {
                using (var dialog = new OpenFileDialog { Multiselect = true, Filter = "XML models (*.xml)|*.xml|All files|*.*" })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        Open(dialog.FileNames);
            };
            Toolbar.Items.Add(open);
            View.SelectedIndexChanged += (s, e) =>
            {
                if (!updatingView)
                    SelectInView(View.SelectedIndices.Cast<int>().ToArray());
            };
            // The view sits alone in a panel, at (0, 0), so that DrawToBitmap draws all of it.
            var panel = new Panel { Dock = DockStyle.Fill };
            panel.Controls.Add(View);
            Controls.Add(panel);
            Controls.Add(Toolbar);
            FormClosed += (s, e) =>
            {
                foreach (Type dll in plugins.Values)
                    Export(dll, "OnUnload");
            };
            ConnectApi();
        }

        // Calls a plug-in export by name, as the viewer does; gives back the arguments, ref ones filled.
        public static object[] Export(Type pluginDll, string name, params object[] args)
        {
            pluginDll.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
            return args;
        }

        public void LoadPlugin(Type pluginDll)
        {
            var host = new ApiVersion { major = SDK.API_VERSION_MAJOR, minor = SDK.API_VERSION_MINOR };
            var version = (ApiVersion)Export(pluginDll, "GetApiVersion", host, new ApiVersion())[1];
            if (version.major != host.major || version.minor > host.minor)
            {
                Console.WriteLine("{0}: API {1}.{2} not supported", pluginDll.Assembly.GetName().Name, version.major, version.minor);
                return;
            }
            var info = (PluginInfo)Export(pluginDll, "GetPluginInfo", new PluginInfo())[0];
            Export(pluginDll, "GetPluginKey"); // No key is accepted: the plug-in runs unregistered.
            var pid = new PLUGIN_ID { id = plugins.Count + 1 };
            plugins[pid.id] = pluginDll;
            Console.WriteLine("{0} ({1}): {2} [demo mode]", info.name, info.producer, info.description);
            Export(pluginDll, "OnLoad", pid, false, Handle);
        }

        // Loads the model files, replacing the loaded model, then tells the plug-ins.
        public void Open(params string[] paths)
        {
            Model old = Model;
            Model = new Model(paths);
            old.Dispose();
            updatingView = true;
            View.Items.Clear();
            View.Items.AddRange(Model.Objects.ToArray());
            updatingView = false;
            foreach (Api.callback_fun callback in modelLoadCallbacks.ToArray())
                callback();
        }

        // A user selection: the objects at those view indices and their descendants; then the plug-ins are told.
        public void SelectInView(params int[] indices)
        {
            Model.Objects.ForEach(o => o.Selected = false);
            foreach (int i in indices)
                SelectTree(Model.Objects[i]);
            ShowSelection();
            foreach (Api.callback_fun callback in selectionCallbacks.ToArray())
                callback();
        }

        private static void SelectTree(ModelObject o)
        {
            o.Selected = true;
            o.Children.ForEach(SelectTree);
        }

        private void ShowSelection()
        {
            updatingView = true;
            for (int i = 0; i < Model.Objects.Count; i++)
                View.SetSelected(i, Model.Objects[i].Selected);
            updatingView = false;
        }
    }
}
