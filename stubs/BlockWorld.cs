// Stand-in for the block-world (voxel) engine: blocks, block sets, a chunked map and a real ray
// march through its blocks. Lighting (MapLightComputer, SunLightmap) and mesh building
// (RuntimeBuilder) belong to its renderer and are plain here.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Block
{
    public string name;
    public override string ToString() { return name; }
}

public class BlockSet : MonoBehaviour
{
    public static BlockSet instance;
    public Block[] blocks = new Block[0];

    void Awake() { if (!instance) instance = this; }
    public int Count { get { return blocks.Length; } }
    public Block GetBlock(int index) { return index >= 0 && index < blocks.Length ? blocks[index] : null; }
}

public static class BlockSetHelper
{
    static readonly Dictionary<Block, Texture2D> icons = new Dictionary<Block, Texture2D>();

    /// <summary>A blank placeholder icon, one per block.</summary>
    public static Texture2D GetBlockIcon(Block block)
    {
        Texture2D icon;
        if (!icons.TryGetValue(block, out icon)) icons[block] = icon = new Texture2D(16, 16) { name = block.name + " icon" };
        return icon;
    }
}

public struct Vector3i
{
    public int x, y, z;
    public Vector3i(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3i zero { get { return new Vector3i(0, 0, 0); } }
    public static Vector3i one { get { return new Vector3i(1, 1, 1); } }
    public static Vector3i Max(Vector3i a, Vector3i b) { return new Vector3i(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
    public Vector3i Mul(int d) { return new Vector3i(x * d, y * d, z * d); }
    public static Vector3i operator +(Vector3i a, Vector3i b) { return new Vector3i(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3i operator /(Vector3i a, int d) { return new Vector3i(a.x / d, a.y / d, a.z / d); }
    public static implicit operator Vector3(Vector3i v) { return new Vector3(v.x, v.y, v.z); }
    public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
}

public class Chunk
{
    public const int SIZE = 8;
    public Vector3i position;
    internal readonly Block[] blocks = new Block[SIZE * SIZE * SIZE];
}

public class ChunkGrid
{
    internal readonly Dictionary<Vector3i, Chunk> byPosition = new Dictionary<Vector3i, Chunk>();
    public IEnumerable<Chunk> chunks { get { return byPosition.Values; } }
}

/// <summary>Block (x, y, z) fills the unit cube from that corner; negative coordinates hold nothing.</summary>
public class Map : MonoBehaviour
{
    public static Map instance;
    public readonly ChunkGrid grid = new ChunkGrid();

    void Awake() { if (!instance) instance = this; }

    Chunk GetChunk(int x, int y, int z, bool create)
    {
        if (x < 0 || y < 0 || z < 0) return null;
        var position = new Vector3i(x / Chunk.SIZE, y / Chunk.SIZE, z / Chunk.SIZE);
        Chunk chunk;
        if (!grid.byPosition.TryGetValue(position, out chunk) && create)
            grid.byPosition[position] = chunk = new Chunk { position = position };
        return chunk;
    }

    static int Index(int x, int y, int z) { return ((x % Chunk.SIZE) * Chunk.SIZE + y % Chunk.SIZE) * Chunk.SIZE + z % Chunk.SIZE; }

    public Block GetBlock(int x, int y, int z)
    {
        Chunk chunk = GetChunk(x, y, z, false);
        return chunk == null ? null : chunk.blocks[Index(x, y, z)];
    }

    public Block GetBlock(Vector3i pos) { return GetBlock(pos.x, pos.y, pos.z); }

    public void SetBlock(Block block, Vector3i pos)
    {
        Chunk chunk = GetChunk(pos.x, pos.y, pos.z, block != null);
        if (chunk != null) chunk.blocks[Index(pos.x, pos.y, pos.z)] = block;
    }

    /// <summary>The highest filled y of the column, or -1.</summary>
    public int GetMaxY(int x, int z)
    {
        int top = -1;
        foreach (Chunk chunk in grid.chunks)
            if (chunk.position.x == x / Chunk.SIZE && chunk.position.z == z / Chunk.SIZE)
                top = Math.Max(top, chunk.position.y * Chunk.SIZE + Chunk.SIZE - 1);
        while (top >= 0 && GetBlock(x, top, z) == null) top--;
        return top;
    }

    public void Clear() { grid.byPosition.Clear(); }
}

public static class MapRayIntersection
{
    /// <summary>Marches the ray cell by cell; on a hit, distance becomes the distance to the hit face.</summary>
    public static bool Raycast(Map map, Ray ray, ref float distance)
    {
        Vector3 o = ray.origin, d = ray.direction;
        int[] cell = { Mathf.FloorToInt(o.x), Mathf.FloorToInt(o.y), Mathf.FloorToInt(o.z) };
        float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, next = new float[3], delta = new float[3];
        int[] step = new int[3];
        for (int i = 0; i < 3; i++)
        {
            step[i] = Math.Sign(dir[i]);
            delta[i] = dir[i] == 0 ? float.MaxValue : Math.Abs(1 / dir[i]);
            next[i] = dir[i] == 0 ? float.MaxValue : ((dir[i] > 0 ? cell[i] + 1 : cell[i]) - origin[i]) / dir[i];
        }
        float t = 0;
        while (t <= distance)
        {
            if (map.GetBlock(cell[0], cell[1], cell[2]) != null)
            {
                distance = t;
                return true;
            }
            int axis = next[0] < next[1] ? (next[0] < next[2] ? 0 : 2) : (next[1] < next[2] ? 1 : 2);
            t = next[axis];
            next[axis] += delta[axis];
            cell[axis] += step[axis];
        }
        return false;
    }
}

public class SunLightmap : MonoBehaviour
{
    public static SunLightmap instance;
    void Awake() { if (!instance) instance = this; }
}

public static class MapLightComputer
{
    /// <summary>Plain: the renderer's lighting is not computed.</summary>
    public static void ComputeSunLight(SunLightmap lightmap, Map map) { }
}

/// <summary>Plain: the renderer's mesh builder.</summary>
public class RuntimeBuilder : MonoBehaviour
{
}
