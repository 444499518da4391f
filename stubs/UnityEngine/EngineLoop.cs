// Stand-in for Unity's player loop: the host calls Frame with a time step; it advances the simulated Time,
// calls the magic methods of active MonoBehaviours and rebuilds the meshes of new UI graphics.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            foreach (GameObject go in GameObject.s_all.ToArray())
            {
                foreach (Component component in go.m_components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null)
                    {
                        Step(behaviour);
                    }
                }
            }
            foreach (GameObject go in GameObject.s_all.ToArray())
            {
                Graphic graphic = go.GetComponent<Graphic>();
                if (graphic != null && graphic.m_dirty && go.activeInHierarchy)
                {
                    graphic.Rebuild();
                }
            }
        }

        private static void Step(MonoBehaviour behaviour)
        {
            bool active = behaviour.enabled && behaviour.gameObject.activeInHierarchy;
            // Here Awake waits for the first Frame and for the component to be enabled as well,
            // whereas Unity calls it once the GameObject becomes active, even for a disabled
            // script.
            if (active && !behaviour.m_awoken)
            {
                behaviour.m_awoken = true;
                Call(behaviour, "Awake");
            }
            if (active && !behaviour.m_wasEnabled)
            {
                Call(behaviour, "OnEnable");
            }
            // No OnDisable is ever called when the behaviour turns inactive, unlike Unity.
            behaviour.m_wasEnabled = active;
            if (!active)
            {
                return;
            }
            if (!behaviour.m_started)
            {
                behaviour.m_started = true;
                Call(behaviour, "Start");
            }
            Call(behaviour, "Update");
        }

        // As in Unity, an exception in a magic method is logged and the frame goes on.
        private static void Call(MonoBehaviour behaviour, string methodName)
        {
            Type type = behaviour.GetType();
            string key = type.FullName + "." + methodName;
            MethodInfo method;
            if (!s_methods.TryGetValue(key, out method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                s_methods[key] = method;
            }
            try
            {
                if (method != null)
                {
                    method.Invoke(behaviour, null);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}
