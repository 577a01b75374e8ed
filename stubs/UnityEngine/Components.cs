// Stand-in for the built-in components and assets that the game uses: Animator (records what is
// played, set and triggered; no state machine), AudioSource and AudioClip (keep clip, volume, loop
// and whether it plays; no sound), Sprite, SpriteRenderer, TextAsset, Collider2D, Camera. Assets
// made by the host take their name and length in the constructor.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length;

        public AnimationClip() { }

        public AnimationClip(string name, float length) { this.name = name; m_Length = length; }

        public float length { get { return m_Length; } }
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField] private AnimationClip[] m_Clips = new AnimationClip[0];

        public RuntimeAnimatorController() { }

        public RuntimeAnimatorController(params AnimationClip[] clips) { m_Clips = clips; }

        public AnimationClip[] animationClips { get { return m_Clips; } }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public AnimatorOverrideController() { }

        public AnimatorOverrideController(params AnimationClip[] clips) : base(clips) { }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public float normalizedTime { get; internal set; }

        /// <summary>
        /// Only the short state name matches here, so a full path with the layer name, as in "Base
        /// Layer.Idle", gives false; Unity's IsName accepts either form.
        /// </summary>
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        /// <summary>The state the controller starts in (the host's part: the controller asset's default).</summary>
        [SerializeField] public string defaultState = "";
        [SerializeField] private float m_Speed = 1f;
        private string state;
        private float stateTime;
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal readonly List<string> triggers = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        /// <summary>The state last played, else the default state.</summary>
        public string currentState { get { return state ?? defaultState; } }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        /// <summary>With no time given, a state already playing goes on from where it is, as in Unity.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (currentState == stateName)
                {
                    return;
                }
                normalizedTime = 0f;
            }
            state = stateName;
            stateTime = normalizedTime * StateLength();
        }

        public void SetBool(string name, bool value) { bools[name] = value; }

        public void SetTrigger(string name) { triggers.Add(name); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = currentState, normalizedTime = stateTime / StateLength() };
        }

        /// <summary>Advances the state's clock by deltaTime seconds.</summary>
        public void Update(float deltaTime) { stateTime += deltaTime * m_Speed; }

        internal override void EngineUpdate() { Update(Time.deltaTime); }

        /// <summary>Length of the clip named like the state, else one second.</summary>
        private float StateLength()
        {
            if (m_Controller != null)
            {
                foreach (AnimationClip clip in m_Controller.animationClips)
                {
                    if (clip != null && clip.name == currentState && clip.length > 0f)
                    {
                        return clip.length;
                    }
                }
            }
            return 1f;
        }
    }

    public class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        public AudioClip() { }

        public AudioClip(string name, float length) { this.name = name; m_Length = length; }

        public float length { get { return m_Length; } }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        private bool playing;
        private bool paused;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }

        public float volume { get { return m_Volume; } set { m_Volume = value < 0f ? 0f : (value > 1f ? 1f : value); } }

        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        /// <summary>
        /// Nothing here clears playing, so after Play this stays true until Pause, with or without
        /// a clip and past a non-looping clip's length; in Unity it turns false when the clip ends.
        /// </summary>
        public bool isPlaying { get { return playing && !paused; } }

        public void Play()
        {
            playing = true;
            paused = false;
        }

        public void Pause() { paused = true; }

        public void UnPause() { paused = false; }
    }

    public class Sprite : Object
    {
        public Sprite() { }

        public Sprite(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        [SerializeField] private string m_Text;

        public TextAsset() { }

        public TextAsset(string text) { m_Text = text; }

        public string text { get { return m_Text; } }
    }

    public class SpriteRenderer : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                // Only the first active object tagged MainCamera is tried, and its Camera is
                // returned whether enabled or not; Unity returns the first enabled Camera tagged
                // MainCamera.
                GameObject go = GameObject.FindWithTag("MainCamera");
                return (object)go == null ? null : go.GetComponent<Camera>();
            }
        }
    }
}
