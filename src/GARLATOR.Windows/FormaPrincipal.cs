using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GARLATOR.BIMVision;

namespace GARLATOR.Windows
{
    /// <summary>
    /// Forma principal de GARLATOR: la cuantificacion de los objetos seleccionados
    /// en BIMVision, con sus conjuntos de propiedades, valores y unidades
    /// </summary>
    public class FormaPrincipal : Form
    {
        #region Miembros privados

        private readonly BPIBIMVision bim; // Interfaz con BIMVision
        private readonly ListView lista = new ListView
        {
            Dock = DockStyle.Fill,
            View = View.Details,
            FullRowSelect = true
        };

        #endregion

        /// <summary>
        /// Constructor de la forma, sobre la interfaz con BIMVision
        /// </summary>
        public FormaPrincipal(BPIBIMVision bim)
        {
            this.bim = bim;
            ClientSize = new Size(760, 420);
            foreach (string columna in new[] { "Objeto", "Entidad IFC", "Conjunto", "Propiedad", "Valor", "Unidad" })
                lista.Columns.Add(columna, 120);
            Controls.Add(lista);
        }

        /// <summary>
        /// Titulo con el archivo IFC cargado y lista de la seleccion
        /// </summary>
        public void InformaCargoModelo()
        {
            // Path.GetFileName(null) returns null, so with no path the title keeps only the
            // prefix.
            Text = "GARDERIO - " + Path.GetFileName(bim.GARLATORGetLoadedIfcPath());
            CargarSeleccion();
        }

        /// <summary>
        /// Llena la lista con las propiedades de cada objeto seleccionado
        /// </summary>
        public void CargarSeleccion()
        {
            // Repainting is suspended while rows are rebuilt. It must be paired with the EndUpdate
            // at the end.
            lista.BeginUpdate();
            lista.Items.Clear();
            // The mapper returns null for an empty selection. With no ids, GARLATORGetObjectInfo
            // returns null, but the loop never indexes it.
            BPIOBJECT_ID[] ids = bim.GARLATORGetSelected() ?? new BPIOBJECT_ID[0];
            GARLATORObjectInfo[] infos = bim.GARLATORGetObjectInfo(ids);
            for (int i = 0; i < ids.Length; i++)
            {
                if (bim.HayGetObjectProperties)
                {
                    // Each property entry follows the set entry it belongs to, so this holds the
                    // name of the last set seen. Properties that come before any set get a null
                    // set.
                    string conjunto = null;
                    foreach (GARLATORPropertySetData p in bim.GARLATORGetObjectProperties(ids[i], 0, null))
                    {
                        if (p.type == 1)
                            conjunto = p.name;
                        else
                            Agregar(infos[i], conjunto, p.name, p.value_type == (int)GARLATORValueType.vt_string ? p.value_str : p.value_num.ToString(), p.unit);
                    }
                }
                else
                {
                    // nr comes from the host's set list and is passed back as the set number.
                    // Numeric values are formatted with the current culture.
                    foreach (GARLATORPropertySet c in bim.GARLATORGetPropertySets(ids[i]) ?? new GARLATORPropertySet[0])
                        foreach (GARLATORProperty2 p in bim.GARLATORGetProperties2(ids[i], (uint)c.nr) ?? new GARLATORProperty2[0])
                            Agregar(infos[i], c.name, p.name, p.value_type == GARLATORValueType.vt_string ?
                                p.value.value_str : p.value.value_num.ToString(), p.unit);
                }
            }
            lista.EndUpdate();
        }

        /// <summary>
        /// Agrega un renglon a la lista
        /// </summary>
        private void Agregar(GARLATORObjectInfo info, string conjunto, string propiedad, string valor, string unidad)
        {
            // The cell order must match the column headers added in the constructor.
            lista.Items.Add(new ListViewItem(new[] { info.name, info.ifc_entity_name, conjunto, propiedad, valor, unidad }));
        }
    }
}
