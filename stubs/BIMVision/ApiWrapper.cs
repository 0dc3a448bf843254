// Stand-in for the BIM Vision SDK's ApiWrapper class (the host maker's code, served by no registry):
// the plug-in's calls into the viewer through Api, with .NET types in and out.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GARLATOR.BIMVision;

namespace BIMVision
{
    public class ApiWrapper
    {
        private readonly List<Api.callback_fun> callbacks = new List<Api.callback_fun>(); // Kept from collection.

        public ApiWrapper(PLUGIN_ID pid)
        {
            Pid = pid;
        }

        public PLUGIN_ID Pid { get; }

        public string GetLanguage() => Marshal.PtrToStringUni(Api.get_language(Pid));

        public void OnSelectionChange(Api.callback_fun callback) => Api.on_selection_change(Pid, Keep(callback));

        public void OnModelLoad(Api.callback_fun callback) => Api.on_model_load(Pid, Keep(callback));

        public int CreateButton(int group, Api.callback_fun callback) => Api.create_button(Pid, group, Keep(callback));

        public void SetButtonText(int button, string caption, string hint) => Api.set_button_text(Pid, button, caption, hint);

        public void SetButtonImage(int button, string pngPath) => Api.set_button_image(Pid, button, pngPath);

        public OBJECT_ID GetAllObjectsId() => Api.get_all_objects_id(Pid);

        public OBJECT_ID GetSelectedId() => Api.get_selected_id(Pid);

        public void Select(OBJECT_ID id, bool select) => Api.select(Pid, id, select);

        public void SelectMany(OBJECT_ID[] ids, GARLATORSelectType type) =>
            Api.select_many(Pid, ids, (uint)(ids?.Length ?? 0), (SelectType)type);

        public OBJECT_ID[] GetAllObjects() => CountThenFill(Api.get_all_objects);

        public OBJECT_ID[] GetSelected() => CountThenFill(Api.get_selected);

        public int GetSelectedCount() => (int)Api.get_selected(Pid, null, 0);

        public OBJECT_ID[] GetChilds(OBJECT_ID id) => CountThenFill((pid, buffer, count) => Api.get_childs(pid, id, buffer, count));

        public OBJECT_ID GetProject(OBJECT_ID id) => Api.get_project(Pid, id);

        public OBJECT_ID GetBuilding(OBJECT_ID id) => Api.get_building(Pid, id);

        public OBJECT_ID GetStorey(OBJECT_ID id) => Api.get_storey(Pid, id);

        public OBJECT_ID GetParent(OBJECT_ID id) => Api.get_parent(Pid, id);

        public string GetLoadedIfcPath() => Marshal.PtrToStringUni(Api.get_loaded_ifc_path(Pid));

        public string GetLoadedIfcFilename(uint index) => Marshal.PtrToStringUni(Api.get_loaded_ifc_filename(Pid, index));

        public uint GetLoadedIfcFilesCount() => Api.get_loaded_ifc_files_count(Pid);

        public void SetVisibleObject(OBJECT_ID id, GARLATORVisibleType type) => Api.set_visible_object(Pid, id, (VisibleType)type);

        public void SetVisibleManyObjects(OBJECT_ID[] ids, GARLATORVisibleType type) =>
            Api.set_visible_many_objects(Pid, ids, (uint)(ids?.Length ?? 0), (VisibleType)type);

        public void Invalidate() => Api.invalidate(Pid);

        public bool ItemCommand(string item, string command) => Api.item_command(Pid, item, command);

        public void ZoomToInView(OBJECT_ID id, int width, int height) => Api.zoom_to_in_view(Pid, id, width, height);

        public Rect GetViewRect() => Api.get_view_rect(Pid);

        // width * height * 3 RGB bytes, bottom row first; null when the viewer refuses.
        public byte[] RenderScreenshot(uint width, uint height)
        {
            byte[] buffer = new byte[width * height * 3];
            return Api.render_screenshot(Pid, width, height, buffer) ? buffer : null;
        }

        private Api.callback_fun Keep(Api.callback_fun callback)
        {
            callbacks.Add(callback);
            return callback;
        }

        // The viewer's list pattern: a null buffer gives the count, then a buffer of that size is filled.
        private OBJECT_ID[] CountThenFill(Func<PLUGIN_ID, OBJECT_ID[], uint, uint> get)
        {
            OBJECT_ID[] buffer = new OBJECT_ID[get(Pid, null, 0)];
            Array.Resize(ref buffer, (int)get(Pid, buffer, (uint)buffer.Length));
            return buffer;
        }
    }
}
