/*
 * Declares plain structs and enums whose field order and types fix their memory layout. C# structs
 * default to sequential layout, so reordering, adding or retyping a field changes offsets and
 * size. Value_ is the one explicit-layout overlay.
 */
using System;
using System.Runtime.InteropServices;

namespace BIMVision
{
    public struct Property_
    {
        public int set_nr, nr;
        public IntPtr name;
        public ValueType value_type;
        /// <summary>
        /// The union field; value_type sits beside it in the same struct.
        /// </summary>
        public Value_ value;
    }

    public struct Rect
    {
        public int left, top, right, bottom;
    }

    public struct Segment
    {
        public Vector3d first;
        public Vector3d second;
    }

    /// <summary>
    /// Its IntPtr id is 4 or 8 bytes depending on process bitness, unlike the Int64 ids in
    /// SYSTEM_REF and ZONE_REF.
    /// </summary>
    public struct REF
    {
        public IntPtr id;
    }

    public struct Pyramid
    {
        public RelativePos apex;
        public float pan_angle;
        public float tilt_angle;
        public float roll_angle;
        public float height, horizontal_angle, vertical_angle;
        public int style, draw_style;
        public Color face_color;
        public Color line_color;
    }

    public struct RelativePos
    {
        public OBJECT_ID element_id;
        public double x, y, z;
    }

    public struct SDK
    {
        /// <summary>
        /// Together with the minor constant below these read as version 5.38.
        /// </summary>
        public const int API_VERSION_MAJOR = 5;
        public const int API_VERSION_MINOR = 38;
    }

    /// <summary>
    /// Unnumbered enum members take 0, 1, 2… in declared order, so inserting or reordering members
    /// changes every later value.
    /// </summary>
    public enum SaveType
    {
        st_bvf,
        st_cache
    };

    /// <summary>
    /// Members are single bits from 4 to 64 and combine with |; for example SSF_WHITE_BACKGROUND |
    /// SSF_BOLD_LINES is 4 + 32 = 36. No member uses values 1 or 2.
    /// </summary>
    [Flags]
    public enum ScreenshotFlags
    {
        SSF_WHITE_BACKGROUND = 1 << 2,
        SSF_WITHOUT_PLUGINS = 1 << 3,
        SSF_DISABLE_ANTIALIASING = 1 << 4,
        SSF_BOLD_LINES = 1 << 5,
        SSF_DISABLE_LIGHTING = 1 << 6
    };

    public enum ScreenshotStyle
    {
        style0,
        style1,
        style2
    };

    public enum SelectType
    {
        unselect_with_openings,
        select_with_openings,
        select_without_openings
    };

    public struct Sphere
    {
        public RelativePos pos;
        public Color color;
        public float radius;
        public int segments;
        public int draw_style;
    }

    public struct SYSTEM_REF
    {
        public Int64 id;
    }

    public struct System_
    {
        public SYSTEM_REF system_ref;
        public IntPtr name;
        public IntPtr description;
        public IntPtr object_type;
        public IntPtr global_id;
    }

    public struct TabSheetChange
    {
        public int id, state;
    }

    public struct TabSheetPlacement
    {
        public int id;
        public IntPtr handle;
        public int width, height;
    }

    public enum TabSheetState
    {
        ts_activate,
        ts_deactivate,
        ts_close
    }

    public enum ValueType
    {
        vt_string,
        vt_double,
        vt_int,
        vt_bool
    }

    /// <summary>
    /// Both fields start at offset 0, so writing one overwrites the other's bytes, and the struct
    /// is as large as its larger field (8 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct Value_
    {
        [FieldOffset(0)]public IntPtr value_str;
        [FieldOffset(0)]public double value_num;       
    }

    public struct Vector3d
    {
        public double x, y, z;
    }

    /// <summary>
    /// Same three-double layout as Vector3d, yet a distinct type with no conversion between them.
    /// </summary>
    public struct Vertex
    {
        public double x, y, z;
    }

    public enum VisibleType
    {
        vis_invisible,
        vis_visible,
        vis_transparent
    }

    public struct ZONE_REF
    {
        public Int64 id;
    }

    /// <summary>
    /// Its first three fields match Zone_ in order and type, so the two share that leading layout.
    /// </summary>
    public struct Zone2_
    {
        public ZONE_REF zone_ref;
        public IntPtr name;
        public IntPtr description;
        public IntPtr object_type;
        public IntPtr global_id;
    }

    public struct Zone_
    {
        public ZONE_REF zone_ref;
        public IntPtr name;
        public IntPtr description;
    }
}
