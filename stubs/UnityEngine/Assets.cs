// Stands in for UnityEngine's asset classes (Sprite, Texture, Texture2D, Material, AnimationClip, Mesh) and UnityEngine.Video.VideoClip: data holders, blank unless a builder fills them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; } = 100;
        public int height { get; set; } = 100;
    }

    public sealed class Texture2D : Texture
    {
        public static Texture2D blackTexture { get; } = new Texture2D { name = "Black", width = 4, height = 4 };
    }

    // A picture cut from a texture; rect in pixels, 100 pixels to a world unit.
    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; } = new Rect(0f, 0f, 100f, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public void SetInt(string name, int value)
        {
            ints[name] = value;
        }
    }

    // An animation clip with a length in seconds (blank: 0; a resource file gives it as {"length": …}); sampling has nothing to draw.
    public sealed class AnimationClip : Object
    {
        public float length;

        public void SampleAnimation(GameObject go, float time)
        {
        }
    }

    public struct BoneWeight
    {
        public float weight0 { get; set; }
        public float weight1 { get; set; }
        public float weight2 { get; set; }
        public float weight3 { get; set; }
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public int boneIndex2 { get; set; }
        public int boneIndex3 { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public int vertexCount { get { return vertices.Length; } }

        public void RecalculateBounds()
        {
        }

        public void RecalculateNormals()
        {
            normals = new Vector3[vertices.Length];
        }
    }
}

namespace UnityEngine.Video
{
    // A video: its frame count and rate (blank: no frames, 30 a second) and picture size.
    public sealed class VideoClip : Object
    {
        public ulong frameCount { get; set; }
        public double frameRate { get; set; } = 30;
        public uint width { get; set; } = 1920;
        public uint height { get; set; } = 1080;
    }
}
