// Stand-in for the Unity engine's UI module: Text, Image, Button, Slider (nothing is drawn).
using System;
using System.Reflection;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public abstract class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    /// <summary>
    /// A persistent call, as a prefab or scene holds it: the target component and the name of its
    /// method. Instantiate points it at the copy's own component.
    /// </summary>
    public class PersistentCall
    {
        public Component target;
        public string methodName;

        public override string ToString()
        {
            return target ? target.GetType().Name + "." + methodName : "";
        }

        public void Invoke()
        {
            target.GetType().GetMethod(methodName, Type.EmptyTypes).Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Button : Selectable
    {
        public PersistentCall onClick = new PersistentCall();
    }

    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        [SerializeField] internal float m_Value;
        public PersistentCall onValueChanged = new PersistentCall();

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
    }
}
