// Stand-in for Unity 3.x's engine (UnityEngine): sound, animation, particles, camera and the immediate-mode GUI.
// Nothing is heard or drawn: each sound or animation that starts prints a line, the GUI calls of a frame are kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
		public AudioClip() {}
		// Host side: a silent clip with a name and a length.
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		float mClipEnd = -1f;
		bool mClipPlaying;
		float mOneShotEnd = -1f;

		public bool isPlaying {
			get { return (mClipPlaying && (loop || Time.time < mClipEnd)) || Time.time < mOneShotEnd; }
		}

		public void Play() {
			if (clip == null)
				return;
			mClipPlaying = true;
			mClipEnd = Time.time + clip.length;
			Engine.Print("[sound] " + name + ": " + clip.name + (loop ? " (loop)" : ""));
		}

		public void Stop() {
			mClipPlaying = false;
			mOneShotEnd = -1f;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		/// <summary>
		/// volumeScale is ignored in this stub. Only the end time that keeps isPlaying true is
		/// recorded, and pitch does not change that time as it changes playback length in Unity.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (clip == null)
				return;
			mOneShotEnd = Math.Max(mOneShotEnd, Time.time + clip.length);
			Engine.Print("[sound] " + name + ": " + clip.name);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class AudioLowPassFilter : Behaviour {}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class AnimationClip : Object
	{
		public float length;
		public float frameRate = 30f;
		public WrapMode wrapMode = WrapMode.Once;
		internal readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) { mEvents.Add(evt); }
		public AnimationClip() {}
		// Host side: a clip with a name and a length.
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float speed = 1f;
		public float time;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
		internal bool mQueued;
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		List<AnimationState> mStates = new List<AnimationState>();

		public void AddClip(AnimationClip clip, string newName) {
			mStates.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
			if (this.clip == null)
				this.clip = clip;
		}

		public AnimationState this[string name] { get { return mStates.FirstOrDefault(s => s.name == name); } }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }

		public bool isPlaying { get { return mStates.Any(s => s.enabled); } }

		public bool Play() { return clip != null && Play(clip.name); }

		// Stops the others; a state already playing goes on from where it is, as in Unity.
		public bool Play(string animation) {
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState s in mStates)
				if (s != state)
					Halt(s);
			state.mQueued = false;
			if (!state.enabled) {
				state.enabled = true;
				Engine.Print("[anim] " + name + ": " + state.name + (state.speed < 0 ? " (backwards)" : ""));
			}
			return true;
		}

		/// <summary>
		/// Switches to the clip at once with no blend, unlike Unity, which fades it in over a time
		/// while fading the others out.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }

		public void CrossFadeQueued(string animation) {
			AnimationState state = this[animation];
			if (state == null)
				return;
			if (isPlaying)
				state.mQueued = true;
			else
				Play(animation);
		}

		public void Stop() { foreach (AnimationState s in mStates) Halt(s); }

		public void Rewind() { foreach (AnimationState s in mStates) s.time = 0; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }

		static void Halt(AnimationState s) {
			s.enabled = false;
			s.mQueued = false;
			s.time = 0;
		}

		// Called by the engine each frame: clips run at their speed, a clip that isn't looping stops at its end.
		internal void Advance(float dt) {
			foreach (AnimationState s in mStates.Where(s => s.enabled).ToArray()) {
				float from = s.time;
				s.time += dt * s.speed;
				// An event whose time the clip passes this frame is sent to this object, as in Unity.
				foreach (AnimationEvent e in s.clip.mEvents)
					if (Passed(from, s.time, e.time, s.length))
						gameObject.SendMessage(e.functionName);
				if (s.wrapMode == WrapMode.Loop) {
					if (s.length > 0)
						s.time = ((s.time % s.length) + s.length) % s.length;
				} else if (s.time >= s.length || s.time < 0) {
					Halt(s);
					AnimationState next = mStates.FirstOrDefault(q => q.mQueued);
					if (next != null)
						Play(next.name);
				}
			}
		}

		static bool Passed(float from, float to, float t, float length) {
			if (to < from) {
				float swap = from;
				from = to;
				to = swap;
			}
			for (float k = (float)Math.Floor(from / length) * length; k <= to && length > 0; k += length)
				if (k + t > from && k + t <= to)
					return true;
			return false;
		}

		internal override Component CloneFor(GameObject owner) {
			Animation a = (Animation)base.CloneFor(owner);
			a.mStates = mStates.Select(s => new AnimationState { clip = s.clip, name = s.name, speed = s.speed, wrapMode = s.wrapMode }).ToList();
			return a;
		}
	}

	public class ParticleEmitter : Component
	{
		bool mEmit = true;
		public bool emit {
			get { return mEmit; }
			set {
				if (value != mEmit)
					Engine.Print("[particles] " + name + (value ? ": emitting" : ": stopped"));
				mEmit = value;
			}
		}
		public void Emit() { Engine.Print("[particles] " + name + ": burst"); }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public static Camera main {
			get {
				GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
				return g == null ? null : g.GetComponent<Camera>();
			}
		}
		public static Camera mainCamera { get { return main; } }

		public Ray ScreenPointToRay(Vector3 position) {
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float dx = (position.x - Screen.width * 0.5f) / (Screen.height * 0.5f) * tan;
			float dy = (position.y - Screen.height * 0.5f) / (Screen.height * 0.5f) * tan;
			return new Ray(transform.position, transform.rotation * new Vector3(dx, dy, 1));
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] mPixels;
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			mPixels = new Color[width * height];
		}
		/// <summary>
		/// Coordinates outside the texture land on another row or throw here, whereas Unity clamps
		/// or repeats them by the texture's wrap mode.
		/// </summary>
		public void SetPixel(int x, int y, Color color) { mPixels[y * width + x] = color; }
		public Color GetPixel(int x, int y) { return mPixels[y * width + x]; }
		/// <summary>
		/// Does nothing here, unlike Unity, which uploads the set pixels to the graphics card.
		/// </summary>
		public void Apply() {}
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public int fontSize;
		public bool stretchWidth;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIContent
	{
		public string text;
		public GUIContent() : this("") {}
		public GUIContent(string text) { this.text = text; }
	}

	// One GUI call of a frame, kept for the host to print.
	public class GuiCall
	{
		public string kind;
		public Rect rect;
		public string text;
		public Texture texture;
		public GUIStyle style;
		public override string ToString() {
			string s = kind + " " + rect;
			if (!string.IsNullOrEmpty(text))
				s += " \"" + text + "\"";
			if (texture != null)
				s += " " + texture.name;
			if (style != null && style.normal.background != null)
				s += " " + style.normal.background.GetPixel(0, 0);
			return s;
		}
	}

	public static class GUI
	{
		static void Keep(string kind, Rect rect, string text, Texture texture, GUIStyle style) {
			Engine.sGui.Add(new GuiCall { kind = kind, rect = rect, text = text, texture = texture, style = style });
		}

		public static void Label(Rect position, string text) { Keep("label", position, text, null, null); }
		public static void Label(Rect position, string text, GUIStyle style) { Keep("label", position, text, null, style); }

		// True in the frame of a host click inside it.
		public static bool Button(Rect position, string text) { return Button(position, text, null); }
		/// <summary>
		/// style is ignored: the call is kept with no style, unlike Unity, which draws the button
		/// with the given style.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style) {
			Keep("button", position, text, null, null);
			return Engine.sClick.HasValue && position.Contains(Engine.sClick.Value);
		}

		public static void Box(Rect position, string text) { Keep("box", position, text, null, null); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Keep("box", position, content.text, null, style); }

		public static void DrawTexture(Rect position, Texture image) { Keep("texture", position, null, image, null); }
	}
}
