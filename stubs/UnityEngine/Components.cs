// Stand-in for Unity's built-in components and 2D physics data (engine host, not rebuilt): Camera,
// Canvas, Renderer, SpriteRenderer, LineRenderer, AudioSource, Rigidbody2D, Collider2D and its
// shapes, Collision2D, ContactPoint2D, RaycastHit2D, Physics2D. Plain data: nothing is drawn,
// heard or simulated; the host delivers collisions with SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Screen <-> world conversion is orthographic (the game is 2D), ignoring camera rotation.
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                {
                    if (c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        // Enabled cameras on active objects.
        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (GameObject go in Engine.Objects.ToArray())
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (Component c in go.m_Components)
                    {
                        if (c is Camera cam && !IsNull(cam) && cam.enabled) list.Add(cam);
                    }
                }
                return list.ToArray();
            }
        }

        // Draws nothing.
        public void Render() { }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = pixelHeight / 2f, halfWidth = pixelWidth / 2f;
            Vector3 c = transform.position;
            return new Vector3(
                c.x + (position.x - halfWidth) / halfHeight * orthographicSize,
                c.y + (position.y - halfHeight) / halfHeight * orthographicSize,
                c.z + position.z);
        }
    }

    public sealed class Canvas : Behaviour { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        /// <summary>
        /// Only two positions are stored and there is no positionCount, so in this stub an index
        /// above 1 throws, whereas Unity's LineRenderer can hold any number of points.
        /// </summary>
        private Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    // Plays nothing; isPlaying follows Play / Stop / Pause and the clip's length in unscaled time.
    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private bool m_Paused;
        private double m_StartTime;
        private double m_OneShotUntil = -1;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (m_Paused) return false;
                double now = Time.s_UnscaledTime;
                bool main = m_Playing && clip != null && (loop || now - m_StartTime < clip.length);
                return main || now < m_OneShotUntil;
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_StartTime = Time.s_UnscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_OneShotUntil = -1;
        }

        public void Pause() => m_Paused = true;
        public void UnPause() => m_Paused = false;

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        /// <summary>
        /// volumeScale is ignored in this stub, whereas Unity plays the one-shot at the source's
        /// volume times volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            m_OneShotUntil = Math.Max(m_OneShotUntil, Time.s_UnscaledTime + clip.length);
        }
    }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    // No simulation: velocity stays what is set; AddForce / AddTorque change the velocities at once.
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public float mass { get; set; } = 1f;
        public float angularDrag { get; set; } = 0.05f;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public void AddTorque(float torque) => AddTorque(torque, ForceMode2D.Force);

        /// <summary>
        /// In Unity the physics step turns torque into angular velocity using the body's rotational
        /// inertia, but this stub divides by mass, and a mass of 0 or less counts as 1.
        /// </summary>
        public void AddTorque(float torque, ForceMode2D mode)
        {
            float scale = mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime;
            angularVelocity += torque / (mass > 0f ? mass : 1f) * scale;
        }
    }

    // bounds is the world box of the shape, flat in z at the object's z (as Unity's 2D colliders).
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);

        internal Bounds BoxBounds(Vector2 half)
        {
            float z = transform.position.z;
            var b = new Bounds(transform.TransformPoint(offset + new Vector2(-half.x, -half.y)), Vector3.zero);
            b.Encapsulate(transform.TransformPoint(offset + new Vector2(half.x, -half.y)));
            b.Encapsulate(transform.TransformPoint(offset + new Vector2(-half.x, half.y)));
            b.Encapsulate(transform.TransformPoint(offset + new Vector2(half.x, half.y)));
            Vector3 c = b.center, s = b.size;
            return new Bounds(new Vector3(c.x, c.y, z), new Vector3(s.x, s.y, 0f));
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds => BoxBounds(size / 2f);
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                Vector3 c = transform.TransformPoint(offset);
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(r * 2f, r * 2f, 0f));
            }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
    }

    // Built by the host and passed with SendMessage("OnCollisionEnter2D", collision): collider is
    // the other object's collider, otherCollider the receiver's.
    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public Rigidbody2D rigidbody { get; set; }
        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];

        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
    }

    // Nothing is simulated: every ray misses.
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => default(RaycastHit2D);
    }
}
