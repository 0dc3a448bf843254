/*
 * Plain holder classes for object type style data: a style reference plus name, description and
 * IFC entity name strings.
 */
namespace BIMVision
{
  public class ObjectTypeStyle
  {
    public OBJECT_TYPE_STYLE_REF typestyle_ref;
    public string name;
    public string description;
    public string ifc_entity_name;

    public ObjectTypeStyle()
    {
    }
  }

  public class ObjectTypeStyle2
  {
    public OBJECT_TYPE_STYLE_REF typestyle_ref;
    public string name;
    public string description;
    public string ifc_entity_name;
    /// <summary>
    /// This is the only field that ObjectTypeStyle lacks.
    /// </summary>
    public string global_id;

    public ObjectTypeStyle2()
    {
    }
  }
}
