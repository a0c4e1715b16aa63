// Stand-in for UnityEngine's Bounds (the engine is not to be had); src/ reaches it through tk2dTextMesh.
namespace UnityEngine
{
    /// <summary>An axis-aligned box given by its centre and size.</summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 min
        {
            get { return new Vector3(center.x - size.x / 2f, center.y - size.y / 2f, center.z - size.z / 2f); }
        }

        public Vector3 max
        {
            get { return new Vector3(center.x + size.x / 2f, center.y + size.y / 2f, center.z + size.z / 2f); }
        }
    }
}
