// Stand-in for the BIM Vision SDK's Api class (the host maker's code, served by no registry).
// The real SDK looks the viewer's C functions up in the viewer's process; here the host stand-in
// assigns these fields. A field stays null where the host lacks the function. Strings the viewer
// hands out are pointers, as in the structs.
using System;

namespace BIMVision
{
    public static class Api
    {
        public delegate void callback_fun();
        public delegate uint properties_fun<T>(PLUGIN_ID pid, ref PropertyGet get, T[] buffer, uint count);

        // Objects
        public static Func<PLUGIN_ID, OBJECT_ID> get_all_objects_id, get_selected_id;
        public static Func<PLUGIN_ID, OBJECT_ID[], uint, uint> get_all_objects, get_selected;
        public static Func<PLUGIN_ID, OBJECT_ID, OBJECT_ID[], uint, uint> get_childs;
        public static Func<PLUGIN_ID, OBJECT_ID, OBJECT_ID> get_parent, get_project, get_building, get_storey;
        public static Action<PLUGIN_ID, OBJECT_ID[], ObjectInfo_[], uint> get_object_info;
        public static Action<PLUGIN_ID, OBJECT_ID[], ObjectInfo2_[], uint> get_object_info2;

        // Properties, materials, layers, zones
        public static Func<PLUGIN_ID, OBJECT_ID, PropertySet_[], uint, uint> get_property_sets;
        public static properties_fun<Property_> get_properties;
        public static properties_fun<Property2_> get_properties2;
        public static Func<PLUGIN_ID, OBJECT_ID, int, PropertySetData_[], uint, uint> get_object_properties;
        public static Func<PLUGIN_ID, OBJECT_ID, Material_[], uint, uint> get_object_materials;
        public static Func<PLUGIN_ID, Layer_[], uint, uint> get_layers;
        public static Func<PLUGIN_ID, LAYER_REF, OBJECT_ID[], uint, uint> get_layer_objects;
        public static Func<PLUGIN_ID, Zone_[], uint, uint> get_zones;
        public static Func<PLUGIN_ID, ZONE_REF, OBJECT_ID[], uint, uint> get_zone_objects;

        // Selection, visibility, view
        public static Action<PLUGIN_ID, OBJECT_ID, bool> select;
        public static Action<PLUGIN_ID, OBJECT_ID[], uint, SelectType> select_many;
        public static Action<PLUGIN_ID, OBJECT_ID, VisibleType> set_visible_object;
        public static Action<PLUGIN_ID, OBJECT_ID[], uint, VisibleType> set_visible_many_objects;
        public static Action<PLUGIN_ID> invalidate;
        public static Func<PLUGIN_ID, Rect> get_view_rect;
        public static Action<PLUGIN_ID, OBJECT_ID, int, int> zoom_to_in_view;
        public static Func<PLUGIN_ID, uint, uint, byte[], bool> render_screenshot;
        public static Func<PLUGIN_ID, string, string, bool> item_command;

        // Files, language, GUI, events
        public static Func<PLUGIN_ID, IntPtr> get_loaded_ifc_path, get_language;
        public static Func<PLUGIN_ID, uint, IntPtr> get_loaded_ifc_filename;
        public static Func<PLUGIN_ID, uint> get_loaded_ifc_files_count;
        public static Func<PLUGIN_ID, int, callback_fun, int> create_button;
        public static Action<PLUGIN_ID, int, string, string> set_button_text;
        public static Action<PLUGIN_ID, int, string> set_button_image;
        public static Action<PLUGIN_ID, callback_fun> on_selection_change, on_model_load;
    }
}
