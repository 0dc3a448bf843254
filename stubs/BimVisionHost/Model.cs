// Stand-in for BIM Vision's loaded IFC model (part of the BIM Vision host stand-in): each file is an XML
// model (see Sample.xml) that counts as one loaded IFC file. Strings handed to plug-ins live in unmanaged
// memory until the model is replaced.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;
using BIMVision;

namespace BimVisionHost
{
    public class ModelObject
    {
        public OBJECT_ID Id;
        public ModelObject Parent;
        public readonly List<ModelObject> Children = new List<ModelObject>();
        public ObjectInfo_ Info;
        public ObjectInfo2_ Info2;
        public string Label;
        public readonly List<PropertySet> Sets = new List<PropertySet>();
        public readonly List<Material_> Materials = new List<Material_>();
        public bool Selected;
        public VisibleType Visible = VisibleType.vis_visible;

        public override string ToString() =>
            Label + (Visible == VisibleType.vis_visible ? "" : " [" + Visible.ToString().Substring(4) + "]");
    }

    public class PropertySet
    {
        public PropertySet_ Info;
        public IntPtr Ref;
        public readonly List<Property2_> Properties = new List<Property2_>();
        public readonly List<IntPtr> Refs = new List<IntPtr>();
    }

    public class Group
    {
        public long Ref;
        public IntPtr Name, Description;
        public readonly List<OBJECT_ID> Objects = new List<OBJECT_ID>();
    }

    public class Model : IDisposable
    {
        public static readonly OBJECT_ID AllId = new OBJECT_ID { id = ulong.MaxValue };
        public static readonly OBJECT_ID SelectedId = new OBJECT_ID { id = ulong.MaxValue - 1 };

        public readonly List<ModelObject> Objects = new List<ModelObject>(); // Tree order.
        public readonly List<ModelObject> Roots = new List<ModelObject>();
        public readonly List<IntPtr> Files = new List<IntPtr>();
        public readonly Dictionary<string, Group> Layers = new Dictionary<string, Group>();
        public readonly Dictionary<string, Group> Zones = new Dictionary<string, Group>();
        private readonly Dictionary<string, long> materials = new Dictionary<string, long>();
        private readonly List<IntPtr> strings = new List<IntPtr>();
        private long refs;

        public Model(params string[] paths)
        {
            foreach (string path in paths)
            {
                var document = new XmlDocument();
                document.Load(path);
                Files.Add(Uni(path));
                foreach (XmlElement e in document.DocumentElement.SelectNodes("layer"))
                    Layers[e.GetAttribute("name")] = NewGroup(e);
                foreach (XmlElement e in document.DocumentElement.SelectNodes("zone"))
                    Zones[e.GetAttribute("name")] = NewGroup(e);
                foreach (XmlElement e in document.DocumentElement.SelectNodes("object"))
                    Roots.Add(Read(e, null, 0));
            }
        }

        public ModelObject Find(OBJECT_ID id) => Objects.Find(o => o.Id.id == id.id);

        // The ancestor of the given type, or the object itself, else all id.
        public OBJECT_ID Ancestor(OBJECT_ID id, ObjectType type)
        {
            for (ModelObject o = Find(id); o != null; o = o.Parent)
                if (o.Info.object_type == type)
                    return o.Id;
            return AllId;
        }

        public IntPtr Uni(string s) => Keep(s == null ? IntPtr.Zero : Marshal.StringToHGlobalUni(s));

        public IntPtr Ansi(string s) => Keep(s == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(s));

        public void Dispose() => strings.ForEach(Marshal.FreeHGlobal);

        private IntPtr Keep(IntPtr p)
        {
            strings.Add(p);
            return p;
        }

        private Group NewGroup(XmlElement e) =>
            new Group { Ref = ++refs, Name = Uni(e.GetAttribute("name")), Description = Uni(Attribute(e, "description")) };

        private static string Attribute(XmlElement e, string name) => e.HasAttribute(name) ? e.GetAttribute(name) : null;

        private ModelObject Read(XmlElement e, ModelObject parent, int depth)
        {
            var o = new ModelObject { Id = new OBJECT_ID { id = (ulong)Objects.Count + 1 }, Parent = parent };
            Objects.Add(o);
            string name = e.GetAttribute("name"), entity = e.GetAttribute("entity");
            o.Label = new string(' ', 2 * depth) + name + " (" + entity + ")";
            o.Info = new ObjectInfo_
            {
                object_type = (ObjectType)Enum.Parse(typeof(ObjectType), "ot_" + e.GetAttribute("type")),
                element_type = e.HasAttribute("element") ? (ElementType)Enum.Parse(typeof(ElementType), "et_" + e.GetAttribute("element")) : ElementType.et_others,
                name = Uni(name),
                description = Uni(Attribute(e, "description")),
                ifc_entity_name = Ansi(entity),
                ifc_entity_number = uint.Parse(e.GetAttribute("number")),
                parent = parent?.Id ?? AllId
            };
            o.Info2 = new ObjectInfo2_ { tag = Uni(Attribute(e, "tag")), global_id = Uni(e.GetAttribute("guid")) };
            foreach (XmlElement s in e.SelectNodes("pset"))
            {
                var set = new PropertySet { Ref = (IntPtr)(++refs), Info = new PropertySet_ { nr = o.Sets.Count, name = Uni(s.GetAttribute("name")) } };
                foreach (XmlElement p in s.SelectNodes("property"))
                {
                    var type = (BIMVision.ValueType)Enum.Parse(typeof(BIMVision.ValueType), "vt_" + p.GetAttribute("type"));
                    string text = p.GetAttribute("value");
                    var property = new Property2_ { set_nr = set.Info.nr, nr = set.Properties.Count, name = Uni(p.GetAttribute("name")), value_type = type, unit = Ansi(Attribute(p, "unit")) };
                    if (type == BIMVision.ValueType.vt_string)
                        property.value.value_str = Uni(text);
                    else
                        property.value.value_num = type == BIMVision.ValueType.vt_bool ? (XmlConvert.ToBoolean(text) ? 1 : 0) : double.Parse(text, CultureInfo.InvariantCulture);
                    set.Properties.Add(property);
                    set.Refs.Add((IntPtr)(++refs));
                }
                o.Sets.Add(set);
            }
            foreach (XmlElement m in e.SelectNodes("material"))
            {
                string material = m.GetAttribute("name");
                if (!materials.ContainsKey(material))
                    materials[material] = ++refs;
                o.Materials.Add(new Material_ { material_ref = new MATERIAL_REF { id = materials[material] }, name = Uni(material), description = Uni(Attribute(m, "description")) });
            }
            if (e.HasAttribute("layer"))
                Layers[e.GetAttribute("layer")].Objects.Add(o.Id);
            if (e.HasAttribute("zone"))
                Zones[e.GetAttribute("zone")].Objects.Add(o.Id);
            foreach (XmlElement c in e.SelectNodes("object"))
                o.Children.Add(Read(c, o, depth + 1));
            return o;
        }
    }
}
