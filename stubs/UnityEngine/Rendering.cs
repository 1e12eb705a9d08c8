// Stand-in for the Unity engine: renderers, cameras, particles and sound. Nothing is drawn; values are kept.
namespace UnityEngine {
    public class Sprite : Object {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class TextMesh : Component {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component {
        public Color startColor = Color.white;
        public bool isPlaying = true;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour {
        public Color backgroundColor = Color.black;
        /// <summary>
        /// Any Camera is returned here, tagged or not and even if disabled, unlike Unity, which
        /// returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public class AudioClip : Object {
        public float length;
        public AudioClip(string name, float length = 1) { this.name = name; this.length = length; }
    }

    // Prints "sound: <clip>" for what it plays unless muted.
    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool mute, loop;
        public float time;
        float endsAt = -1;
        public bool isPlaying => endsAt >= 0 && (loop || Time.unscaledTime < endsAt);
        public void Play() {
            if (!mute && clip) EngineHost.Out.WriteLine("sound: " + clip.name);
            endsAt = Time.unscaledTime + (clip ? clip.length - time : 0);
        }
        public void Stop() => endsAt = -1;
        public void PlayOneShot(AudioClip sound, float volumeScale = 1) {
            if (!mute && sound) EngineHost.Out.WriteLine("sound: " + sound.name);
        }
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        event UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public float alpha = 1;
        /// <summary>
        /// The alpha changes at once and the duration is ignored in this stub, unlike Unity, which
        /// fades the graphic over that time.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => this.alpha = alpha;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Button : Behaviour {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
