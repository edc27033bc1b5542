// Stands in for Unity's scene objects (Object, GameObject, Component, Transform), which can't run
// here. Only the members that SkinViewer and the example call.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static readonly List<GameObject> destroyed = new List<GameObject>();

        /// <summary>
        /// Takes effect at the end of the frame, as in Unity: until then the object keeps its place
        /// under its parent.
        /// </summary>
        public static void Destroy(Object obj)
        {
            destroyed.Add((GameObject)obj);
        }

        /// <summary>
        /// Copies the object with its children and their components. A copy's component is its own:
        /// a copied Button keeps none of the original's listeners.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)(Object)((GameObject)(Object)original).Copy();
        }

        /// <summary>
        /// Called by the host at the end of each frame: the objects destroyed during it leave the scene.
        /// </summary>
        public static void EndFrame()
        {
            foreach (GameObject gameObject in destroyed)
                gameObject.transform.parent = null;
            destroyed.Clear();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject()
        {
            AddComponent<Transform>();
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
                if (component is T) return (T)component;
            return null;
        }

        /// <summary>
        /// Looks at this object first, then at its children, depth first.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            return found;
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject();
            copy.active = active;
            copy.components.Clear();
            foreach (Component component in components)
            {
                Component own = component.Copy();
                own.gameObject = copy;
                copy.components.Add(own);
            }
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.Copy().transform.parent = copy.transform;
            return copy;
        }
    }

    public class Transform : Component
    {
        List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Setting it moves the object from its old parent's children to the end of the new one's.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        /// <summary>
        /// Turns by the given degrees about each axis, kept between 0 and 360.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            eulerAngles = new Vector3(Wrap(eulerAngles.x + eulers.x), Wrap(eulerAngles.y + eulers.y), Wrap(eulerAngles.z + eulers.z));
        }

        static float Wrap(float degrees)
        {
            return (degrees % 360 + 360) % 360;
        }

        /// <summary>
        /// A copy starts with no parent and no children; GameObject.Copy adds copies of the children.
        /// </summary>
        internal override Component Copy()
        {
            Transform copy = (Transform)base.Copy();
            copy.children = new List<Transform>();
            copy.parentTransform = null;
            return copy;
        }
    }
}
