// A plain stand-in for the Unity engine, not Unity itself: 2D bodies, and colliders that are all
// boxes here.
namespace UnityEngine {
    /// <summary>Mass 1.</summary>
    public class Rigidbody2D : Component {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1;

        /// <summary>One physics step of Unity's default force mode.</summary>
        public void AddForce(Vector2 force) {
            velocity = velocity + force * 0.02f;
        }
    }

    public class Collider2D : Behaviour {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        /// <summary>The box in the world, scaled and mirrored with the transform: centre and half size.</summary>
        internal void Bounds(out Vector3 centre, out Vector3 half) {
            Vector3 scale = transform.lossyScale;
            centre = transform.position + Vector3.Scale(scale, offset);
            half = new Vector3(System.Math.Abs(scale.x * size.x) / 2, System.Math.Abs(scale.y * size.y) / 2, 0);
        }
    }

    public class BoxCollider2D : Collider2D {
    }

    public class PolygonCollider2D : Collider2D {
    }
}
