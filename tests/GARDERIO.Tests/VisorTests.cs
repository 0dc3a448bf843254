using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BIMVision;
using BimVisionHost;
using GARLATOR.Windows;
using Xunit;

namespace GARDERIO.Tests
{
    // GARDERIO as BIM Vision runs it: loaded through PluginDll's exports, used from its button and the viewer's
    // events. The demo limit test stays last: the plug-in keeps its call limit for the rest of the process.
    [TestCaseOrderer("GARDERIO.Tests.OrdenDeDeclaracion", "GARDERIO.Tests")]
    public class VisorTests : ConVisor
    {
        /// <summary>
        /// Each row holds the object name, IFC entity, set, property, value and unit. 2.5 is joined
        /// with the current culture's decimal separator.
        /// </summary>
        private static readonly string[] filasMuroYPuerta =
        {
            "Muro|IfcWall|Qto_WallBaseQuantities|Length|5|m",
            "Muro|IfcWall|Qto_WallBaseQuantities|NetVolume|" + 2.5 + "|m3",
            "Muro|IfcWall|Pset_WallCommon|Reference|Block 15|",
            "Muro|IfcWall|Pset_WallCommon|IsExternal|1|",
            "Puerta|IfcDoor|Qto_DoorBaseQuantities|Width|1|m"
        };

        private static Viewer VisorConGarderio(params string[] modelos)
        {
            Viewer visor = Visor(modelos);
            visor.LoadPlugin(typeof(PluginDll));
            return visor;
        }

        private static ToolStripItem Boton(Viewer visor) => visor.Toolbar.Items["GARDERIO"];

        private static FormaPrincipal[] Formas() => Application.OpenForms.OfType<FormaPrincipal>().ToArray();

        private static string[] Filas(FormaPrincipal forma) =>
            forma.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>()
                .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();

        [Fact]
        public void OnLoadCreaElBotonConLaDescripcionEnElIdiomaDelVisorYSuImagen()
        {
            CultureInfo antes = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("es-ES");
            try
            {
                ToolStripItem boton = Boton(VisorConGarderio("Modelo.xml"));
                Assert.StartsWith("Cuantificación de modelos IFC", boton.ToolTipText);
                Assert.Equal(new System.Drawing.Size(32, 32), boton.Image.Size);
            }
            finally { Thread.CurrentThread.CurrentUICulture = antes; }
        }

        [Fact]
        public void UnClicAbreUnaSolaFormaConLasPropiedadesDeLaSeleccion()
        {
            Viewer visor = VisorConGarderio("Modelo.xml");
            visor.SelectInView(3); // Muro, and Puerta under it.
            Boton(visor).PerformClick();
            // A second click must not open a second form; Single fails if it does.
            Boton(visor).PerformClick();
            Assert.Equal(filasMuroYPuerta, Filas(Formas().Single()));
            Assert.Equal("GARDERIO - Modelo.xml", Formas().Single().Text);
        }

        [Fact]
        public void SinGetObjectPropertiesLaFormaListaLoMismoPorConjuntos()
        {
            Viewer visor = Visor("Modelo.xml");
            // Api is set to null before LoadPlugin, so the plug-in has no get_object_properties
            // from the start, yet the same rows are expected.
            Api.get_object_properties = null;
            visor.LoadPlugin(typeof(PluginDll));
            visor.SelectInView(3);
            Boton(visor).PerformClick();
            Assert.Equal(filasMuroYPuerta, Filas(Formas().Single()));
        }

        [Fact]
        public void LaFormaSigueLaSeleccionYElModeloCargado()
        {
            Viewer visor = VisorConGarderio("Modelo.xml");
            Boton(visor).PerformClick();
            Assert.Empty(Filas(Formas().Single()));
            // The form refreshes from the selection change alone, with no further click.
            visor.SelectInView(5);
            Assert.Equal(new[] { "Losa|IfcSlab|Qto_SlabBaseQuantities|Count|3|" }, Filas(Formas().Single()));
            // Opening another file retitles the form and clears its rows.
            visor.Open(Datos("Anexo.xml"));
            Assert.Equal("GARDERIO - Anexo.xml", Formas().Single().Text);
            Assert.Empty(Filas(Formas().Single()));
        }

        [Fact]
        public void CerrarElVisorCierraLaForma()
        {
            Viewer visor = VisorConGarderio("Modelo.xml");
            Boton(visor).PerformClick();
            visor.Close();
            Assert.Empty(Formas());
        }

        [Fact]
        public void AlLimiteDemostrativoAvisaCierraLaFormaYNoVuelveAAbrirla()
        {
            Viewer visor = VisorConGarderio("Modelo.xml");
            visor.SelectInView(3);
            Boton(visor).PerformClick();
            var avisos = new List<string>();
            using (var reloj = new System.Windows.Forms.Timer { Interval = 50 })
            {
                // Polls every 50 ms for open forms whose type is named MessageBoxForm. It records
                // their text from the private msgbox_text field and closes them, so a modal notice
                // cannot block the test.
                reloj.Tick += (s, e) =>
                {
                    foreach (Form aviso in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                    {
                        avisos.Add((string)aviso.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aviso));
                        aviso.Close();
                    }
                };
                reloj.Start();
                Assert.Throws<DemoModeCallLimitException>(() => { for (int i = 0; i < 100; i++) visor.SelectInView(3); });
                Assert.Empty(Formas());
                Assert.Throws<DemoModeCallLimitException>(() => Api.invalidate(new PLUGIN_ID { id = 1 }));
                Boton(visor).PerformClick();
            }
            // Two notices are expected: one when the limit is reached and one from the click after
            // it, which opens no form.
            Assert.Equal(2, avisos.Count);
            Assert.All(avisos, a => Assert.StartsWith("The BIM Vision functionality limit", a));
            Assert.Empty(Formas());
        }
    }
}
