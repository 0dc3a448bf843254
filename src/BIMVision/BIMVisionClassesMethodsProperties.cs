/*
 * Declares the value types and enums that carry data to and from the BIMVision Api calls used by
 * MapeadorBimVision, which fills arrays of the underscore-suffixed structs through calls such as
 * Api.get_object_info, Api.get_layers and Api.get_properties2 and then copies them into GARLATOR
 * types. Every struct has sequential or explicit layout, so field order, field types and enum
 * ordinals together define the binary layout shared with the native side. Most text travels either
 * as IntPtr fields, which the mapper converts with Marshal.PtrToStringUni or PtrToStringAnsi, or
 * as String fields whose MarshalAs attribute lets the runtime convert them. Handles such as
 * LAYER_REF and MATERIAL_REF each wrap one Int64, so each kind of reference is its own type.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace BIMVision
{
	#region Structures

	//--------------------------------------------------------------------
	/// <summary>
	/// Version of BIMVision Api
	/// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ApiVersion
	{
        public int major;
        public int minor;
	};

    //--------------------------------------------------------------------
    /// <summary>
    /// 3D boundary
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Bounds
    {
        /// <summary>
        /// All three minimum coordinates come before the three maximums, and with sequential layout
        /// a native box is read by position. A box from (0,0,0) to (2,3,4) therefore fills x_min,
        /// y_min and z_min with 0 and x_max, y_max and z_max with 2, 3 and 4.
        /// </summary>
        public double x_min;
        public double y_min;
        public double z_min;
        public double x_max;
        public double y_max;
        public double z_max;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct CameraPos
    {
        public double d0;
        public double d1;
        public double d2; 
        public double d3; 
        public double d4;
        public double d5;
        public double d6;
        public double d7; 
        public double d8;
        public double d9; 
        public char type; 
    }

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct ClassificationReference_
    {
        /// <summary>
        /// cref and cbase are REF values, while the five text fields after them are raw pointers.
        /// The struct stores only those pointers, not the text, so the caller must convert them.
        /// </summary>
        public REF cref; 
        public REF cbase;
        public IntPtr location; 
        public IntPtr identification; 
        public IntPtr name; 
        public IntPtr description;
        public IntPtr sort;
    }

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Classification_
    {
        public REF cref;  
        public IntPtr source; 
        public IntPtr edition; 
        public IntPtr edition_date; 
        public IntPtr name; 
        public IntPtr description; 
        public IntPtr location; 
        public IntPtr reserved;
    }

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Color
    {
        /// <summary>
        /// Four bytes in r, g, b, a order. Line and Point use this form with alpha, while Label
        /// uses ColorRGB.
        /// </summary>
        public byte r;
        public byte g; 
        public byte b;
        public byte a;	
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct ColorRGB
    {
        public byte r;
        public byte g; 
        public byte b;
        /// <summary>
        /// The private reserved byte keeps ColorRGB four bytes wide, the same size as Color, even
        /// though it carries no channel and cannot be set from outside.
        /// </summary>
        byte reserved;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct ConstructMeasureState_
    {
        public MeasureType type;
        public OBJECT_ID id;
        public Plane plane;
        public Segment segment;
    };

    //-------------------------------------------------------------------------
    public enum CrossSetionColor
    {
        csc_object = 0,
        csc_original = 1,
        csc_own = 2
    };

    //-------------------------------------------------------------------------
    /// <summary>
    /// Representa un plano, normal y punto
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CuttingPlane
    {
        /// <summary>
        /// The plane is given by a normal and a point, whereas Plane below stores a normal and a
        /// single offset d, so the two are not interchangeable without a conversion.
        /// </summary>
        public Vector3d normal;
        public Vector3d point;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct DirectionCamera
    {
        public Vector3d eye;
        public Vector3d direction;
        public Vector3d up;
        public double scale;
        public int fov;
    };

    //-------------------------------------------------------------------------
    /// <summary>
    /// Estructura para inicialización del drag & drop
    /// </summary>
    public enum DropEffect
    {
        None = 0,
        Move = 1,
        Copy = 2
    }

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Edge
    {
        public Vertex v1;
        public Vertex v2;
    }

    //-------------------------------------------------------------------------
    public enum ElementType
    {
        /// <summary>
        /// No member has an explicit value, so et_others is 0 and each following member is one
        /// more. Inserting or reordering members shifts the numbers read from
        /// ObjectInfo_.element_type.
        /// </summary>
        et_others,
        et_opening,
        et_beam,
        et_building_element_part,
        et_building_element_proxy,
        et_central_heating,
        et_roof,
        et_door,
        et_elektricity,
        et_gas,
        et_footing,
        et_furniture,
        et_space,
        et_window,
        et_subsoil,
        et_slab,
        et_wall,
        et_curtain_vall,
        et_stair,
        et_column,
        et_air_fitting,
        et_plumbing_drainage,
        et_reinforctment,
        et_pile,
        et_plate,
        et_compound,
        et_components,
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Face
    {
        public Vertex v1;
        public Vertex v2;
        public Vertex v3;
        /// <summary>
        /// The face normal is carried in a Vertex slot after the three corners, so it has the same
        /// layout as a corner rather than a separate vector type.
        /// </summary>
        public Vertex normal;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct GROUP_REF
    {
        /// <summary>
        /// Wrapping the 64-bit id in its own struct keeps group, layer, material and type-style
        /// references as distinct types, even though each is a single Int64.
        /// </summary>
        public Int64 id;
    }
	
    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Group_
    {
        public GROUP_REF group_ref;
        public IntPtr name;
        public IntPtr description;
        public IntPtr object_type;
        public IntPtr global_id;
    };

    //-------------------------------------------------------------------------
    public enum GuiColorId
    {
        /// <summary>
        /// Members take implicit values starting at 0 in declaration order, so the position of each
        /// member is its number.
        /// </summary>
        cl_window_light,
        cl_window_medium,
        cl_window_dark,
        cl_window_super_dark,
        cl_border_light,
        cl_border_dark,
        cl_grid_bkg,
        cl_grid_lines,
        cl_grid_fixed_border_light,
        cl_grid_fixed_border_dark,
        cl_grid_header_text,
        cl_grid_fixed_top,
        cl_grid_fixed_bottom,
        cl_grid_focused_top,
        cl_grid_focused_middle,
        cl_grid_focused_bottom,
        cl_grid_selected_top,
        cl_grid_selected_middle,
        cl_grid_selected_bottom
    };

    //-------------------------------------------------------------------------
    public enum GuiTheme
    {
        gt_modern_white,
        gt_classic_blue, 
        gt_graphite_gray
    };

    //-------------------------------------------------------------------------
    /// <summary>
    /// Representa la posición, color, tamaño y estilo de dibujado de un icono.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Icon
    {
        public RelativePos pos;
        public int image_nr;
        public uint size;
        public int draw_style;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct LAYER_REF
    {
        /// <summary>
        /// MapeadorBimVision builds one from BPILAYER_REF.id before calling Api.get_layer_objects,
        /// and copies its id back into BPILAYER_REF when listing layers.
        /// </summary>
        public Int64 id;
    };

    //-------------------------------------------------------------------------
    /// <summary>
    /// Representa la posicion de un label y las unidades (metros). (OBSOLETO desde BimVision 1.4 versión 9.2.0.0)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Label
    {
        /// <summary>
        /// Unlike the IntPtr text fields elsewhere, caption and txt are String fields with LPWStr
        /// marshalling, so the runtime converts them to and from UTF-16 pointers whenever the
        /// struct crosses a call.
        /// </summary>
        public ColorRGB bkg_color;
        public RelativePos pos;
        [MarshalAs(UnmanagedType.LPWStr)]
        public String caption;
        [MarshalAs(UnmanagedType.LPWStr)]
        public String txt;
        public LabelStyle style;
        public LabelSide side;
    };

    //-------------------------------------------------------------------------
    public enum LabelSide
    {
        bottom,
        top
    };

    //-------------------------------------------------------------------------
    public enum LabelStyle
    {
        box,
        ballon
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Layer_
    {
        /// <summary>
        /// GARLATORGetLayers first asks Api.get_layers for the count with a null array, allocates
        /// that many Layer_, calls again and keeps the smaller of the two counts. If the first call
        /// reports 5 and the second reports 4, only 4 GARLATORLayer entries are built. name and
        /// description are read as UTF-16.
        /// </summary>
        public LAYER_REF layer_ref;
        public IntPtr name;
        public IntPtr description;
    };

    //-------------------------------------------------------------------------
    /// <summary>
    /// Representa una linea desde la posición inicial a la posición final.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Line
    {
        public RelativePos start;
        public RelativePos end;
        public Color color;
        public uint width;
        public int style;
        public int draw_style;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct MATERIAL_REF
    {
        public Int64 id;
    }

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Material
    {
        /// <summary>
        /// name and description are String fields without a MarshalAs attribute, so they follow the
        /// default marshalling for a struct with no CharSet, which is an ANSI pointer rather than
        /// the explicit LPWStr used in PluginInfo.
        /// </summary>
        public MATERIAL_REF material_ref;
        public String name;
        public String description;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Material2
    {
        public MATERIAL_REF material_ref;
        public String name;
        public String description;
        public String ifc_entity_name;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Material2_
    {
        /// <summary>
        /// Pointer-based twin of Material2: it has the same fields, but the text is left as IntPtr
        /// for the caller to convert.
        /// </summary>
        public MATERIAL_REF material_ref;
        public IntPtr name;
        public IntPtr description;
        public IntPtr ifc_entity_name;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Material3
    {
        public MATERIAL_REF material_ref;
        public String name;
        public String description;
        public String ifc_entity_name;
        public double layer_thickness;
        /// <summary>
        /// With no MarshalAs, this bool takes the default four-byte Win32 BOOL form, unlike the
        /// one-byte flags in ObjectState.
        /// </summary>
        public bool is_ventilated;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Material3_
    {
        public MATERIAL_REF material_ref;
        public IntPtr name;
        public IntPtr description;
        public IntPtr ifc_entity_name;
        public double layer_thickness;
        public bool is_ventilated;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Material_
    {
        /// <summary>
        /// GARLATORGetObjectMaterials fills an array of these after a first
        /// Api.get_object_materials call with a null array returns the count. material_ref.id is
        /// copied into a new BPIMATERIAL_REF, and both texts are read as UTF-16.
        /// </summary>
        public MATERIAL_REF material_ref;
        public IntPtr name;
        public IntPtr description;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Measure
    {
        public MeasureType measure_type;
        public double value;
        public double projection_1;
        public double projection_2;
        public double projection_3;
        public double weight_destiny;
        public double weight_units;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct MeasureDetail
    {
        public double value;
        public OBJECT_ID object_id;
        public OBJECT_ID second_object_id;
    };

    //-------------------------------------------------------------------------
    public enum MeasureType
    {
        /// <summary>
        /// Members take implicit values from mt_volume = 0 upward in declaration order.
        /// Measure.measure_type and ConstructMeasureState_.type carry these numbers, so reordering
        /// changes what they mean.
        /// </summary>
        mt_volume,
        mt_area,
        mt_edge,
        mt_vertex,
        mt_centroid,
        mt_surface_distance,
        mt_weight,
        mt_counting,
        mt_coordinates,
        mt_area_curved,
        mt_area_same_normal,
        mt_area_total,
        mt_largest_edge,
        mt_offset,
        mt_point_plane,
        mt_point_edge,
        mt_polygon_area,
        mt_angle_plane,
        mt_angle_edge,
        mt_angle_vertex,
        mt_diameter
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct MeasuredArea
    {
        /// <summary>
        /// The order here is max0, max1, min1, min0, not grouped by index. Because the layout is
        /// sequential, values are matched by position, so this order must stay as declared.
        /// </summary>
        public double max0_area;
        public double max1_area;
        public double min1_area;
        public double min0_area;
        public double total_area;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Explicit)]
    public struct Msg
    {
        /// <summary>
        /// Both fields sit at offset 0, so type and result are the same four bytes. Writing result
        /// replaces the value later read back as type.
        /// </summary>
        [FieldOffset(0)]
        public Int32 type; 
        [FieldOffset(0)]
        public Int32 result;
    }

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Explicit)]
    public struct MsgParam
    {
        /// <summary>
        /// Every member starts at offset 0, so this is a union at least one pointer wide. Only the
        /// member last written holds a meaningful value, and reading count or pointerSize after
        /// storing a pointer returns only four of its bytes.
        /// </summary>
        [FieldOffset(0)]
        public OBJECT_ID object_id; 
        [FieldOffset(0)]
        public IntPtr str;
        [FieldOffset(0)]
        public UInt32 count;
        [FieldOffset(0)]
        public IntPtr objects;
        [FieldOffset(0)]
        public IntPtr pointer;
        [FieldOffset(0)]
        public UInt32 pointerSize;
    }

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct OBJECT_TYPE_STYLE_REF
    {
        public Int64 id;
    }

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct ObjectInfo2_
    {
        /// <summary>
        /// GARLATORGetObjectInfo2 converts the three OBJECT_ID fields with IdToBId and reads tag
        /// and global_id as UTF-16. It hands user_data on as the raw pointer.
        /// </summary>
        public OBJECT_ID project; 
        public OBJECT_ID building; 
        public OBJECT_ID storey;
        public IntPtr tag;
        public IntPtr user_data;
        public IntPtr global_id;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct ObjectInfo_
    {
        /// <summary>
        /// GARLATORGetObjectInfo passes a whole array of these to Api.get_object_info, together
        /// with the matching OBJECT_ID array and its length. It then reads name and description as
        /// UTF-16 but ifc_entity_name as ANSI, so the three pointers do not share one encoding.
        /// </summary>
        public ObjectType object_type; 
        public ElementType element_type; 
        public IntPtr name;
        public IntPtr description;
        public IntPtr ifc_entity_name;
        public uint ifc_entity_number;
        public OBJECT_ID parent;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct ObjectState
    {
        /// <summary>
        /// The two flags are marshalled as single bytes through MarshalAs I1, so visible_type is
        /// followed by two one-byte booleans.
        /// </summary>
        public VisibleType visible_type;
        [MarshalAs(UnmanagedType.I1)]
        public bool active;
        [MarshalAs(UnmanagedType.I1)]
        public bool selected;
    };

    //-------------------------------------------------------------------------
    public enum ObjectType
    {
        /// <summary>
        /// ot_no_such_id is the first member and so has the value 0, which means a zero-filled
        /// ObjectInfo_ reads as ot_no_such_id.
        /// </summary>
        ot_no_such_id,
        ot_project,
        ot_site,
        ot_building,
        ot_storey,
        ot_element
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct ObjectTypeStyle2_
    {
        public OBJECT_TYPE_STYLE_REF typestyle_ref;
        public IntPtr name;
        public IntPtr description;
        public IntPtr ifc_entity_name;
        public IntPtr global_id;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct ObjectTypeStyle_
    {
        public OBJECT_TYPE_STYLE_REF typestyle_ref;
        public IntPtr name;
        public IntPtr description;
        public IntPtr ifc_entity_name;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct PLUGIN_ID
    {
        /// <summary>
        /// The mapper passes the wrapper's Pid of this type as the first argument to each Api call
        /// it makes directly.
        /// </summary>
        public Int32 id;
    }

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Plane
    {
        public Vector3d normal; 
        public double d;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct PluginInfo
    {
        /// <summary>
        /// All seven text fields are LPWStr, so the runtime converts them to and from UTF-16
        /// pointers when the struct is passed.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public String name; 
        [MarshalAs(UnmanagedType.LPWStr)]
        public String producer;
        [MarshalAs(UnmanagedType.LPWStr)]
        public String www; 
        [MarshalAs(UnmanagedType.LPWStr)]
        public String email; 
        [MarshalAs(UnmanagedType.LPWStr)]
        public String description;
        [MarshalAs(UnmanagedType.LPWStr)]
        public String help_directory;
        [MarshalAs(UnmanagedType.LPWStr)]
        public String update_url;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct PluginMessage
    {
        /// <summary>
        /// Each of the three parameters is a MsgParam union, and the struct itself does not record
        /// which member of each one is in use.
        /// </summary>
        public Msg msg; 
        public MsgParam param1;
        public MsgParam param2; 
        public MsgParam param3;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct PluginStatus
    {
        public PluginStatusEnum status;
        public Int32 v_major; 
        public Int32 v_minor;
    };

    //-------------------------------------------------------------------------
    public enum PluginStatusEnum
    {
        /// <summary>
        /// Implicit ordinals run from ps_non_exist = 0 to ps_full_version = 3 in declaration order.
        /// </summary>
        ps_non_exist, 
        ps_not_loaded,
        ps_demo_mode,
        ps_full_version
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Point
    {
        public RelativePos pos;
        public Color color;
        public uint size;
        public int draw_style;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct ProjectOffset
    {
        public OBJECT_ID id;	
        /// <summary>
        /// reserved is private and is never set from outside, but it still occupies a Vector3d
        /// after id in the layout.
        /// </summary>
        Vector3d reserved;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct Property2_
    {
        /// <summary>
        /// GARLATORGetProperties2 reads name as UTF-16 and unit as ANSI and copies reserved as a
        /// raw pointer. It picks the member of value by value_type: for vt_string it reads
        /// value.value_str as UTF-16, and otherwise it reads value.value_num.
        /// </summary>
        public Int32 set_nr;
        public Int32 nr;
        public IntPtr name;
        public ValueType value_type;
        public Value_ value;
        public IntPtr unit;
        public IntPtr reserved;		//!< Reservado. No utilizar.
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct PropertyData
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public String name; 
        [MarshalAs(UnmanagedType.LPWStr)]
        public String description;
        public ValueType value_type; 
        [MarshalAs(UnmanagedType.LPWStr)]
        public String value_str;
        public double value_num; 
        /// <summary>
        /// unit is the only ANSI string here, matching the way the mapper reads the unit pointers
        /// of Property2_ and PropertySetData_ with PtrToStringAnsi.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public String unit;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct PropertyDef
    {
        public OBJECT_ID object_id; 
        [MarshalAs(UnmanagedType.LPWStr)]
        public String set_name;
        [MarshalAs(UnmanagedType.LPWStr)]
        public String name;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct PropertyFilter
    {
        public OBJECT_ID id; 
        [MarshalAs(UnmanagedType.LPWStr)]
        public String set_name;
        [MarshalAs(UnmanagedType.LPWStr)]
        public String property_name;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct PropertyGet
    {
        /// <summary>
        /// GARLATORGetProperties and GARLATORGetProperties2 pass this by ref twice, first with a
        /// null array to learn the count and then with an array of that size. id comes from BIdToId
        /// and set_nr from the caller's propertySetNr.
        /// </summary>
        public OBJECT_ID id; 
        public UInt32 set_nr;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct PropertySetData_
    {
        /// <summary>
        /// In GetObjectProperties, type 1 entries are set headers whose name is compared with the
        /// requested set name, type 0 entries are properties whose value fields are read, and any
        /// other type is skipped. When filtering, a matching header turns on the properties after
        /// it until the next header. With headers A and B and the filter B, only B's type 0 entries
        /// are returned, and the headers themselves are not added.
        /// </summary>
        public int type;
        public REF property_ref; 
        public REF set_ref; 
        public IntPtr name;
        public IntPtr description; 
        /// <summary>
        /// value_type is kept as a plain int and compared with (int)GARLATORValueType.vt_string. A
        /// string value is read from value_str with value_num set to 0; otherwise value_num is
        /// copied and value_str is left null.
        /// </summary>
        public int value_type; 
        public IntPtr value_str; 
        public double value_num; 
        public IntPtr unit;
    };

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct PropertySet_
    {
        /// <summary>
        /// GARLATORGetPropertySets copies nr unchanged and reads name as UTF-16 from the array
        /// filled by the second Api.get_property_sets call.
        /// </summary>
        public int nr; 
        public IntPtr name;
    };

    #endregion
}
