/*
 * Runs as a BIM Vision plugin. It makes referenced assemblies loadable from a GARDERIO_DLLs folder
 * beside this assembly and picks Spanish or English message text by language. On load it wraps the
 * host API and builds a MapeadorBimVision. It hands the mapper's methods as delegates to a
 * BPIBIMVision object, which each button click passes, with the host window handle, to a
 * ManejadorFormaPrincipal. Selection and model-load events reach that handler only while it
 * exists. The call-limit event sets a flag that blocks later clicks and closes the handler.
 */
using System;
using GARLATOR.Windows;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using BIMVision;
using GARLATOR.BIMVision;

namespace GARDERIO_Addin
{
    /// <summary>
    /// The host calls the overridden members; the event handlers below are registered with the API
    /// in OnLoad.
    /// </summary>
    internal class GARDERIOPlugin : Plugin
    {
        private BIMVision.ApiWrapper api; // Global API wrapper.
        private OBJECT_ID allObjectsId; // Root of the object tree.
        private int buttonId; // Button index.
        private IntPtr mainWindowHandle; // BIM Vision's main window.
        private Control mainWindow; // Global BIM Vision main window.

        /// <summary>
        /// These are indexes into whichever resource array is active, and both arrays keep the same
        /// order. For example, index 4 gives the call-limit text in either language.
        /// </summary>
        private const byte ResDescription = 0;
        private const byte ResUnhandledException = 1;
        private const byte ResUnhandledExceptionDetail = 2;
        private const byte ResFatalError = 3;
        private const byte ResCallLimit = 4;

        /// <summary>
        /// Chosen when the language compares equal to "es" ignoring case. Entry 2 takes two format
        /// arguments: the message and the stack trace.
        /// </summary>
        private readonly string[] spanishResources =
        {
            "Cuantificación de modelos IFC para determinar el costo a través de un sistema de precios unitarios",
            "Excepción no controlada",
            "Ocurrió una excepción no controlada: {0}\n\nTraza: {1}",
            "Error grave",
            "Se ha alcanzado el límite de funcionalidad de " +
            "BIM Vision en modo de demostración, y se procederá " +
            "a cerrarlo.\n\nPodrá volver a utilizar GARDERIO hasta que " +
            "cierre e inicie otra sesión en BIM Vision. Gracias."
        };

        /// <summary>
        /// Used for every language other than Spanish, so it must keep the same count and order of
        /// entries as spanishResources.
        /// </summary>
        private readonly string[] englishResources =
        {
            "IFC models's quantity takeoff in order to determine " +
            "their cost through a unit prices software.",
            "Unhandled exception",
            "Unhandled exception has occurred: {0}\n\nStack trace: {1}",
            "Fatal error",
            "The BIM Vision functionality limit has been reached in demo mode " +
            "and will be closed.\n\nYou can reuse GARDERIO by closing and running " +
            "BIM Vision again. Thank you."
        };

        private string language; // BIM Vision's language.
        private string[] resources; // Local plugin resources.
        private ManejadorFormaPrincipal mainFormHandler; // Main form handler.

        /// <summary>
        /// Only OnCallLimit sets this, and nothing in this class clears it, so every later button
        /// click just repeats the call-limit message.
        /// </summary>
        private bool inCallLimit = false; // Is API in call limit.

        private GARLATOR.BIMVision.BPIBIMVision garlatorWrapper; // GARLATOR Wrapper.
        private MapeadorBimVision mapper; // BIM Vision API mapper.

        /// <summary>
        /// Registering in the constructor means referenced assemblies that the default probing
        /// cannot find are sent to OnAssemblyResolve before OnLoad uses them.
        /// </summary>
        public GARDERIOPlugin()
        {
            AppDomain currentDomain = System.AppDomain.CurrentDomain;
            currentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
        }


        public override byte[] GetPluginKey()
        {
            // Plugin key placeholder.
            return new byte[]
            {
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
            };
        }


        /// <summary>
        /// Returns null when resources has not been chosen yet or the index is past the end of the
        /// array. Callers receive that null unchanged.
        /// </summary>
        private string GetResource(byte index) {
            if (resources != null && index >= 0 && index < resources.Length)
                return resources[index];
            else
                return null;
        }


        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args) {
            Assembly loadedAssembly, executingAssembly; string dllPath = "";
            executingAssembly = Assembly.GetExecutingAssembly(); string assemblyDir =
                System.IO.Path.GetDirectoryName(executingAssembly.Location);
            string requestedName = args.Name.IndexOf(",") >= 0 ?
                args.Name.Substring(0, args.Name.IndexOf(",")) : args.Name;
            AssemblyName[] references = executingAssembly.GetReferencedAssemblies();
            foreach(AssemblyName reference in references) { 
            // Compares simple names; the first matching reference wins. A request for any assembly
            // this plugin does not reference leaves dllPath empty and returns null.
            if (reference.FullName.Substring(0, reference.FullName.IndexOf(",")) == 
                requestedName) { 
                dllPath = Path.Combine(assemblyDir, "GARDERIO_DLLs", 
                    requestedName + ".dll");
                break; }}if (string.IsNullOrEmpty(dllPath)) return null;
            // A missing or unloadable file yields null rather than an exception, so the runtime
            // reports the original load failure.
            try { loadedAssembly = Assembly.LoadFrom(dllPath); } catch (Exception) {
                loadedAssembly = null; }
            return loadedAssembly; } 


        public override void GetPluginInfo(ref BIMVision.PluginInfo info) {
            // The parent culture turns a regional culture such as es-MX into "es". For a neutral
            // or invariant current culture the parent name is empty, so the full culture name is
            // used instead.
            language = System.Globalization.CultureInfo.CurrentCulture.Parent.Name;
            if (string.IsNullOrEmpty(language)) language = System.Globalization.CultureInfo.CurrentCulture.Name;
            // OnLoad sets resources again from the host's own language, so that later choice
            // decides the messages shown after loading.
            resources = string.Compare(language, "es", true) == 0 ? spanishResources : englishResources;
            info.name = "GARDERIO";
            info.producer = "Calrerex";
            info.www = "www.vendor.example";
            info.email = "contact@vendor.example";
            info.description = GetResource(ResDescription);
        }



        public override void OnLoad(PLUGIN_ID pluginId, bool registered, IntPtr windowHandle) {
            bool noLicenseFile = false;
            // Init plugin.
            Application.ThreadException +=
                new System.Threading.ThreadExceptionEventHandler(OnThreadException);
            // CatchException sends Windows Forms UI-thread exceptions to OnThreadException.
            // Exceptions on other threads still reach OnUnhandledException.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler(OnUnhandledException);


            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);


            // Created first, because the language lookup, the mapper and every registration below
            // depend on it.
            api = new ApiWrapper(pluginId);
            language = api.GetLanguage();
            // Same selection rule as GetPluginInfo, but using the language BIM Vision reports.
            resources = string.Compare(language, "es", true) == 0 ? spanishResources : englishResources;
            // Must run before the button exists, since OnButtonClick passes garlatorWrapper to the
            // form handler.
            InitializeWrapper(api, registered, noLicenseFile, language);
            api.OnSelectionChange(new Api.callback_fun(OnSelectionChanged));
            mainWindowHandle = windowHandle;
            // Control.FromHandle returns null when no Windows Forms control owns the handle; the
            // form handler receives only the raw handle.
            mainWindow = Control.FromHandle(windowHandle);
            api.OnModelLoad(new Api.callback_fun(OnModelLoaded));


            // Create interface.
            buttonId = api.CreateButton(0, new Api.callback_fun(OnButtonClick));
            api.SetButtonText(buttonId, "GARDERIO", GetResource(ResDescription));
            // This image path is relative, unlike the DLL folder in OnAssemblyResolve, which is
            // built from this assembly's location.
            api.SetButtonImage(buttonId,
                Path.Combine("plugins", "GARDERIO_DLLs", "GARDERIOLarge.png"));
        }

        /// <summary>
        /// Only shows the message and returns, so the application keeps running after a UI-thread
        /// exception.
        /// </summary>
        private void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e) {
            MessageBox.Show(GetResource(ResUnhandledException) + ": " + e.Exception.Message,
                "GARDERIO", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }


        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e) {
            Exception ex  = (Exception)e.ExceptionObject;
            // The detail template receives the exception message and its stack trace as its two
            // arguments.
            string text   = string.Format(GetResource(ResUnhandledExceptionDetail), ex.Message, ex.StackTrace);

            try {
                MessageBox.Show(text, GetResource(ResFatalError), MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
            finally {
                // Placed in finally so the application exits even if showing the message box
                // throws.
                Application.Exit();
            }
        }



        // Transfer methods.
        // =======================================
        // Call limit has been reached in plugin API.
        public override void OnCallLimit() {
            // The flag is set before the message so that clicks from then on are refused. The
            // OnUnload call then closes any open main form.
            inCallLimit = true;
            MessageBox.Show(GetResource(ResCallLimit), "GARDERIO",
                MessageBoxButtons.OK, MessageBoxIcon.Hand);
            OnUnload();
        }

        // User presses "Close" on BIM Vision.
        public override void OnUnload() {
            // Clearing the field makes the next allowed click build a new handler instead of
            // reusing a closed one. A second call finds null and does nothing.
            if (mainFormHandler != null) {
                mainFormHandler.CerrarFormaPrincipal();
                mainFormHandler = null;
            }
        }

        // Call when user changes something on the GUI (color, transparency, etc).
        public override void OnGuiColorsChange() {
        }


        // Event handler functions.
        private void OnSelectionChanged() {
            // Before the first button click there is no handler, so selection changes are ignored.
            if (mainFormHandler != null)
                mainFormHandler.CambioSeleccionBIM();
        }

        private void OnModelLoaded() {
            if (mainFormHandler != null)
                mainFormHandler.InformaCargoModelo();
            // Refreshes the root object id after each model load, after the handler has been
            // notified.
            allObjectsId = api.GetAllObjectsId();
        }

        private void OnButtonClick() {
            if (inCallLimit) {
                MessageBox.Show(GetResource(ResCallLimit), "GARDERIO",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else {
                // The handler is created once and reused across clicks until OnUnload clears it.
                if (mainFormHandler == null) {
                    mainFormHandler = new ManejadorFormaPrincipal();
                }

                try {
                    // Called on every click, including when the handler already exists.
                    mainFormHandler.CrearFormaPrincipal(garlatorWrapper, mainWindowHandle);
                }
                catch(Exception Ex) {
                    // Failures are shown without a title or icon, and the plugin stays loaded.
                    MessageBox.Show(GetResource(ResUnhandledException) + ": " + Ex.Message);
                }
            }
        }


        // Initializers.
        // =========================================
        private void InitializeWrapper(ApiWrapper apiWrapper, bool GARLATORInviaRegistrado,
            bool GARLATORSinArchivoLic, string GARLATORLenguaje) {
            // The mapper is the only object given the API wrapper. GARLATOR code reaches BIM
            // Vision through the delegates bound below, and HayGetObjectProperties goes to the
            // constructor.
            mapper = new MapeadorBimVision(apiWrapper);

            garlatorWrapper = new GARLATOR.BIMVision.BPIBIMVision(mapper.HayGetObjectProperties);
            garlatorWrapper.GARLATORGetAllObjects = new GARLATOR.BIMVision.GARLATORArrObjetos(mapper.GARLATORGetAllObjects);
            garlatorWrapper.GARLATORGetChilds = new GARLATOR.BIMVision.GARLATORArrObjetosObjeto(mapper.GARLATORGetChilds);
            garlatorWrapper.GARLATORGetLayerObjects = new GARLATOR.BIMVision.GARLATORArrObjetosCapa(mapper.GARLATORGetLayerObjects);
            garlatorWrapper.GARLATORGetLayers = new GARLATOR.BIMVision.GARLATORArrCapas(mapper.GARLATORGetLayers);
            garlatorWrapper.GARLATORGetObjectInfo = new GARLATOR.BIMVision.GARLATORArrInfoObjetos(mapper.GARLATORGetObjectInfo);
            garlatorWrapper.GARLATORGetObjectInfo2 = new GARLATOR.BIMVision.GARLATORArrInfo2Objetos(mapper.GARLATORGetObjectInfo2);
            garlatorWrapper.GARLATORGetObjectMaterials = new GARLATOR.BIMVision.GARLATORArrMateriales(mapper.GARLATORGetObjectMaterials);
            garlatorWrapper.GARLATORGetParent = new GARLATOR.BIMVision.GARLATORObjetoObjeto(mapper.GARLATORGetParent);
            garlatorWrapper.GARLATORGetProject = new GARLATOR.BIMVision.GARLATORObjetoObjeto(mapper.GARLATORGetProject);
            garlatorWrapper.GARLATORGetProperties = new GARLATOR.BIMVision.GARLATORArrPropiedades(mapper.GARLATORGetProperties);
            garlatorWrapper.GARLATORGetProperties2 = new GARLATOR.BIMVision.GARLATORArrPropiedades2(mapper.GARLATORGetProperties2);
            // This delegate is bound to GetObjectProperties, which has no GARLATOR prefix, unlike
            // the methods around it.
            garlatorWrapper.GARLATORGetObjectProperties = new GARLATOR.BIMVision.GARLATORListaObjetoPropiedades(mapper.GetObjectProperties);
            garlatorWrapper.GARLATORGetPropertySets = new GARLATOR.BIMVision.GARLATORArrGposPropiedades(mapper.GARLATORGetPropertySets);
            garlatorWrapper.GARLATORGetSelected = new GARLATOR.BIMVision.GARLATORArrObjetos(mapper.GARLATORGetSelected);
            garlatorWrapper.GARLATORGetZoneObjects = new GARLATOR.BIMVision.GARLATORArrObjetosZona(mapper.GARLATORGetZoneObjects);
            garlatorWrapper.GARLATORGetZones = new GARLATOR.BIMVision.GARLATORArrZonas(mapper.GARLATORGetZones);
            garlatorWrapper.GARLATORInvalidate = new GARLATOR.BIMVision.GARLATORVoid(mapper.GARLATORInvalidate);
            garlatorWrapper.GARLATORSelect = new GARLATOR.BIMVision.GARLATORSeleccObjeto(mapper.GARLATORSelect);
            garlatorWrapper.GARLATORSelectedCount = new GARLATOR.BIMVision.GARLATORUint(mapper.GARLATORSelectedCount);
            garlatorWrapper.GARLATORSelectMany = new GARLATOR.BIMVision.GARLATORSeleccObjetosTSel(mapper.GARLATORSelectMany);
            garlatorWrapper.GARLATORSetVisibleManyObjects = new GARLATOR.BIMVision.GARLATORObjetosVisiblesTVis(mapper.GARLATORSetVisibleManyObjects);
            garlatorWrapper.GARLATORSetVisibleObject = new GARLATOR.BIMVision.GARLATORObjetoVisibleTVis(mapper.GARLATORSetVisibleObject);
            garlatorWrapper.GARLATORGetLoadedIfcPath = new GARLATOR.BIMVision.GARLATORString(mapper.GARLATORGetLoadedIfcPath);
            garlatorWrapper.GARLATORGetLoadedIfcFilename = new GARLATOR.BIMVision.GARLATORStringUint(mapper.GARLATORGetLoadedIfcFilename);
            garlatorWrapper.GARLATORGetLoadedIfcFilesCount = new GARLATOR.BIMVision.GARLATORUint(mapper.GARLATORGetLoadedIfcFilesCount);
            garlatorWrapper.GARLATORRenderScreenshot = new GARLATOR.BIMVision.GARLATORRenderScreenshotHdlr(mapper.GARLATORRenderScreenshot);
            garlatorWrapper.GARLATORGetSelectedId = new GARLATOR.BIMVision.GARLATORObjeto(mapper.GARLATORGetSelectedId);
            garlatorWrapper.GARLATORGetAllObjectsId = new GARLATOR.BIMVision.GARLATORObjeto(mapper.GARLATORGetAllObjectsId);
            garlatorWrapper.GARLATORZoomToInView = new GARLATOR.BIMVision.GARLATORVoidObjetoIntInt(mapper.GARLATORZoomToInView);
            garlatorWrapper.GARLATORItemCommand = new GARLATOR.BIMVision.GARLATORVoidStringString(mapper.GARLATORItemCommand);
            garlatorWrapper.GARLATORGetViewRect = new GARLATOR.BIMVision.GARLATORRectangulo(mapper.GARLATORGetViewRect);

            // The registration state, license flag and host language are copied after all
            // delegates are set. OnLoad always passes the license flag as false.
            garlatorWrapper.Registrado = GARLATORInviaRegistrado;
            garlatorWrapper.SinArchivoLic = GARLATORSinArchivoLic;
            garlatorWrapper.LenguajeBimVision = GARLATORLenguaje;
        }
    }
}
