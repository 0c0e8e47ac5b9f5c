/*
 * Decodes a CLZF2-compressed map in order: three int sizes, then run-length block runs filling the
 * map with z varying fastest, then object records of type, position and rotation that replace
 * objects.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads what MapSaver.Export wrote into Map.instance and keeps the object records for
/// GameInitializer.
/// </summary>
public static class MapLoader {
	public static List<MapObject> objects = new List<MapObject>();

	public static void Import(byte[] bytes) {
		Map map = Map.instance;
		map.Clear();
		using (var reader = new BinaryReader(new MemoryStream(CLZF2.Decompress(bytes)))) {
			int sizeX = reader.ReadInt32();
			int sizeY = reader.ReadInt32();
			int sizeZ = reader.ReadInt32();
			int total = sizeX * sizeY * sizeZ;
			for (int i = 0; i < total; ) {
				int run = reader.ReadInt32();
				// Block indices are stored plus one, so a stored 0 becomes -1. GetBlock returns
				// null for that, and the run stays empty.
				Block block = BlockSet.instance.GetBlock(reader.ReadInt16() - 1);
				// With sizes 4, 3 and 5, cell 37 lands at (37/15, 37/5%3, 37%5) = (2, 1, 2).
				for (int end = i + run; i < end; i++)
					if (block != null)
						map.SetBlock(block, new Vector3i(i / (sizeY * sizeZ), i / sizeZ % sizeY, i % sizeZ));
			}

			objects.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++) {
				MapObject mo = new MapObject();
				mo.type = reader.ReadInt32();
				mo.position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
				mo.rotation = reader.ReadInt32();
				objects.Add(mo);
			}
		}
	}
}
