// Plain stand-in for Unity's UI, navigation and scene-management modules: only the members that
// src/ and the example call. Nothing is drawn; the components keep the state that is set.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class GridLayoutGroup : Behaviour { }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void RemoveAllListeners() => listeners.Clear();

            public void Invoke()
            {
                foreach (Action call in listeners.ToArray())
                    call();
            }
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves its object straight toward the destination at its speed; there is no mesh to path over.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        bool hasPath;
        Vector3 destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        internal void Move(float deltaTime)
        {
            if (!hasPath || isStopped)
                return;
            Vector3 way = destination - transform.position;
            float step = speed * deltaTime;
            transform.position = way.magnitude <= step ? destination : transform.position + way.normalized * step;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // src/ names this namespace without using it; a namespace needs a type to be seen from another assembly.
    internal static class SceneManagementNamespace { }
}
