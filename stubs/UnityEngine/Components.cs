// Stand-in for the Unity engine: the built-in components that src/ and the start use, with blank
// art and a simple rigidbody.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite
    {
        public Bounds bounds;
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2f < Width + other.Width && Math.Abs(a.y - b.y) * 2f < Height + other.Height;
        }

        private float Width => size.x * transform.localScale.x;
        private float Height => size.y * transform.localScale.y;
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        FreezePositionX = 1,
        FreezePositionY = 2,
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
        public float gravityScale = 1f;

        private Vector2 _velocity;
        private Vector2 _force;

        public void AddForce(Vector2 force)
        {
            _force += force;
        }

        // One physics step for a unit mass: gravity and the forces added since the last step.
        internal void Move(float step)
        {
            _velocity += (_force + new Vector2(0f, -9.81f * gravityScale)) * step;
            _force = new Vector2(0f, 0f);
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                _velocity.x = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                _velocity.y = 0f;
            }
            transform.Translate(new Vector3(_velocity.x, _velocity.y, 0f) * step);
        }
    }

    public class AudioSource : Component
    {
        // The host's part hears each sound as it starts.
        public static event Action<AudioSource> played;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            played?.Invoke(this);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
