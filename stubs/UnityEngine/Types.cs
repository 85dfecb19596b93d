// Stand-in for Unity's value types and helpers (Vector3, Quaternion, Color, Rect, Mathf, Random,
// SerializeField) and its plain components (audio, animator, renderers, CanvasGroup, Camera, TextAsset), without art or sound.
using System;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z = 0f)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero {
			get { return new Vector3 (0f, 0f, 0f); }
		}

		public static Vector3 one {
			get { return new Vector3 (1f, 1f, 1f); }
		}

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float f)
		{
			return new Vector3 (a.x * f, a.y * f, a.z * f);
		}

		public static bool operator == (Vector3 a, Vector3 b)
		{
			// Components are compared exactly here. Unity's == counts two vectors as equal when
			// their difference is within a tiny tolerance.
			return a.x == b.x && a.y == b.y && a.z == b.z;
		}

		public static bool operator != (Vector3 a, Vector3 b)
		{
			return !(a == b);
		}

		public override bool Equals (object o)
		{
			return o is Vector3 v && v == this;
		}

		public override int GetHashCode ()
		{
			return HashCode.Combine (x, y, z);
		}

		public static Vector3 LerpUnclamped (Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * t;
		}
	}

	// Kept as its Euler angles: the scripts only set and turn rotations
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity {
			get { return new Quaternion (); }
		}

		public static Quaternion Euler (float x, float y, float z)
		{
			return new Quaternion { eulerAngles = new Vector3 (x, y, z) };
		}

		public static Quaternion Euler (Vector3 v3)
		{
			return new Quaternion { eulerAngles = v3 };
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white {
			get { return new Color (1f, 1f, 1f); }
		}

		public static Color black {
			get { return new Color (0f, 0f, 0f); }
		}

		public static Color LerpUnclamped (Color c1, Color c2, float t)
		{
			return new Color (c1.r + (c2.r - c1.r) * t, c1.g + (c2.g - c1.g) * t, c1.b + (c2.b - c1.b) * t, c1.a + (c2.a - c1.a) * t);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf
	{
		public static int Clamp (int n, int min, int max)
		{
			return n < min ? min : n > max ? max : n;
		}

		public static float Clamp (float f, float min, float max)
		{
			return f < min ? min : f > max ? max : f;
		}

		public static float Abs (float f)
		{
			return Math.Abs (f);
		}
	}

	public static class Random
	{
		static System.Random oRandom = new System.Random ();

		public static void InitState (int nSeed)
		{
			// Seeding gives System.Random's sequence, so a seed yields other numbers than Unity's
			// generator gives for that seed.
			oRandom = new System.Random (nSeed);
		}

		// max exclusive
		public static int Range (int min, int max)
		{
			return (max <= min) ? min : oRandom.Next (min, max);
		}

		// max inclusive
		public static float Range (float min, float max)
		{
			return min + (float)oRandom.NextDouble () * (max - min);
		}

		public static float value {
			get { return (float)oRandom.NextDouble (); }
		}
	}

	public class TextAsset : Object
	{
		public TextAsset (string sText)
		{
			text = sText;
		}

		public string text { get; private set; }
	}

	// blank placeholder: no sound here
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

		/// <summary>
		/// Play and Stop have empty bodies and change no state, where Unity starts and stops the
		/// clip.
		/// </summary>
		public void Play ()
		{
		}

		public void Stop ()
		{
		}
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}

	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;

		/// <summary>
		/// The trigger is ignored here, where Unity's Animator sets the parameter.
		/// </summary>
		public void SetTrigger (string s)
		{
		}
	}

	// blank placeholder: no art here, only the name
	public class Sprite : Object
	{
		public Sprite (string sName)
		{
			name = sName;
		}
	}

	public enum SpriteMaskInteraction
	{
		None,
		VisibleInsideMask,
		VisibleOutsideMask
	}

	public class Renderer : Component
	{
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
		public Sprite sprite { get; set; }
		public SpriteMaskInteraction maskInteraction { get; set; }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] aPosition = new Vector3[0];

		public void SetVertexCount (int n)
		{
			Array.Resize (ref aPosition, n);
		}

		public void SetPosition (int i, Vector3 v3)
		{
			aPosition[i] = v3;
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool blocksRaycasts { get; set; } = true;
		public bool interactable { get; set; } = true;
	}

	public class Camera : Behaviour
	{
		public Rect rect { get; set; } = new Rect (0f, 0f, 1f, 1f);
	}
}
