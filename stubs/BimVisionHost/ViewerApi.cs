// Stand-in for BIM Vision's plug-in API (part of the BIM Vision host stand-in): assigns every field of
// BIMVision.Api to this viewer's own implementation over the loaded model.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BIMVision;

namespace BimVisionHost
{
    public partial class Viewer
    {
        private readonly Dictionary<int, int> limitedCalls = new Dictionary<int, int>();

        private void ConnectApi()
        {
            // The zoom_to_in_view below only scrolls the object list and ignores width and height.
            // In BIM Vision the call zooms the 3D view to the object.
            Api.get_all_objects_id = pid => Model.AllId;
            Api.get_selected_id = pid => Model.SelectedId;
            Api.get_all_objects = (pid, buffer, count) => Fill(buffer, count, Model.Objects.Select(o => o.Id));
            Api.get_selected = (pid, buffer, count) =>
            {
                Limited(pid);
                return Fill(buffer, count, Selected().Select(o => o.Id));
            };
            Api.get_childs = (pid, id, buffer, count) =>
                Fill(buffer, count, (id.id == Model.AllId.id ? Model.Roots : Model.Find(id)?.Children ?? new List<ModelObject>()).Select(o => o.Id));
            Api.get_parent = (pid, id) => Model.Find(id)?.Info.parent ?? Model.AllId;
            Api.get_project = (pid, id) => Model.Ancestor(id, ObjectType.ot_project);
            Api.get_building = (pid, id) => Model.Ancestor(id, ObjectType.ot_building);
            Api.get_storey = (pid, id) => Model.Ancestor(id, ObjectType.ot_storey);
            Api.get_object_info = (pid, ids, infos, count) =>
            {
                for (int i = 0; i < count; i++)
                    infos[i] = Model.Find(ids[i])?.Info ?? new ObjectInfo_ { object_type = ObjectType.ot_no_such_id, parent = Model.AllId };
            };
            Api.get_object_info2 = (pid, ids, infos, count) =>
            {
                for (int i = 0; i < count; i++)
                {
                    infos[i] = Model.Find(ids[i])?.Info2 ?? new ObjectInfo2_();
                    infos[i].project = Model.Ancestor(ids[i], ObjectType.ot_project);
                    infos[i].building = Model.Ancestor(ids[i], ObjectType.ot_building);
                    infos[i].storey = Model.Ancestor(ids[i], ObjectType.ot_storey);
                }
            };

            Api.get_property_sets = (pid, id, buffer, count) => Fill(buffer, count, Sets(id).Select(s => s.Info));
            Api.get_properties2 = (PLUGIN_ID pid, ref PropertyGet get, Property2_[] buffer, uint count) =>
                Fill(buffer, count, Properties(get));
            Api.get_properties = (PLUGIN_ID pid, ref PropertyGet get, Property_[] buffer, uint count) =>
                Fill(buffer, count, Properties(get).Select(p => new Property_ { set_nr = p.set_nr, nr = p.nr, name = p.name, value_type = p.value_type, value = p.value }));
            Api.get_object_properties = (pid, id, flag, buffer, count) => Fill(buffer, count, ObjectProperties(id, flag));
            Api.get_object_materials = (pid, id, buffer, count) => Fill(buffer, count, Model.Find(id)?.Materials ?? new List<Material_>());
            Api.get_layers = (pid, buffer, count) =>
                Fill(buffer, count, Model.Layers.Values.Select(g => new Layer_ { layer_ref = new LAYER_REF { id = g.Ref }, name = g.Name, description = g.Description }));
            Api.get_layer_objects = (pid, layer, buffer, count) =>
                Fill(buffer, count, Model.Layers.Values.Where(g => g.Ref == layer.id).SelectMany(g => g.Objects));
            Api.get_zones = (pid, buffer, count) =>
                Fill(buffer, count, Model.Zones.Values.Select(g => new Zone_ { zone_ref = new ZONE_REF { id = g.Ref }, name = g.Name, description = g.Description }));
            Api.get_zone_objects = (pid, zone, buffer, count) =>
                Fill(buffer, count, Model.Zones.Values.Where(g => g.Ref == zone.id).SelectMany(g => g.Objects));

            Api.select = (pid, id, select) =>
            {
                foreach (ModelObject o in Objects(id))
                    o.Selected = select;
                ShowSelection();
            };
            Api.select_many = (pid, ids, count, type) =>
            {
                foreach (ModelObject o in ids.Take((int)count).SelectMany(Objects))
                    o.Selected = type != SelectType.unselect_with_openings;
                ShowSelection();
            };
            Api.set_visible_object = (pid, id, type) => Objects(id).ForEach(o => o.Visible = type);
            Api.set_visible_many_objects = (pid, ids, count, type) =>
                ids.Take((int)count).SelectMany(Objects).ToList().ForEach(o => o.Visible = type);
            Api.invalidate = pid =>
            {
                Limited(pid);
                View.Refresh();
            };
            Api.get_view_rect = pid =>
            {
                Rectangle r = View.Parent.RectangleToScreen(View.Bounds);
                return new Rect { left = r.Left, top = r.Top, right = r.Right - 1, bottom = r.Bottom - 1 };
            };
            Api.zoom_to_in_view = (pid, id, width, height) => View.TopIndex = Math.Max(0, Model.Objects.IndexOf(Model.Find(id)));
            Api.render_screenshot = (pid, width, height, buffer) =>
            {
                Limited(pid);
                if (width == 0 || height == 0 || View.Width == 0 || View.Height == 0)
                    return false;
                using (var view = new Bitmap(View.Width, View.Height))
                {
                    View.DrawToBitmap(view, new Rectangle(0, 0, View.Width, View.Height));
                    using (var shot = new Bitmap(view, (int)width, (int)height))
                        for (int y = 0, i = 0; y < height; y++)
                            for (int x = 0; x < width; x++)
                            {
                                System.Drawing.Color c = shot.GetPixel(x, (int)height - 1 - y); // Bottom row first.
                                buffer[i++] = c.R;
                                buffer[i++] = c.G;
                                buffer[i++] = c.B;
                            }
                }
                return true;
            };
            Api.item_command = (pid, item, command) =>
            {
                ToolStripItem target = Toolbar.Items[item];
                if (command != "click" || target == null || !target.Enabled || !target.Visible)
                    return false;
                target.PerformClick();
                return true;
            };

            Api.get_loaded_ifc_path = pid => Model.Files.LastOrDefault();
            Api.get_loaded_ifc_files_count = pid => (uint)Model.Files.Count;
            Api.get_loaded_ifc_filename = (pid, index) => index < Model.Files.Count ? Model.Files[(int)index] : IntPtr.Zero;
            Api.get_language = pid => Model.Uni(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            // The group argument is ignored and every button is appended to the one toolbar. BIM
            // Vision places the button in the group named.
            Api.create_button = (pid, group, callback) =>
            {
                var button = new ToolStripButton();
                button.Click += (s, e) => callback();
                Toolbar.Items.Add(button);
                return Toolbar.Items.IndexOf(button);
            };
            Api.set_button_text = (pid, button, caption, hint) =>
            {
                Toolbar.Items[button].Text = Toolbar.Items[button].Name = caption;
                Toolbar.Items[button].ToolTipText = hint;
            };
            Api.set_button_image = (pid, button, path) =>
                Toolbar.Items[button].Image = Image.FromFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));
            Api.on_selection_change = (pid, callback) => selectionCallbacks.Add(callback);
            Api.on_model_load = (pid, callback) => modelLoadCallbacks.Add(callback);
        }

        // The list pattern: with no buffer the count, else the buffer filled up to its count.
        private static uint Fill<T>(T[] buffer, uint count, IEnumerable<T> items)
        {
            T[] all = items.ToArray();
            if (buffer == null)
                return (uint)all.Length;
            uint filled = Math.Min(count, (uint)all.Length);
            Array.Copy(all, buffer, filled);
            return filled;
        }

        private IEnumerable<ModelObject> Selected() => Model.Objects.Where(o => o.Selected);

        // One object, or all of them for all id, or the selected ones for selected id.
        private List<ModelObject> Objects(OBJECT_ID id) =>
            id.id == Model.AllId.id ? Model.Objects.ToList() :
            id.id == Model.SelectedId.id ? Selected().ToList() :
            Model.Find(id) is ModelObject o ? new List<ModelObject> { o } : new List<ModelObject>();

        private List<PropertySet> Sets(OBJECT_ID id) => Model.Find(id)?.Sets ?? new List<PropertySet>();

        private IEnumerable<Property2_> Properties(PropertyGet get) =>
            Sets(get.id).Where(s => s.Info.nr == get.set_nr).SelectMany(s => s.Properties);

        // Flag 1: the sets only; 0 and 2 (a plain model has no nested levels): each set followed by its properties.
        private IEnumerable<PropertySetData_> ObjectProperties(OBJECT_ID id, int flag)
        {
            foreach (PropertySet s in Sets(id))
            {
                yield return new PropertySetData_ { type = 1, set_ref = new REF { id = s.Ref }, name = s.Info.name };
                for (int i = 0; flag != 1 && i < s.Properties.Count; i++)
                {
                    Property2_ p = s.Properties[i];
                    yield return new PropertySetData_
                    {
                        type = 0, property_ref = new REF { id = s.Refs[i] }, set_ref = new REF { id = s.Ref }, name = p.name,
                        value_type = (int)p.value_type, value_str = p.value_type == BIMVision.ValueType.vt_string ? p.value.value_str : IntPtr.Zero,
                        value_num = p.value_type == BIMVision.ValueType.vt_string ? 0 : p.value.value_num, unit = p.unit
                    };
                }
            }
        }

        // A demo-limited call: the 100th calls the plug-in's OnCallLimit; it and every later one are refused.
        private void Limited(PLUGIN_ID pid)
        {
            limitedCalls.TryGetValue(pid.id, out int calls);
            limitedCalls[pid.id] = ++calls;
            if (calls == 100 && plugins.TryGetValue(pid.id, out Type dll))
                Export(dll, "OnCallLimit");
            if (calls >= 100)
                throw new DemoModeCallLimitException();
        }
    }
}
