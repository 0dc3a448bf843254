using System;
using System.Collections.Generic;
using BIMVision;

namespace GARLATOR.BIMVision
{
    #region Identificadores

    /// <summary>
    /// Identificador GARLATOR de un objeto de BIMVision
    /// </summary>
    public struct BPIOBJECT_ID
    {
        /// <summary>
        /// Copied unchanged to and from OBJECT_ID.id by MapeadorBimVision, so the two id kinds map
        /// one to one. A default struct has id 0.
        /// </summary>
        public ulong id;
    }

    /// <summary>
    /// Identificador GARLATOR de un layer
    /// </summary>
    public struct BPILAYER_REF
    {
        /// <summary>
        /// Copied unchanged into LAYER_REF.id and back.
        /// </summary>
        public long id;
    }

    /// <summary>
    /// Identificador GARLATOR de una zona
    /// </summary>
    public struct BPIZONE_REF
    {
        /// <summary>
        /// Copied unchanged into ZONE_REF.id and back.
        /// </summary>
        public long id;
    }

    /// <summary>
    /// Identificador GARLATOR de un material
    /// </summary>
    public struct BPIMATERIAL_REF
    {
        public long id;
    }

    #endregion

    #region Enumerados

    /// <summary>
    /// Tipo de seleccion, con los valores del tipo de seleccion de BIMVision
    /// </summary>
    public enum GARLATORSelectType
    {
        /// <summary>
        /// Declaration order fixes the values 0, 1 and 2. The values are handed to the viewer
        /// wrapper, so reordering changes their meaning.
        /// </summary>
        unselect_with_openings,
        select_with_openings,
        select_without_openings
    }

    /// <summary>
    /// Estado de visibilidad, con los valores de BIMVision
    /// </summary>
    public enum GARLATORVisibleType
    {
        /// <summary>
        /// Values 0, 1 and 2 are handed to the viewer wrapper. Keep this order.
        /// </summary>
        vis_invisible,
        vis_visible,
        vis_transparent
    }

    /// <summary>
    /// Tipo del valor de una propiedad
    /// </summary>
    public enum GARLATORValueType
    {
        /// <summary>
        /// MapeadorBimVision casts the host's integer value type straight to this enum and tests it
        /// against vt_string, so the numbering must match the host's.
        /// </summary>
        vt_string,
        vt_double,
        vt_int,
        vt_bool
    }

    #endregion

    #region Estructuras

    /// <summary>
    /// Informacion basica de un objeto
    /// </summary>
    public struct GARLATORObjectInfo
    {
        public ObjectType object_type;
        public ElementType element_type;
        public string name;
        public string description;
        /// <summary>
        /// Decoded as ANSI, unlike name and description, which are decoded as UTF-16.
        /// </summary>
        public string ifc_entity_name;
        public uint ifc_entity_number;
        public BPIOBJECT_ID parent;
    }

    /// <summary>
    /// Informacion complementaria de un objeto
    /// </summary>
    public struct GARLATORObjectInfo2
    {
        public BPIOBJECT_ID project;
        public BPIOBJECT_ID building;
        public BPIOBJECT_ID storey;
        public string tag;
        /// <summary>
        /// Copied as a raw pointer. Nothing here reads or frees it.
        /// </summary>
        public IntPtr user_data;
        public string global_id;
    }

    /// <summary>
    /// Layer del modelo
    /// </summary>
    public struct GARLATORLayer
    {
        public BPILAYER_REF layer_ref;
        public string name;
        public string description;
    }

    /// <summary>
    /// Zona del modelo
    /// </summary>
    public struct GARLATORZone
    {
        public BPIZONE_REF zone_ref;
        public string name;
        public string description;
    }

    /// <summary>
    /// Material de construccion asignado a un objeto
    /// </summary>
    public struct GARLATORMaterial
    {
        public BPIMATERIAL_REF material_ref;
        public string name;
        public string description;
    }

    /// <summary>
    /// Conjunto de propiedades de un objeto
    /// </summary>
    public struct GARLATORPropertySet
    {
        /// <summary>
        /// This number is passed back as propertySetNr to read the properties of this set.
        /// </summary>
        public int nr;
        public string name;
    }

    /// <summary>
    /// Valor de una propiedad: texto para vt_string, numero para los demas tipos
    /// </summary>
    public struct GARLATORValue
    {
        /// <summary>
        /// Only the field that matches the value type is filled; the other stays null or 0.
        /// </summary>
        public string value_str;
        public double value_num;
    }

    /// <summary>
    /// Propiedad de un conjunto de propiedades
    /// </summary>
    public struct GARLATORProperty
    {
        public int set_nr;
        public int nr;
        public string name;
        public GARLATORValueType value_type;
        public GARLATORValue value;
    }

    /// <summary>
    /// Propiedad de un conjunto de propiedades, con su unidad
    /// </summary>
    public struct GARLATORProperty2
    {
        public int set_nr;
        public int nr;
        public string name;
        public GARLATORValueType value_type;
        public GARLATORValue value;
        /// <summary>
        /// Decoded as ANSI. It is null when the host gives no unit pointer.
        /// </summary>
        public string unit;
        public IntPtr reserved;
    }

    /// <summary>
    /// Entrada de la lista de propiedades de un objeto: tipo 1 un conjunto, tipo 0 una propiedad
    /// </summary>
    public struct GARLATORPropertySetData
    {
        /// <summary>
        /// Set entries (type 1) keep default value fields and unit. MapeadorBimVision drops entries
        /// of any other type.
        /// </summary>
        public int type;
        public REF property_ref;
        public REF set_ref;
        public string name;
        public string description;
        /// <summary>
        /// Holds the integer value of GARLATORValueType and is compared against (int)vt_string.
        /// </summary>
        public int value_type;
        public string value_str;
        public double value_num;
        public string unit;
    }

    #endregion

    #region Delegados

    /// <summary>
    /// The mapper returns null rather than an empty array when there is nothing to return, so
    /// callers substitute an empty array.
    /// </summary>
    public delegate BPIOBJECT_ID[] GARLATORArrObjetos();
    public delegate BPIOBJECT_ID[] GARLATORArrObjetosObjeto(BPIOBJECT_ID bid);
    public delegate BPIOBJECT_ID[] GARLATORArrObjetosCapa(BPILAYER_REF capa);
    public delegate BPIOBJECT_ID[] GARLATORArrObjetosZona(BPIZONE_REF zona);
    public delegate GARLATORLayer[] GARLATORArrCapas();
    public delegate GARLATORZone[] GARLATORArrZonas();
    public delegate GARLATORObjectInfo[] GARLATORArrInfoObjetos(BPIOBJECT_ID[] bid);
    public delegate GARLATORObjectInfo2[] GARLATORArrInfo2Objetos(BPIOBJECT_ID[] bid);
    public delegate GARLATORMaterial[] GARLATORArrMateriales(BPIOBJECT_ID bid);
    public delegate GARLATORPropertySet[] GARLATORArrGposPropiedades(BPIOBJECT_ID bid);
    public delegate GARLATORProperty[] GARLATORArrPropiedades(BPIOBJECT_ID bid, uint propertySetNr);
    public delegate GARLATORProperty2[] GARLATORArrPropiedades2(BPIOBJECT_ID bid, uint propertySetNr);
    /// <summary>
    /// A non-empty conjunto makes the mapper ignore flag and return only the properties of that
    /// set.
    /// </summary>
    public delegate List<GARLATORPropertySetData> GARLATORListaObjetoPropiedades(BPIOBJECT_ID bid, int flag, string conjunto);
    public delegate BPIOBJECT_ID GARLATORObjeto();
    public delegate BPIOBJECT_ID GARLATORObjetoObjeto(BPIOBJECT_ID bid);
    public delegate void GARLATORVoid();
    public delegate void GARLATORSeleccObjeto(BPIOBJECT_ID bid, bool b);
    public delegate void GARLATORSeleccObjetosTSel(BPIOBJECT_ID[] bid, GARLATORSelectType type);
    public delegate void GARLATORObjetoVisibleTVis(BPIOBJECT_ID bid, GARLATORVisibleType vt);
    public delegate void GARLATORObjetosVisiblesTVis(BPIOBJECT_ID[] bid, GARLATORVisibleType vt);
    public delegate void GARLATORVoidObjetoIntInt(BPIOBJECT_ID bid, int ancho, int alto);
    public delegate void GARLATORVoidStringString(string accion, string comando);
    public delegate uint GARLATORUint();
    public delegate string GARLATORString();
    public delegate string GARLATORStringUint(uint indice);
    public delegate System.Drawing.Rectangle GARLATORRectangulo();
    public delegate System.Drawing.Image GARLATORRenderScreenshotHdlr();

    #endregion

    /// <summary>
    /// Interfaz de GARLATOR con BIMVision: las funciones del visor que GARLATOR
    /// utiliza, en formatos GARLATOR, y los datos de la sesion
    /// </summary>
    public class BPIBIMVision
    {
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="hayGetObjectProperties">si el visor tiene la funcion get_object_properties</param>
        public BPIBIMVision(bool hayGetObjectProperties)
        {
            // Fixed at construction. It decides which property delegates FormaPrincipal calls.
            HayGetObjectProperties = hayGetObjectProperties;
        }

        /// <summary>
        /// Si el visor tiene get_object_properties; si no, las propiedades se leen
        /// con GARLATORGetPropertySets y GARLATORGetProperties2
        /// </summary>
        public bool HayGetObjectProperties { get; }

        #region Funciones del visor

        /// <summary>
        /// These fields are null until assigned, and calling one that was never set throws
        /// NullReferenceException. FormaPrincipal needs GARLATORGetSelected, GARLATORGetObjectInfo
        /// and GARLATORGetLoadedIfcPath. It also needs either GARLATORGetObjectProperties, or
        /// GARLATORGetPropertySets together with GARLATORGetProperties2.
        /// </summary>
        public GARLATORArrObjetos GARLATORGetAllObjects;
        public GARLATORArrObjetosObjeto GARLATORGetChilds;
        public GARLATORArrObjetosCapa GARLATORGetLayerObjects;
        public GARLATORArrCapas GARLATORGetLayers;
        public GARLATORArrInfoObjetos GARLATORGetObjectInfo;
        public GARLATORArrInfo2Objetos GARLATORGetObjectInfo2;
        public GARLATORArrMateriales GARLATORGetObjectMaterials;
        public GARLATORObjetoObjeto GARLATORGetParent;
        public GARLATORObjetoObjeto GARLATORGetProject;
        public GARLATORArrPropiedades GARLATORGetProperties;
        public GARLATORArrPropiedades2 GARLATORGetProperties2;
        public GARLATORListaObjetoPropiedades GARLATORGetObjectProperties;
        public GARLATORArrGposPropiedades GARLATORGetPropertySets;
        public GARLATORArrObjetos GARLATORGetSelected;
        public GARLATORArrObjetosZona GARLATORGetZoneObjects;
        public GARLATORArrZonas GARLATORGetZones;
        public GARLATORVoid GARLATORInvalidate;
        public GARLATORSeleccObjeto GARLATORSelect;
        public GARLATORUint GARLATORSelectedCount;
        public GARLATORSeleccObjetosTSel GARLATORSelectMany;
        public GARLATORObjetosVisiblesTVis GARLATORSetVisibleManyObjects;
        public GARLATORObjetoVisibleTVis GARLATORSetVisibleObject;
        public GARLATORString GARLATORGetLoadedIfcPath;
        public GARLATORStringUint GARLATORGetLoadedIfcFilename;
        public GARLATORUint GARLATORGetLoadedIfcFilesCount;
        public GARLATORRenderScreenshotHdlr GARLATORRenderScreenshot;
        public GARLATORObjeto GARLATORGetSelectedId;
        public GARLATORObjeto GARLATORGetAllObjectsId;
        public GARLATORVoidObjetoIntInt GARLATORZoomToInView;
        public GARLATORVoidStringString GARLATORItemCommand;
        public GARLATORRectangulo GARLATORGetViewRect;

        #endregion

        #region Datos de la sesion

        /// <summary>
        /// Si el plug-in esta registrado en BIMVision (false: modo demostrativo)
        /// </summary>
        public bool Registrado;

        /// <summary>
        /// Si no hay archivo de licencia
        /// </summary>
        public bool SinArchivoLic;

        /// <summary>
        /// Idioma de BIMVision, ISO 639-1
        /// </summary>
        public string LenguajeBimVision;

        #endregion
    }
}
