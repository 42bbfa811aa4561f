// Stand-in for Unity's camera, screen, assets, UI, audio, animation and particles: no drawing or sound, only the state the scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720, while Unity reports the actual window or display size.
        /// </summary>
        public static int width => 1280;

        public static int height => 720;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        [Obsolete("Use Camera.fieldOfView instead.")]
        public float fov
        {
            get => fieldOfView;
            set => fieldOfView = value;
        }

        // The first active enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject g in UnityHost.objects)
                {
                    if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Perspective projection along the camera's +z: (0,0) bottom-left, (1,1) top-right, z the depth.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(p.x / (p.z * tan * aspect) / 2 + 0.5f, p.y / (p.z * tan) / 2 + 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;

        // The last clip played, by Play or PlayOneShot, so a host can show what sounded.
        [NonSerialized]
        public AudioClip lastPlayed;

        [NonSerialized]
        bool playing;

        /// <summary>
        /// This stays true until Stop, while Unity's isPlaying turns false once the clip ends.
        /// </summary>
        public bool isPlaying => playing;

        public void Play()
        {
            if (Audible())
            {
                playing = true;
                lastPlayed = clip;
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1);
        }

        /// <summary>
        /// volumeScale is ignored, and the call does not change isPlaying.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (Audible())
            {
                lastPlayed = clip;
            }
        }

        public void Stop()
        {
            playing = false;
        }

        bool Audible()
        {
            if (isActiveAndEnabled)
            {
                return true;
            }
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;

        // The parameters set and the state last played.
        [NonSerialized]
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();

        [NonSerialized]
        public Dictionary<string, int> integers = new Dictionary<string, int>();

        [NonSerialized]
        public HashSet<string> triggers = new HashSet<string>();

        [NonSerialized]
        public string currentState;

        [NonSerialized]
        public float normalizedTime;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public void SetTrigger(string name)
        {
            // Triggers are never cleared here, while Unity resets a trigger once a transition
            // consumes it.
            triggers.Add(name);
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
            this.normalizedTime = normalizedTime;
        }
    }

    public class Animation : Behaviour
    {
        // The clip name last played ("default" for Play()) and how many plays there were.
        [NonSerialized]
        public string lastPlayed;

        [NonSerialized]
        public int playCount;

        public bool Play()
        {
            return Play("default");
        }

        public bool Play(string animation)
        {
            lastPlayed = animation;
            playCount++;
            // This always returns true, even for a clip name that does not exist, while Unity's
            // Animation.Play returns false when it cannot play the clip.
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized]
        bool playing;

        public bool isPlaying => playing;

        public bool isStopped => !playing;

        [Obsolete("Use emission.enabled instead.")]
        public bool enableEmission { get; set; } = true;

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
