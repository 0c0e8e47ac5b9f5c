using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A map is its size, the blocks as runs of block indexes (0 for empty), then the object records;
/// all of it compressed with CLZF2.
/// </summary>
public static class MapSaver {
	public static byte[] Export(BlockSet blockSet, Map map) {
		var indexes = new Dictionary<Block, int>();
		for (int i = 0; i < blockSet.Count; i++)
			indexes[blockSet.GetBlock(i)] = i + 1;

		Vector3i size = Vector3i.zero;
		foreach (Chunk chunk in map.grid.chunks)
			size = Vector3i.Max(size, (chunk.position + Vector3i.one).Mul(Chunk.SIZE));

		using (var stream = new MemoryStream()) {
			using (var writer = new BinaryWriter(stream)) {
				writer.Write(size.x);
				writer.Write(size.y);
				writer.Write(size.z);
				int run = 0;
				int current = 0;
				for (int x = 0; x < size.x; x++)
					for (int y = 0; y < size.y; y++)
						for (int z = 0; z < size.z; z++) {
							Block block = map.GetBlock(x, y, z);
							int index = block == null ? 0 : indexes[block];
							if (index != current && run > 0) {
								writer.Write(run);
								writer.Write((short)current);
								run = 0;
							}
							current = index;
							run++;
						}
				writer.Write(run);
				writer.Write((short)current);
				WriteObject(writer);
			}
			return CLZF2.Compress(stream.ToArray());
		}
	}

	/// <summary>
	/// The object count, then type, position x y z and rotation of each; none while no
	/// MapObjectController is alive.
	/// </summary>
	public static void WriteObject(BinaryWriter writer) {
		MapObjectController controller = MapObjectController.inst;
		if (controller == null) {
			writer.Write(0);
			return;
		}
		writer.Write(controller.objectList.Count);
		foreach (MapObject mo in controller.objectList) {
			writer.Write(mo.type);
			writer.Write(mo.position.x);
			writer.Write(mo.position.y);
			writer.Write(mo.position.z);
			writer.Write(mo.rotation);
		}
	}
}
