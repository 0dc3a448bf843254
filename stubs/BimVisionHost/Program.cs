// Stand-in for BIM Vision's start (part of the BIM Vision host stand-in): loads GARDERIO, then the
// model files given on the command line, and shows the main window.
using System;
using System.Windows.Forms;
using BIMVision;

namespace BimVisionHost
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var viewer = new Viewer();
            viewer.LoadPlugin(typeof(PluginDll));
            if (args.Length > 0)
                viewer.Open(args);
            Application.Run(viewer);
        }
    }
}
