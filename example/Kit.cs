/*
 * Builds GameObject hierarchies in code and wires them as a scene file would. Obj and Add create
 * objects and components, and Add first adds what the component's RequireComponent names. Set and
 * Get reach fields by name, including private fields of base classes. Fill walks every component
 * under a root and gives each empty serialized field a value from Placeholder, which may add a
 * child component and fill that in turn, down to a fixed depth.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Builds objects out of the game's own components, the part Unity's scene files play. Fill gives
    /// every serialized field a component leaves empty a new child object: a blank placeholder.
    /// </summary>
    public static class Kit
    {
        /// <summary>
        /// Combined with DeclaredOnly while walking base types, because asking a derived type does
        /// not return a private field declared on its base class.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            var obj = new GameObject(name);
            // Parenting comes before the position reset, so the zero is relative to the parent
            // rather than the world.
            if (parent != null) obj.transform.parent = parent.transform;
            obj.transform.localPosition = Vector3.zero;
            if (!active) obj.SetActive(false);
            return obj;
        }

        public static T Add<T>(GameObject obj) where T : Component => (T)Add(obj, typeof(T));

        /// <summary>Adds a component after those it requires, as the editor does.</summary>
        public static Component Add(GameObject obj, Type type)
        {
            // Only m_Type0, the first type each attribute names, is added, and the recursion puts
            // that type's own requirements on first.
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (obj.GetComponent(require.m_Type0) == null) Add(obj, require.m_Type0);
            }
            // A component of the type already on the object is reused, so a second Add of the same
            // type returns the first one instead of adding another.
            return obj.GetComponent(type) ?? obj.AddComponent(type);
        }

        /// <summary>A child object with one component of the game.</summary>
        public static T Child<T>(GameObject parent, string name, bool active = true) where T : Component
            => Add<T>(Obj(name, parent, active));

        public static void Set(object target, string field, object value) => FindField(target.GetType(), field).SetValue(target, value);

        public static T Get<T>(object target, string field) => (T)FindField(target.GetType(), field).GetValue(target);

        private static FieldInfo FindField(Type type, string name)
        {
            // The nearest declaration wins, so a subclass field hides a base field of the same
            // name. If no type declares the name, MissingFieldException is thrown, and a misspelt
            // name fails at build time.
            for (var t = type; t != null; t = t.BaseType)
            {
                var field = t.GetField(name, Fields | BindingFlags.DeclaredOnly);
                if (field != null) return field;
            }
            throw new MissingFieldException(type.Name, name);
        }

        /// <summary>
        /// Gives each empty serialized field of the components under root a new child: a GameObject,
        /// or one carrying the field's component (filled in turn); empty lists and arrays stay empty.
        /// </summary>
        public static void Fill(GameObject root, int depth = 4)
        {
            // Depth limits the chain of placeholder components. Fill(root, 4) fills placeholders
            // at depths 3, 2 and 1, and those made at depth 1 call Fill with 0, which returns, so
            // their own fields stay empty.
            if (depth == 0) return;
            // The list is taken first because Placeholder adds children under root while this loop
            // runs; those children are filled by the nested Fill instead.
            foreach (var component in root.GetComponentsInChildren<Component>(true).ToList())
            {
                // Stops at the first type in UnityEngine, so fields of built-in base classes are
                // left alone.
                for (var t = component.GetType(); t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
                {
                    foreach (var field in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                    {
                        if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.IsInitOnly) continue;
                        var value = field.GetValue(component);
                        // Live Unity objects and other non-null values are kept, so fields set by
                        // hand before Fill survive; a null or destroyed Unity object gets a
                        // placeholder.
                        if (value is UnityEngine.Object o && o != null || value != null && !(value is UnityEngine.Object)) continue;
                        field.SetValue(component, Placeholder(component.gameObject, field, depth));
                    }
                }
            }
        }

        private static object Placeholder(GameObject parent, FieldInfo field, int depth)
        {
            var type = field.FieldType;
            // Other arrays fall through to the Component check below and come back null.
            if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType())) return Array.CreateInstance(type.GetElementType(), 0);
            if (typeof(IList).IsAssignableFrom(type) && !type.IsArray) return Activator.CreateInstance(type);
            if (type == typeof(GameObject)) return Obj(field.Name, parent);
            if (type == typeof(Transform)) return Obj(field.Name, parent).transform;
            if (!typeof(Component).IsAssignableFrom(type)) return null;
            if (type.IsAbstract) type = Concrete(type);
            var child = Obj(field.Name, parent);
            // The placeholder component gets its own child named after the field, and that child
            // is filled one level shallower.
            var added = Add(child, type);
            Fill(child, depth - 1);
            return added;
        }

        /// <summary>
        /// Maps an abstract component type to one that can be added: two fixed choices, and for
        /// tk2dUILayoutContainer the first non-abstract subtype in tk2dUILayout's assembly. Any
        /// other type throws ArgumentException.
        /// </summary>
        private static Type Concrete(Type type)
        {
            if (type == typeof(tk2dBaseSprite)) return typeof(tk2dSprite);
            if (type == typeof(Collider)) return typeof(BoxCollider);
            if (type == typeof(tk2dUILayoutContainer)) return typeof(tk2dUILayout).Assembly.GetTypes().First(t => !t.IsAbstract && type.IsAssignableFrom(t));
            throw new ArgumentException("no concrete type for " + type);
        }
    }
}
