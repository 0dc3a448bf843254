using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using BIMVision;
using GARLATOR.BIMVision;

namespace GARLATOR.Windows
{
    /// <summary>
    /// Clase encapsular las llamadas a la interfaz de BIMVision a través
    /// del ApiWrapper, recibe como datos y devuelve datos en formatos GARLATOR
    /// en general simplifica el trabajo al programador de la interfaz
    /// </summary>
    public class MapeadorBimVision
    {

        #region Miembros privados

        /// <summary>
        /// Every viewer call here goes through this wrapper or through the static Api with the
        /// wrapper's plugin id.
        /// </summary>
        private ApiWrapper   BW; // Wrapper de BIMVision
  
        #endregion
        
        #region Constructor
     
        /// <summary>
        /// Constructor de la clase, pasando como referencia
        /// el wrapper con quie intercambiará la informacion
        /// </summary>
        public MapeadorBimVision(ApiWrapper api)
        {
            BW = api;
        }

        #endregion

        #region Propiedades Privadas

        /// <summary>
        /// Read from the wrapper on every call, so it always follows the id the wrapper currently
        /// holds.
        /// </summary>
        private global::BIMVision.PLUGIN_ID Pid
        {
            get { return BW.Pid; }
        }

        #endregion

        #region Marshalling
     
        /// <summary>
        /// Seleccionar objetos especificados
        /// </summary>
        /// <param name="bid">indentificador de objeto GARLATOR</param>
        /// <param name="b">false deseleccionar, true seleccionar</param>
        public void     GARLATORSelect(BPIOBJECT_ID bid, bool b)
        {
            BW.Select(BIdToId(bid), b);
        }

        /// <summary>
        /// Seleccionar objetos especificados, en funcion del parámetro type.
        /// </summary>
        /// <param name="bid">vector con los identificadores GARLATOR de los objetos</param>
        /// <param name="type">Selecciona/Deselecciona objetos o invierte la seleccion de los objetos</param>
        public void     GARLATORSelectMany(BPIOBJECT_ID[] bid, GARLATORSelectType type)
        {
            // A null or empty array reaches the wrapper as null.
            BW.SelectMany(BPIdsToIds(bid), type);
        }
 
        /// <summary>
        /// Devuelve todos los id de todos los objetos del proyecto actual
        /// </summary>
        /// <returns>Los ids de todos los objetos del proyeto actualmente activo</returns>
        public BPIOBJECT_ID[] GARLATORGetAllObjects()
        {
            OBJECT_ID[] id = BW.GetAllObjects();
            return IdsToBPIds(id);
        }

        /// <summary>
        /// Devuelve todos los objetos Seleccionados.
        /// </summary>
        /// <returns>Identificadores GARLATOR de los objetos seleccionados</returns>
        public BPIOBJECT_ID[] GARLATORGetSelected()
        {
            OBJECT_ID[] id = BW.GetSelected();
            return IdsToBPIds(id);
        }

        /// <summary>
        /// Devuelve los identificadores GARLATOR de los objetos hijos del id especificado, no incluye
        /// los nietos, bisnietos, tataranietOs etc...
        /// Únicamente los hijos
        /// </summary>
        /// <param name="bid">Identificador del objeto del que se quieren obtener los hijos</param>
        public BPIOBJECT_ID[] GARLATORGetChilds(BPIOBJECT_ID bid)
        {
            OBJECT_ID id = BIdToId(bid);
            OBJECT_ID[] childs = BW.GetChilds(id);
            return IdsToBPIds(childs);
        }

        /// <summary>
        /// Devuelve un vector con los id de los objetos BIMVision traducidos a partir de los id GARLATOR
        /// </summary>
        /// <param name="bid">vector de ids GARLATOR</param>
        public OBJECT_ID[] BPIdsToIds(BPIOBJECT_ID[] bid)
        {
            // Null or empty input yields null, not an empty array. The ids are copied unchanged.
            OBJECT_ID[] obj = null;
            if (bid != null && bid.Length >= 1)
            {
                obj = new OBJECT_ID[bid.Length];
                for (int i = 0; i < bid.Length; i++)
                    obj[i].id = bid[i].id;
            }
            return obj;
        }

        /// <summary>
        /// devuelve un vector con los Ids GARLATOR traducidos a partir de los vector de Ids de BIMVision
        /// </summary>
        /// <param name="id">Vector de Ids BIMVision</param>
        public BPIOBJECT_ID[] IdsToBPIds(OBJECT_ID[] id)
        {
            // The same rule applies in reverse: null or empty input gives null.
            BPIOBJECT_ID[] bpid = null;
            if (id != null && id.Length >= 1)
            {
                bpid = new BPIOBJECT_ID[id.Length];
                for (int i = 0; i < id.Length; i++)
                    bpid[i].id = id[i].id;
            }
            return bpid;
        }

        /// <summary>
        /// Devuelve un Id de BIMVision traducido a partir de un Identificador GARLATOR
        /// </summary>
        /// <param name="bid">Identificador GARLATOR</param>
        public OBJECT_ID BIdToId(BPIOBJECT_ID bid)
        {
            OBJECT_ID oid = new OBJECT_ID();
            oid.id = bid.id;
            return oid;
        }

        /// <summary>
        /// Retorna un id GARLATOR a partir de un id BIMVision
        /// </summary>
        public BPIOBJECT_ID IdToBId(OBJECT_ID id)
        {
            BPIOBJECT_ID bpid = new BPIOBJECT_ID();
            bpid.id = id.id;
            return bpid;
        }

        /// <summary>
        /// Devuelve un vector con la informacion de los objetos necesaria
        /// para el interfaz otorgandole unos datos basicos de conocimento
        /// del objeto de forma rapida
        /// </summary>
        /// <param name="bid">id GARLATOR del objeto</param>
        public GARLATORObjectInfo[] GARLATORGetObjectInfo(BPIOBJECT_ID[] bid)
        {
            // Null or empty input returns null. The native buffer has one entry per id, in the
            // same order, so info[i] describes bid[i].
            GARLATORObjectInfo[] info = null;
            //-----------------------------------------------------------
            if (bid != null && bid.Length != 0)
            {
                //-------------------------------------------------------
                ObjectInfo_[] infos = new ObjectInfo_[bid.Length];
                // oids is not null here, because bid has at least one element.
                OBJECT_ID[] oids = BPIdsToIds(bid);
                //-------------------------------------------------------
                Api.get_object_info(Pid, oids, infos, (uint)oids.Length);
                //-------------------------------------------------------
                info = new GARLATORObjectInfo[bid.Length];
                //-------------------------------------------------------
                for (int i = 0; i < infos.Length; ++i)
                {
                    // Native strings are copied into managed strings and the pointers are not
                    // kept. A null pointer gives a null string.
                    info[i].object_type = infos[i].object_type;
                    //-------------------------------------------------------
                    info[i].element_type = infos[i].element_type;
                    //-------------------------------------------------------
                    info[i].name = Marshal.PtrToStringUni(infos[i].name);
                    //-------------------------------------------------------
                    info[i].description = Marshal.PtrToStringUni(infos[i].description);
                    //-------------------------------------------------------
                    info[i].ifc_entity_name = Marshal.PtrToStringAnsi(infos[i].ifc_entity_name);
                    //-------------------------------------------------------
                    info[i].ifc_entity_number = infos[i].ifc_entity_number;
                    //-------------------------------------------------------
                    info[i].parent = IdToBId(infos[i].parent);
                    //-------------------------------------------------------

                }
                //-----------------------------------------------------------
            }
            //-----------------------------------------------------------
            return info;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Devuelve el proyecto al que pertenece el objeto especificado.
        /// </summary>
        /// <param name="bid">identificador GARLATOR</param>
        public BPIOBJECT_ID GARLATORGetProject(BPIOBJECT_ID bid)
        {
            return IdToBId(BW.GetProject(BIdToId(bid)));
        }

        /// <summary>
        /// Devuelve la edificacion a la que pertenece el objeto especificado
        /// </summary>
        /// <param name="bid">identificador GARLATOR</param>
        public BPIOBJECT_ID GARLATORGetBuilding(BPIOBJECT_ID bid)
        {
            return IdToBId(BW.GetBuilding(BIdToId(bid)));
        }

        /// <summary>
        /// Devuelve la planta a la que pertenece el objeto especificado
        /// </summary>
        /// <param name="bid">Identificador GARLATOR</param>
        public BPIOBJECT_ID GARLATORGetStorey(BPIOBJECT_ID bid)
        {
            return IdToBId(BW.GetStorey(BIdToId(bid)));
        }

        /// <summary>
        /// Devuelve el objeto padre del objeto especificado.
        /// </summary>
        /// <param name="bid">Identificador GARLATOR</param>
        public BPIOBJECT_ID GARLATORGetParent(BPIOBJECT_ID bid)
        {
            return IdToBId(BW.GetParent(BIdToId(bid)));
        }

        /// <summary>
        /// Devuelve información complementaria de un objeto
        /// </summary>
        /// <param name="bid">Identificador GARLATOR</param>
        public GARLATORObjectInfo2[] GARLATORGetObjectInfo2(BPIOBJECT_ID[] bid)
        {
            // Same shape as GARLATORGetObjectInfo: null for no ids, otherwise one entry per id in
            // the same order.
            GARLATORObjectInfo2[] info = null;

            if (bid != null && bid.Length != 0)
            {
                ObjectInfo2_[] infos = new ObjectInfo2_[bid.Length];
                OBJECT_ID[] oids = BPIdsToIds(bid);
                Api.get_object_info2(Pid, oids, infos, (uint)oids.Length);
                info = new GARLATORObjectInfo2[bid.Length];
                for (int i = 0; i < infos.Length; ++i)
                {
                    info[i].project = IdToBId(infos[i].project);
                    info[i].building = IdToBId(infos[i].building);
                    info[i].storey = IdToBId(infos[i].storey);
                    info[i].tag = Marshal.PtrToStringUni(infos[i].tag);
                    info[i].user_data = infos[i].user_data;
                    info[i].global_id = Marshal.PtrToStringUni(infos[i].global_id);
                }
            }
            return info;
        }

        /// <summary>
        /// Devuelve los layers que se han generado con la ultima funcion selectECNs llamada de la API
        /// </summary>
        public GARLATORLayer[] GARLATORGetLayers()
        {
            GARLATORLayer[] r = null;
            // Count-then-fill: a null buffer with size 0 returns how many layers exist, and the
            // second call fills up to that many.
            uint count = Api.get_layers(Pid, null, 0);
            if (count > 0)
            {
                Layer_[] objt = new Layer_[count];
                // Taking the smaller of the two counts keeps only the filled entries. For example,
                // 5 and then 3 gives 3 layers.
                count = Math.Min(count, Api.get_layers(Pid, objt, (uint)objt.Length));
                r = new GARLATORLayer[count];
                for (int i = 0; i < count; ++i)
                {
                    r[i].layer_ref = new BPILAYER_REF();
                    r[i].layer_ref.id = objt[i].layer_ref.id;
                    r[i].name = Marshal.PtrToStringUni(objt[i].name);
                    r[i].description = Marshal.PtrToStringUni(objt[i].description);
                }
            }
            return r;
        }

        /// <summary>
        /// Devuelve los objetos que son pertenecientes a un layer determinado
        /// </summary>
        /// <param name="bid">Identificador del layer</param>
        public BPIOBJECT_ID[] GARLATORGetLayerObjects(BPILAYER_REF bid)
        {
            BPIOBJECT_ID[] r = null;
            // A struct whose only field is set is definitely assigned without new.
            LAYER_REF id;
            id.id = bid.id;
            // Count-then-fill, using the first count as the array size. No objects gives null.
            uint count = Api.get_layer_objects(Pid, id, null, 0);
            if (count > 0)
            {
                OBJECT_ID[] objt = new OBJECT_ID[count];
                Api.get_layer_objects(Pid, id, objt, count);
                r = IdsToBPIds(objt);
            }
            return r;	
        }

        /// <summary>
        /// Devuelve las zonas que se han generado con la ultima funcion selectECNs llamada de la API
        /// </summary>
        public GARLATORZone[] GARLATORGetZones()
        {
            GARLATORZone[] r = null;
            uint count = Api.get_zones(Pid, null, 0);
            if (count > 0)
            {
                Zone_[] objt = new Zone_[count];
                // Same clamping as for layers: only the entries the second call reports are
                // converted.
                count = Math.Min(count, Api.get_zones(Pid, objt, (uint)objt.Length));
                r = new GARLATORZone[count];
                for (int i = 0; i < count; ++i)
                {
                    r[i].zone_ref = new BPIZONE_REF();
                    r[i].zone_ref.id = objt[i].zone_ref.id;
                    r[i].name = Marshal.PtrToStringUni(objt[i].name);
                    r[i].description = Marshal.PtrToStringUni(objt[i].description);
                }
            }
            return r;
        }

        /// <summary>
        /// Devuelve los objetos que son pertenecientes a un zona determinada
        /// </summary>
        /// <param name="bid">Identificador de la zona</param>
        public BPIOBJECT_ID[] GARLATORGetZoneObjects(BPIZONE_REF bid)
        {
            BPIOBJECT_ID[] r = null;
            ZONE_REF id;
            id.id = bid.id;
            uint count = Api.get_zone_objects(Pid, id, null, 0);
            if (count > 0)
            {
                OBJECT_ID[] objt = new OBJECT_ID[count];
                Api.get_zone_objects(Pid, id, objt, count);
                r = IdsToBPIds(objt);
            }
            return r;
        }

        /// <summary>
        /// Devuelve los conjuntos de propiedades de los objetos
        /// </summary>
        /// <param name="bid">Identificador del objeto</param>
        public GARLATORPropertySet[] GARLATORGetPropertySets(BPIOBJECT_ID bid)
        {
            GARLATORPropertySet[] r = null;
            OBJECT_ID id = BIdToId(bid);
            // Count-then-fill. An object with no sets gives null.
            uint count = Api.get_property_sets(Pid, id, null, 0);
            if (count > 0)
            {
                PropertySet_[] objt = new PropertySet_[count];
                Api.get_property_sets(Pid, id, objt, count);
                r = new GARLATORPropertySet[count];
                for (int i = 0; i < r.Length; ++i)
                {
                    r[i].nr = objt[i].nr;
                    r[i].name = Marshal.PtrToStringUni(objt[i].name);
                }
            }
            return r;
        }

        /// <summary>
        /// Devuelve las propiedades de los objetos
        /// </summary>
        /// <param name="bid">Identificador del objeto</param>
        /// <param name="propertySetNr">numero o indice del conjunto para el que se quieren obtener las propiedades</param>
        public GARLATORProperty[] GARLATORGetProperties(BPIOBJECT_ID bid, uint propertySetNr)
        {
            GARLATORProperty[] r = null;
            PropertyGet id;
            id.id = BIdToId(bid);
            id.set_nr = propertySetNr;
            // The same PropertyGet is passed by ref to both the counting call and the filling
            // call.
            uint count = Api.get_properties(Pid, ref id, null, 0);
            if (count > 0)
            {
                Property_[] objt = new Property_[count];
                Api.get_properties(Pid, ref id, objt, count);
                r = new GARLATORProperty[count];
                for (int i = 0; i < r.Length; ++i)
                {
                    r[i].set_nr = objt[i].set_nr;
                    r[i].nr = objt[i].nr;
                    r[i].name = Marshal.PtrToStringUni(objt[i].name);
                    // The host's integer is cast directly, so this relies on GARLATORValueType
                    // keeping the host's numbering.
                    r[i].value_type = (GARLATORValueType)objt[i].value_type;
                    // The value is read only through the field that matches its type; the other
                    // field stays null or 0.
                    if (r[i].value_type == GARLATORValueType.vt_string)
                        r[i].value.value_str = Marshal.PtrToStringUni(objt[i].value.value_str);
                    else
                        r[i].value.value_num = objt[i].value.value_num;
                }
            }
            return r;
        }

        #endregion
        
        /// <summary>
        /// Devueleve la ruta completa del ultimo archivo IFC cargado
        /// </summary>
        public string GARLATORGetLoadedIfcPath()
        {
            return BW.GetLoadedIfcPath();
        }

        /// <summary>
        /// Devueleve el nombre de archivo de un IFC cargado segun el indice
        /// </summary>
        public string GARLATORGetLoadedIfcFilename(uint indice)
        {
            return BW.GetLoadedIfcFilename(indice);
        }

        /// <summary>
        /// Devueleve el numero de ficheros IFC cargados (para proyectos multimodelo)
        /// </summary>
        public uint GARLATORGetLoadedIfcFilesCount()
        {
            return BW.GetLoadedIfcFilesCount();
        }

        /// <summary>
        /// Modifica el estado de visibilidad de un objeto concreto
        /// </summary>
        /// <param name="bid">Identificador del objeto</param>
        /// <param name="vt">El nuevo estado de visibilidad</param>
        public void GARLATORSetVisibleObject(BPIOBJECT_ID bid, GARLATORVisibleType vt)
        {
            BW.SetVisibleObject(BIdToId(bid), vt);
        }

        /// <summary>
        /// Modifica el estado de visibilidad de uno o varios objetos
        /// </summary>
        /// <param name="bid">Identificador el objeto o los objetos a modificar</param>
        /// <param name="vt">EL nuevo estado de visibilidad</param>
        public void GARLATORSetVisibleManyObjects(BPIOBJECT_ID[] bid, GARLATORVisibleType vt)
        {
            BW.SetVisibleManyObjects(BPIdsToIds(bid), vt);
        }

        /// <summary>
        /// Devuelve los materiales de construcción que han sido asignados a un objeto
        /// </summary>
        /// <param name="bid">Identificador del objeto</param>
        public GARLATORMaterial[] GARLATORGetObjectMaterials(BPIOBJECT_ID bid)
        {
            GARLATORMaterial[] r = null;
            OBJECT_ID id = BIdToId(bid);
            uint count = Api.get_object_materials(Pid, id, null, 0);
            if (count > 0)
            {
                Material_[] objt = new Material_[count];
                Api.get_object_materials(Pid, id, objt, count);
                r = new GARLATORMaterial[count];

                for (int i = 0; i < r.Length; ++i)
                {
                    r[i].material_ref = new BPIMATERIAL_REF();
                    r[i].material_ref.id = objt[i].material_ref.id;
                    r[i].name = Marshal.PtrToStringUni(objt[i].name);
                    r[i].description = Marshal.PtrToStringUni(objt[i].description);
                }
            }
            return r;
        }

        /// <summary>
        /// Devuelve las propiedades de los objetos completo
        /// </summary>
        /// <param name="bid">Identificador del objeto</param>
        /// <param name="propertySetNr">número o índice del conjunto del que se quieren obtener las propiedades</param>
        public GARLATORProperty2[] GARLATORGetProperties2(BPIOBJECT_ID bid, uint propertySetNr)
        {
            GARLATORProperty2[] r = null;
            PropertyGet id = new PropertyGet { id = BIdToId(bid), set_nr = propertySetNr };
            uint count = Api.get_properties2(Pid, ref id, null, 0);
            if (count > 0)
            {
                global::BIMVision.Property2_[] objt = new global::BIMVision.Property2_[count];
                Api.get_properties2(Pid, ref id, objt, count);
                r = new GARLATORProperty2[count];
                for (int i = 0; i < r.Length; ++i)
                {
                    r[i].set_nr = objt[i].set_nr;
                    r[i].nr = objt[i].nr;
                    r[i].name = Marshal.PtrToStringUni(objt[i].name);
                    r[i].value_type = (GARLATORValueType)objt[i].value_type;
                    // The unit is decoded as ANSI, while the name and string values are decoded as
                    // UTF-16. A null pointer gives a null unit.
                    r[i].unit = Marshal.PtrToStringAnsi(objt[i].unit);
                    r[i].reserved = objt[i].reserved;
                    if (r[i].value_type == GARLATORValueType.vt_string)
                        r[i].value.value_str = Marshal.PtrToStringUni(objt[i].value.value_str);
                    else
                        r[i].value.value_num = objt[i].value.value_num;
                }
            }
            return r;
        }

        public bool HayGetObjectProperties
        {
            // Api.get_object_properties is a field that can be null. Callers check this before
            // using the single-call property list.
            get { return Api.get_object_properties != null; }
        }

        /// <summary>
        /// Always returns a list, which is empty when the function is absent or reports nothing.
        /// Without conjunto, set entries (type 1) and property entries (type 0) come in host order.
        /// With conjunto, only the properties under the matching set are returned, without any set
        /// entry.
        /// </summary>
        public List<GARLATORPropertySetData> GetObjectProperties(BPIOBJECT_ID bid, int flag, string conjunto)
        {
            List<GARLATORPropertySetData> result = new List<GARLATORPropertySetData>();
            if (HayGetObjectProperties)
            {
                OBJECT_ID id = BIdToId(bid);
                bool filtrar = !String.IsNullOrEmpty(conjunto);
                // A set filter always queries with flag 0, whatever the caller passed.
                if (filtrar)
                    flag = 0;
                uint count = Api.get_object_properties(Pid, id, flag, null, 0);
                if (count > 0)
                {
                    PropertySetData_[] objt = new PropertySetData_[count];
                    Api.get_object_properties(Pid, id, flag, objt, count);
                    // Without a filter everything is kept. With one, nothing is kept until the
                    // matching set entry appears.
                    bool incluirTodo = !filtrar;
                    for (int i = 0; i < objt.Length; ++i)
                    {
                        GARLATORPropertySetData r = new GARLATORPropertySetData();
                        r.type = objt[i].type;
                        r.property_ref.id = objt[i].property_ref.id;
                        r.set_ref.id = objt[i].set_ref.id;
                        // Entries of any other type are skipped entirely.
                        if (r.type == 0 || r.type == 1)
                        {
                            r.name = Marshal.PtrToStringUni(objt[i].name);
                            if (filtrar && r.type == 1)
                            {
                                // Each set entry restarts the decision, so properties are kept
                                // only up to the next set. CompareTo uses the current culture and
                                // is case-sensitive, so "Pset_A" does not match "pset_a".
                                incluirTodo = conjunto.CompareTo(r.name) == 0;
                            }

                            // For entries [set A, p1, set B, p2] with conjunto "B", only p2 is
                            // returned. Without a filter, all four are returned.
                            if (!filtrar || (incluirTodo && r.type == 0))
                            {
                                r.description = Marshal.PtrToStringUni(objt[i].description);
                                // Set entries keep default value fields and unit.
                                if (objt[i].type == 0)
                                {
                                    r.value_type = objt[i].value_type;
                                    if (objt[i].value_type == (int)GARLATORValueType.vt_string)
                                    {
                                        r.value_str = Marshal.PtrToStringUni(objt[i].value_str);
                                        // The field that does not match the type is cleared
                                        // explicitly, so only one of value_str and value_num
                                        // carries data.
                                        r.value_num = 0;
                                    }
                                    else
                                    {
                                        r.value_num = objt[i].value_num;
                                        r.value_str = null;
                                    }
                                    r.unit = Marshal.PtrToStringAnsi(objt[i].unit);
                                }
                                result.Add(r);
                            }
                        }
                    }
                }
            }
            return result;
        }

        public void GARLATORInvalidate()
        {
            BW.Invalidate();
        }

        public uint GARLATORSelectedCount()
        {
            // The wrapper's count is cast to uint without a range check.
            return (uint)BW.GetSelectedCount();
        }

        /// <summary>
        /// Ejecutar los comandos via puntero.
        /// </summary>
        /// <param name="accion">El comando a ejecutar</param>
        /// <param name="comando">Parámtros del comando</param>
        public void GARLATORItemCommand(string accion, string comando)
        {
            BW.ItemCommand(accion, comando);
        }

        /// <summary>
        /// Devuelve el identificador del objeto raiz del arbol de objetos
        /// </summary>
        public BPIOBJECT_ID GARLATORGetAllObjectsId() => IdToBId(BW.GetAllObjectsId());
        

        /// <summary>
        /// Devuelve el identificador del objeto raiz del arbol de objetos seleccionados
        /// </summary>
        public BPIOBJECT_ID GARLATORGetSelectedId() => IdToBId(BW.GetSelectedId());
        

        /// <summary>
        /// Encajar el objeto para visualizarlo en pantalla
        /// </summary>
        /// <param name="oid">Identificador GARLATOR del objeto</param>
        /// <param name="ancho">El ancho de la vista de BIMVision  en pixeles</param>
        /// <param name="alto">El alto de la vista de BIMVision en pixeles</param>
        public void GARLATORZoomToInView(BPIOBJECT_ID oid, int ancho, int alto) => BW.ZoomToInView(BIdToId(oid), ancho, alto);

        /// <summary>
        /// Devuelve el rectángulo en el que se representa BIMVision en este momento
        /// </summary>
        public System.Drawing.Rectangle GARLATORGetViewRect()
        {
            // Right and bottom are inclusive. For example, left 0 and right 799 give a width of
            // 800.
            Rect rect = BW.GetViewRect();
            return new System.Drawing.Rectangle(rect.left, rect.top,
                rect.right - rect.left + 1,
                rect.bottom - rect.top + 1);
        }

        /// <summary>
        /// Devuelve una captura de la vista de BIMVision en este momento
        /// </summary>
        public System.Drawing.Image GARLATORRenderScreenshot()
        {
            // Returns null when the wrapper gives no buffer.
            System.Drawing.Bitmap bmp = null;
            //----------------------------
            #region Sacar captura con el api

            Rect rect = BW.GetViewRect();
            int width = rect.right - rect.left + 1;
            int height = rect.bottom - rect.top + 1;
            // The buffer is read as packed 3-byte RGB pixels, width*3 bytes per row, bottom row
            // first. It must hold at least width*height*3 bytes.
            byte[] buffer = BW.RenderScreenshot((uint)width, (uint)height);
            if (buffer != null)
            {
                #region Pasar los datos a una imagen Bitmap

                //---------------------------------------
                byte[] pixel = new byte[3];
                //---------------------------------------
                // creamos un bitmap de width x height
                bmp = new System.Drawing.Bitmap(width, height,
                    System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                // y lo bloqueamos, de esta forma seremos capaces de trabajar directamente con la memoria
                System.Drawing.Imaging.BitmapData data = bmp.LockBits(
                    new System.Drawing.Rectangle(0, 0, width, height),
                    System.Drawing.Imaging.ImageLockMode.ReadWrite,
                    bmp.PixelFormat);
                //---------------------------------------
                // y por ultimo copiamos los pixels de la captura del api
                // al bitmap creado
                for (int i = 0; i < height; i++)
                {
                    // y estipulamos los punteros para recorrer los buffers, por defecto los indices
                    // de OpenGL/BIMVision son el orden inverso de las imagenes Bitmap
                    int src = ((height - i - 1) * width * 3);
                    // Destination rows use Stride, which GDI+ pads to a multiple of 4. For
                    // example, width 5 gives 15 source bytes per row but a 16-byte stride. Bitmap
                    // row i takes source row height-1-i, so the image is flipped vertically.
                    IntPtr dst = data.Scan0 + i * data.Stride;
                    // creamos la matriz de pixels para volcar de uno en uno
                    for (int j = 0; j < width; j++, src += 3, dst += 3)
                    {
                        //------------------------------
                        // primero el blue
                        pixel[0] = buffer[src + 2];
                        // despues el green
                        pixel[1] = buffer[src + 1];
                        // y por ultimo el red
                        pixel[2] = buffer[src];
                        // copiamos a memoria del bitmap
                        Marshal.Copy(pixel, 0, dst, 3);
                        //------------------------------
                    }
                }
                //-----------------------------------------
                // y desbloquemos
                bmp.UnlockBits(data);
                #endregion
            }
            #endregion
            //-----------------------------
            return bmp;
        }
    }
}
