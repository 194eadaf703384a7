// Stand-in for Unity's UnityEngine.CoreModule (Unity is a host not on these machines): only what
// the plugin, the example and the tests use, with Unity's names, signatures and HideFlags value.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { HideAndDontSave = 61 }

    public class Object
    {
        public string name { get; set; }
        public HideFlags hideFlags { get; set; }

        // Declared as in Unity, which also treats destroyed objects as null; nothing is destroyed here.
        public static bool operator ==(Object x, Object y) => ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !ReferenceEquals(x, y);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }

    public sealed class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name) { this.name = name; }

        public bool activeInHierarchy { get; private set; } = true;

        public void SetActive(bool value) { activeInHierarchy = value; }

        // Like Unity, sends Awake to the new component.
        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T));
            component.gameObject = this;
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(component, null);
            return component;
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            activeInHierarchy || includeInactive ? components.Where(type.IsInstanceOfType).ToArray() : new Component[0];
    }
}
