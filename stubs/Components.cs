// Stand-in for the Unity engine's built-in components: Animator with its states, Rigidbody,
// colliders, Renderer, Camera and AudioSource. Nothing is drawn or heard; physics contacts come from
// the example.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    // Bools and triggers, and states that a trigger enters; the first state added is the default
    public class Animator : Component
    {
        private Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        private readonly List<(string trigger, float length, StateMachineBehaviour[] behaviours)> states = new List<(string, float, StateMachineBehaviour[])>();
        private int current = -1;
        private float stateTime;

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;

        // A state entered by its trigger that goes back to the default state after length seconds
        public void AddState(string trigger, float length, params StateMachineBehaviour[] behaviours)
        {
            states.Add((trigger, length, behaviours));
        }

        internal override Component Clone()
        {
            Animator copy = (Animator)base.Clone();
            copy.parameters = new Dictionary<string, bool>(parameters);
            return copy;
        }

        // Once a frame: leaves a finished state, enters the state of a set trigger, updates the state
        internal void Tick()
        {
            if (states.Count == 0)
            {
                return;
            }
            if (current < 0 || (states[current].length > 0 && stateTime >= states[current].length - 1e-4f))
            {
                Enter(0);
            }
            for (int i = 1; i < states.Count; i++)
            {
                if (GetBool(states[i].trigger))
                {
                    ResetTrigger(states[i].trigger);
                    Enter(i);
                    break;
                }
            }
            foreach (StateMachineBehaviour behaviour in states[current].behaviours)
            {
                behaviour.OnStateUpdate(this, new AnimatorStateInfo(), 0);
            }
            stateTime += Time.deltaTime;
        }

        void Enter(int state)
        {
            current = state;
            stateTime = 0;
            foreach (StateMachineBehaviour behaviour in states[state].behaviours)
            {
                behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
            }
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePosition = 14,
        FreezeAll = 126
    }

    // No simulation: MovePosition moves it and AddForce adds to its velocity
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void AddForce(Vector3 force)
        {
            velocity = velocity + force * Time.deltaTime;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
    }

    public class Collision
    {
        public readonly GameObject gameObject;

        public Collision(GameObject other)
        {
            gameObject = other;
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Camera : Component
    {
        public Rect rect = new Rect(0, 0, 1, 1);
    }

    public class AudioClip : Object
    {
    }

    // Prints what it plays
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"Sound: {gameObject.name} plays {clip?.name ?? "nothing"}");
        }
    }
}
