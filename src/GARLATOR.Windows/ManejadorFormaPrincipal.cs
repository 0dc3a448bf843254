using System;
using System.Windows.Forms;
using GARLATOR.BIMVision;

namespace GARLATOR.Windows
{
    /// <summary>
    /// Clase que maneja la forma principal de GARLATOR: la crea sobre la ventana
    /// de BIMVision, le informa de los cambios del visor y la cierra
    /// </summary>
    public class ManejadorFormaPrincipal
    {
        #region Miembros privados

        private FormaPrincipal forma; // Forma principal abierta, o null

        #endregion

        /// <summary>
        /// Muestra la forma principal sobre la ventana de BIMVision, ya llena; si
        /// ya esta abierta la trae al frente
        /// </summary>
        /// <param name="bim">Interfaz GARLATOR con BIMVision</param>
        /// <param name="hwnd">Ventana principal de BIMVision</param>
        public void CrearFormaPrincipal(BPIBIMVision bim, IntPtr hwnd)
        {
            // Only one form exists at a time; a second request just brings it to the front.
            if (forma != null)
            {
                forma.Activate();
                return;
            }
            forma = new FormaPrincipal(bim);
            // Clearing the field on close lets the next request build a new form and turns the
            // notifications below into no-ops.
            forma.FormClosed += (s, e) => forma = null;
            // The form is filled before Show, so it first appears with the current selection.
            forma.InformaCargoModelo();
            // The viewer's window becomes the owner, so the form stays above it and is minimized
            // with it.
            forma.Show(new VentanaBIMVision { Handle = hwnd });
        }

        /// <summary>
        /// La seleccion de BIMVision ha cambiado
        /// </summary>
        public void CambioSeleccionBIM()
        {
            forma?.CargarSeleccion();
        }

        /// <summary>
        /// BIMVision ha cargado un modelo
        /// </summary>
        public void InformaCargoModelo()
        {
            forma?.InformaCargoModelo();
        }

        /// <summary>
        /// Cierra la forma principal si esta abierta
        /// </summary>
        public void CerrarFormaPrincipal()
        {
            forma?.Close();
        }

        /// <summary>
        /// Ventana de BIMVision como propietaria de la forma
        /// </summary>
        private class VentanaBIMVision : IWin32Window
        {
            public IntPtr Handle { get; set; }
        }
    }
}
