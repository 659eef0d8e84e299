/*
 * Generic node of a category tree holding an id, a list of objects of type T, and child categories
 * of type Tc keyed by string; subclasses pass themselves as Tc so children share their type.
 */
using System.Collections.Generic;

public class ObjectCategory<T, Tc> where T : Entity where Tc : class
{
    private string id = string.Empty;
    protected List<T> objects = new List<T>();
    protected Dictionary<string, Tc> subcategories = new Dictionary<string, Tc>();

    public ObjectCategory(string _id)
    {
        this.id = _id;
    }

    public string ID
    {
        get
        {
            return id;
        }
    }

    public List<T> Objects
    {
        get
        {
            return objects;
        }
    }

    public Dictionary<string, Tc> Subcategories
    {
        get
        {
            return subcategories;
        }
    }
}
