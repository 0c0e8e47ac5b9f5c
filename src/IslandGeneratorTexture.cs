using System;
using UnityEngine;

[Serializable]
public class IslandNoise {
	public Vector2 offset;
	public float scale = 0.02f;

	public float Get(float x, float y) {
		return Mathf.PerlinNoise(offset.x + x * scale, offset.y + y * scale);
	}
}

/// <summary>
/// An island of size x size columns on a sea floor; column heights come from the noise, which
/// falls off towards the edges. The preview shows the same island on PREVIEW x PREVIEW pixels.
/// </summary>
[Serializable]
public class Island {
	public const int PREVIEW = 200;
	public IslandNoise noise = new IslandNoise();
	public int size = 24;
	public int height = Chunk.SIZE;

	/// <summary>
	/// The column's top at a preview pixel; 0 is sea.
	/// </summary>
	public int Top(float px, float py) {
		float half = PREVIEW / 2f;
		float edge = 1 - Vector2.Distance(new Vector2(px, py), new Vector2(half, half)) / half;
		return Mathf.FloorToInt(Mathf.Clamp(noise.Get(px, py) * edge * 1.6f, 0, 0.99f) * height);
	}

	/// <summary>
	/// Fills the map (blocks 0 top, 1 below, 2 sea floor) and keeps its export for the room.
	/// </summary>
	public void Generate(Map map) {
		BlockSet blocks = BlockSet.instance;
		map.Clear();
		for (int x = 0; x < size; x++)
			for (int z = 0; z < size; z++) {
				map.SetBlock(blocks.GetBlock(2), new Vector3i(x, 0, z));
				int top = Top(x * PREVIEW / (float)size, z * PREVIEW / (float)size);
				for (int y = 1; y <= top; y++)
					map.SetBlock(blocks.GetBlock(y == top ? 0 : 1), new Vector3i(x, y, z));
			}
		PhotonController.instance.mapFromString = Convert.ToBase64String(MapSaver.Export(blocks, map));
	}
}

public class IslandGeneratorTexture : MonoBehaviour {
	public static IslandGeneratorTexture inst;
	public Island island = new Island();

	void Awake() {
		inst = this;
	}

	void Start() {
		UpdatePreview();
	}

	public void UpdatePreview() {
		Texture2D texture = new Texture2D(Island.PREVIEW, Island.PREVIEW);
		texture.name = "Island " + island.noise.offset + " x" + island.noise.scale;
		for (int x = 0; x < Island.PREVIEW; x++)
			for (int y = 0; y < Island.PREVIEW; y++) {
				int top = island.Top(x, y);
				texture.SetPixel(x, y, top == 0 ? new Color(0.2f, 0.4f, 0.9f) : new Color(0.2f, 0.3f + 0.08f * top, 0.1f));
			}
		texture.Apply();
		Ngui.inst.CreateRoomPanel.Texture = texture;
	}
}
