using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Building blocks for the start's scenes and prefabs. No Unity scene or prefab file exists, so the
/// objects the scenes held are made here; missing art is a blank placeholder named after its field.
/// </summary>
public static class Build
{
    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent.transform, false);
        o.SetActive(active);
        return o;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject o = Child(parent, name);
        o.transform.localPosition = localPosition;
        return o;
    }

    public static Text Label(GameObject parent, string name, string text)
    {
        Text label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The object's switch, or else its button (added when missing), wired as a prefab holds it:
    /// pressing it calls the target's method.
    /// </summary>
    public static void Wire(GameObject owner, Component target, string method)
    {
        Slider slider = owner.GetComponent<Slider>();
        PersistentCall call = slider != null ? slider.onValueChanged : (owner.GetComponent<Button>() ?? owner.AddComponent<Button>()).onClick;
        call.target = target;
        call.methodName = method;
    }

    /// <summary>A blank model on the object: a renderer drawing the given material.</summary>
    public static MeshRenderer Model(GameObject owner, Material material)
    {
        MeshRenderer renderer = owner.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = material;
        return renderer;
    }

    public static AnimationCurve Linear()
    {
        return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    }

    /// <summary>
    /// Fills each serialized field of the component that is still empty with a blank placeholder:
    /// materials, clips and textures are new blank assets, objects and UI parts are new children
    /// named after the field, an Animator is added beside the component, arrays become empty and
    /// curves linear. Fields of other types (the game's own scripts, cameras, lights) are wired by
    /// the caller.
    /// </summary>
    public static T Fill<T>(T component) where T : Component
    {
        for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                {
                    continue;
                }

                object value = field.GetValue(component);

                if (value != null && !(value is UnityEngine.Object && !(UnityEngine.Object)value))
                {
                    continue;
                }

                object blank = Blank(field.FieldType, field.Name, component.gameObject);

                if (blank != null)
                {
                    field.SetValue(component, blank);
                }
            }
        }

        return component;
    }

    static object Blank(Type type, string name, GameObject owner)
    {
        if (type == typeof(Material)) return new Material(name);
        if (type == typeof(AudioClip)) { AudioClip clip = new AudioClip(); clip.name = name; return clip; }
        if (type == typeof(Texture2D) || type == typeof(Texture)) { Texture2D texture = new Texture2D(1, 1); texture.name = name; return texture; }
        if (type == typeof(AnimationCurve)) return Linear();
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (type == typeof(GameObject)) return Child(owner, name);
        if (type == typeof(Transform)) return Child(owner, name).transform;
        if (type == typeof(Animator)) return owner.GetComponent<Animator>() ?? owner.AddComponent<Animator>();

        if (type == typeof(Text) || type == typeof(Image) || type == typeof(Button) || type == typeof(Slider)
            || type == typeof(MeshRenderer) || type == typeof(SpriteRenderer))
        {
            GameObject child = Child(owner, name);
            object part = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(child, null);
            Renderer renderer = part as Renderer;

            if (renderer != null)
            {
                renderer.sharedMaterial = new Material(name);
            }

            return part;
        }

        return null;
    }
}
