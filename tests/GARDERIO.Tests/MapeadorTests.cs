using System.Drawing;
using System.Linq;
using BIMVision;
using BimVisionHost;
using GARLATOR.BIMVision;
using GARLATOR.Windows;
using Xunit;

namespace GARDERIO.Tests
{
    // MapeadorBimVision over a new ApiWrapper, as InitializeWrapper joins them, with the viewer stand-in's Api.
    public class MapeadorTests : ConVisor
    {
        private static readonly PLUGIN_ID pid = new PLUGIN_ID { id = 7 };
        private readonly Viewer visor = Visor("Modelo.xml");
        private readonly MapeadorBimVision mapeador = new MapeadorBimVision(new ApiWrapper(pid));

        private static BPIOBJECT_ID Id(ulong id) => new BPIOBJECT_ID { id = id };

        /// <summary>
        /// A null array from the mapeador becomes an empty one, so Assert.Empty and Assert.Equal
        /// can check "nothing" the same way.
        /// </summary>
        private static ulong[] Ids(BPIOBJECT_ID[] ids) => ids?.Select(i => i.id).ToArray() ?? new ulong[0];

        private ulong[] Seleccion() => Ids(mapeador.GARLATORGetSelected());

        [Fact]
        public void ArbolEInformacionDeLosObjetos()
        {
            BPIOBJECT_ID todos = mapeador.GARLATORGetAllObjectsId();
            Assert.Equal(new ulong[] { 1, 2, 3, 4, 5, 6 }, Ids(mapeador.GARLATORGetAllObjects()));
            Assert.Equal(new ulong[] { 1 }, Ids(mapeador.GARLATORGetChilds(todos)));
            Assert.Equal(new ulong[] { 4, 6 }, Ids(mapeador.GARLATORGetChilds(Id(3))));
            Assert.Equal(4ul, mapeador.GARLATORGetParent(Id(5)).id);
            Assert.Equal(todos.id, mapeador.GARLATORGetParent(Id(1)).id);
            Assert.Equal(1ul, mapeador.GARLATORGetProject(Id(5)).id);
            Assert.Equal(2ul, mapeador.GARLATORGetBuilding(Id(5)).id);
            Assert.Equal(3ul, mapeador.GARLATORGetStorey(Id(3)).id);
            // Object 2 has no storey above it, so the storey lookup is expected to fall back to
            // the all-objects id.
            Assert.Equal(todos.id, mapeador.GARLATORGetStorey(Id(2)).id);
            Assert.NotEqual(todos.id, mapeador.GARLATORGetSelectedId().id);

            // Element 1 of the result belongs to the second requested id, object 4.
            GARLATORObjectInfo muro = mapeador.GARLATORGetObjectInfo(new[] { Id(1), Id(4) })[1];
            Assert.Equal(ObjectType.ot_element, muro.object_type);
            Assert.Equal(ElementType.et_wall, muro.element_type);
            Assert.Equal(new object[] { "Muro", "Muro de block", "IfcWall", 4u, 3ul },
                new object[] { muro.name, muro.description, muro.ifc_entity_name, muro.ifc_entity_number, muro.parent.id });

            // get_object_info2 fills project, building and storey for each id by walking the
            // ancestors, so the door, object 5, gets 1, 2 and 3. Its tag is null, while the wall's
            // tag is M1.
            GARLATORObjectInfo2 puerta = mapeador.GARLATORGetObjectInfo2(new[] { Id(4), Id(5) })[1];
            Assert.Equal(new object[] { 1ul, 2ul, 3ul, null, "g5" },
                new object[] { puerta.project.id, puerta.building.id, puerta.storey.id, puerta.tag, puerta.global_id });
            Assert.Equal("M1", mapeador.GARLATORGetObjectInfo2(new[] { Id(4) })[0].tag);
        }

        [Fact]
        public void ConjuntosYPropiedades()
        {
            Assert.Equal(new[] { "0 Qto_WallBaseQuantities", "1 Pset_WallCommon" },
                mapeador.GARLATORGetPropertySets(Id(4)).Select(c => c.nr + " " + c.name));

            // Set 1 of the wall is Pset_WallCommon. get_properties copies each Property2_ into a
            // Property_ without its unit.
            GARLATORProperty[] comunes = mapeador.GARLATORGetProperties(Id(4), 1);
            Assert.Equal(new object[] { 1, 0, "Reference", GARLATORValueType.vt_string, "Block 15" },
                new object[] { comunes[0].set_nr, comunes[0].nr, comunes[0].name, comunes[0].value_type, comunes[0].value.value_str });
            Assert.Equal(new object[] { "IsExternal", GARLATORValueType.vt_bool, 1.0 },
                new object[] { comunes[1].name, comunes[1].value_type, comunes[1].value.value_num });

            // Set 0 of the wall holds Length and then NetVolume, so element 1 is NetVolume.
            GARLATORProperty2 volumen = mapeador.GARLATORGetProperties2(Id(4), 0)[1];
            Assert.Equal(new object[] { "NetVolume", GARLATORValueType.vt_double, 2.5, "m3" },
                new object[] { volumen.name, volumen.value_type, volumen.value.value_num, volumen.unit });
            Assert.Equal(GARLATORValueType.vt_int, mapeador.GARLATORGetProperties2(Id(6), 0)[0].value_type);

            // Set rows (type 1) come before their own properties (type 0). Property rows print the
            // int value type, then the string for type 0 or the number otherwise, then the unit,
            // which is empty for the common set and leaves a trailing space.
            Assert.Equal(new[] { "1 Qto_WallBaseQuantities", "0 Length 1 5 m", "0 NetVolume 1 2.5 m3", "1 Pset_WallCommon", "0 Reference 0 Block 15 ", "0 IsExternal 3 1 " },
                mapeador.GetObjectProperties(Id(4), 0, null).Select(Texto));
            Assert.Equal(new[] { "0 Reference 0 Block 15 ", "0 IsExternal 3 1 " },
                mapeador.GetObjectProperties(Id(4), 1, "Pset_WallCommon").Select(Texto));

            Assert.True(mapeador.HayGetObjectProperties);
            // Api is static, so this null affects the whole process. HayGetObjectProperties is
            // expected to see the null on its next read, and GetObjectProperties then returns
            // nothing.
            Api.get_object_properties = null;
            Assert.False(mapeador.HayGetObjectProperties);
            Assert.Empty(mapeador.GetObjectProperties(Id(4), 0, null));
        }

        /// <summary>
        /// The invariant culture keeps 2.5 as "2.5" whatever the test machine's culture is; for
        /// example, NetVolume becomes "0 NetVolume 1 2.5 m3".
        /// </summary>
        private static string Texto(GARLATORPropertySetData p) => p.type == 1 ? "1 " + p.name :
            string.Join(" ", p.type, p.name, p.value_type, p.value_type == 0 ? p.value_str : p.value_num.ToString(System.Globalization.CultureInfo.InvariantCulture), p.unit);

        [Fact]
        public void MaterialesCapasYZonas()
        {
            GARLATORMaterial[] losa = mapeador.GARLATORGetObjectMaterials(Id(6));
            GARLATORMaterial muro = mapeador.GARLATORGetObjectMaterials(Id(4)).Single();
            Assert.Equal(new[] { "Concreto", "Block" }, losa.Select(m => m.name));
            // The slab's second material is expected to carry the same reference as the wall's
            // only material, Block.
            Assert.Equal(new[] { "Block de concreto", muro.material_ref.id.ToString() }, new[] { muro.description, losa[1].material_ref.id.ToString() });
            Assert.Null(mapeador.GARLATORGetObjectMaterials(Id(5)));

            GARLATORLayer[] capas = mapeador.GARLATORGetLayers();
            // The Losas layer has an empty description, which explains the trailing space.
            Assert.Equal(new[] { "Muros Capa de muros", "Losas " }, capas.Select(c => c.name + " " + c.description));
            Assert.Equal(new ulong[] { 5, 6 }, Ids(mapeador.GARLATORGetLayerObjects(capas[1].layer_ref)));

            GARLATORZone zona = mapeador.GARLATORGetZones().Single();
            Assert.Equal("Z1 Zona 1", zona.name + " " + zona.description);
            Assert.Equal(new ulong[] { 4, 6 }, Ids(mapeador.GARLATORGetZoneObjects(zona.zone_ref)));
        }

        [Fact]
        public void SeleccionYVisibilidad()
        {
            mapeador.GARLATORSelect(Id(4), true);
            Assert.Equal(new ulong[] { 4 }, Seleccion());
            mapeador.GARLATORSelectMany(new[] { Id(5), Id(6) }, GARLATORSelectType.select_with_openings);
            Assert.Equal(3u, mapeador.GARLATORSelectedCount());
            mapeador.GARLATORSelectMany(new[] { Id(4), Id(5) }, GARLATORSelectType.unselect_with_openings);
            Assert.Equal(new ulong[] { 6 }, Seleccion());
            // Every other select type selects, so select_without_openings adds object 1.
            mapeador.GARLATORSelectMany(new[] { Id(1) }, GARLATORSelectType.select_without_openings);
            Assert.Equal(new ulong[] { 1, 6 }, Seleccion());
            // ShowSelection mirrors the selection in the list view, where objects 1 and 6 sit at
            // indices 0 and 5.
            Assert.Equal(new[] { 0, 5 }, visor.View.SelectedIndices.Cast<int>());
            mapeador.GARLATORSelect(mapeador.GARLATORGetSelectedId(), false);
            Assert.Empty(Seleccion());
            mapeador.GARLATORSelect(mapeador.GARLATORGetAllObjectsId(), true);
            Assert.Equal(6u, mapeador.GARLATORSelectedCount());

            mapeador.GARLATORSetVisibleObject(Id(4), GARLATORVisibleType.vis_transparent);
            mapeador.GARLATORSetVisibleManyObjects(new[] { Id(5), Id(6) }, GARLATORVisibleType.vis_invisible);
            mapeador.GARLATORInvalidate();
            // Skipping three rows leaves the rows of objects 4 to 6, each with its visibility
            // shown after the name.
            Assert.Equal(new[] { "Muro (IfcWall) [transparent]", "Puerta (IfcDoor) [invisible]", "Losa (IfcSlab) [invisible]" },
                visor.View.Items.Cast<object>().Skip(3).Select(i => visor.View.GetItemText(i).Trim()));
        }

        [Fact]
        public void ArchivosYVista()
        {
            visor.Open(Datos("Modelo.xml"), Datos("Anexo.xml"));
            // get_loaded_ifc_path returns the last file opened, while index 0 of the file list is
            // the first.
            Assert.Equal(Datos("Anexo.xml"), mapeador.GARLATORGetLoadedIfcPath());
            Assert.Equal(2u, mapeador.GARLATORGetLoadedIfcFilesCount());
            Assert.Equal(Datos("Modelo.xml"), mapeador.GARLATORGetLoadedIfcFilename(0));

            visor.ClientSize = new Size(160, 70);
            Rectangle vista = visor.View.Parent.RectangleToScreen(visor.View.Bounds);
            Assert.Equal(vista, mapeador.GARLATORGetViewRect());

            mapeador.GARLATORSelect(Id(1), true);
            var esperada = new Bitmap(vista.Width, vista.Height);
            visor.View.DrawToBitmap(esperada, new Rectangle(0, 0, vista.Width, vista.Height));
            var captura = (Bitmap)mapeador.GARLATORRenderScreenshot();
            Assert.Equal(vista.Size, captura.Size);
            for (int y = 0; y < vista.Height; y++)
                for (int x = 0; x < vista.Width; x++)
                    Assert.Equal(esperada.GetPixel(x, y).ToArgb(), captura.GetPixel(x, y).ToArgb());

            mapeador.GARLATORZoomToInView(Id(4), vista.Width, vista.Height);
            // zoom_to_in_view scrolls the list so that object 4's index, 3, is the top row.
            Assert.Equal(3, visor.View.TopIndex);

            // A second ApiWrapper with the same id creates a button whose index CreateButton
            // returns. set_button_text sets the button's Name to its caption, which is how
            // "Prueba" finds it.
            var boton = new ApiWrapper(pid);
            int clics = 0, id = boton.CreateButton(0, () => clics++);
            boton.SetButtonText(id, "Prueba", null);
            // item_command refuses any command but "click", so only the second call counts a
            // click.
            mapeador.GARLATORItemCommand("Prueba", "hover");
            mapeador.GARLATORItemCommand("Prueba", "click");
            Assert.Equal(1, clics);
        }
    }
}
