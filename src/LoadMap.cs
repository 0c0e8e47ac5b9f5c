/*
 * Static helpers that move maps between base64 text, files and the live map. Load and LoadByPath
 * both record the map as base64 in PhotonController.instance.mapFromString and then share
 * LoadMapsOnBytes, which imports, lights and adds a RuntimeBuilder. SaveMapToFile and
 * GetStandartMapsLoad write and read the StandartMaps text, one map per line as name:data;image,
 * into three parallel static lists.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

public class LoadMap : MonoBehaviour
{
    /// <summary>
    /// Entry i of mapName, mapData and mapScreenShot describe the same map; GetStandartMapsLoad
    /// appends without clearing, so calling it twice doubles every entry.
    /// </summary>
    public static List<string> mapName = new List<string>();
    public static List<string> mapData = new List<string>();
    public static List<string> mapScreenShot = new List<string>();

    public static void Load(string base64)
    {
        byte[] bytes = Convert.FromBase64String(base64);

        PhotonController.instance.mapFromString = base64;

        LoadMapsOnBytes(bytes);
    }

    public static void SaveMapToFile(string name, string data,string image)
    {
        File.AppendAllText(@"Assets/Resources/StandartMaps.txt", name + ":" + data + ";" + image + "\n");
    }

    public static void GetStandartMapsLoad()
    {
        var mapsAsset = Resources.Load<TextAsset>("StandartMaps");
        char[] delimiterChars = { ':' };
        char[] delimiterChars1 = { ';' };
        string[] lines = mapsAsset.text.Split('\n');
        Dictionary<string, string> standartMaps = new Dictionary<string, string>();

        foreach (var line in lines)
        {
            if (line != string.Empty)
            {
                var parts = line.Split(delimiterChars);
                // Dictionary.Add throws on a repeated map name, and only the text between the
                // first and second colon is kept as the value.
                standartMaps.Add(parts[0], parts[1]);
            }
        }

        foreach (KeyValuePair<string, string> map in standartMaps)
        {
            if (map.Value != string.Empty)
            {
                var maps = map.Value.Split(delimiterChars1);
                mapName.Add(map.Key);
                mapData.Add(maps[0]);
                mapScreenShot.Add(maps[1]);
            }
        }
    }

    static void LoadMapsOnBytes(byte[] bytes)
    {
        // Import runs first, so the sun-light pass and the RuntimeBuilder act on Map.instance as
        // it stands after the import.
        MapLoader.Import(bytes);

        var map = Map.instance;
        MapLightComputer.ComputeSunLight(SunLightmap.instance, map);
		map.gameObject.AddComponent<RuntimeBuilder>();
    }

    public static void LoadByPath(string path)
    {
        byte[] bytes;
        IOUtils.Load(path, out bytes);
        PhotonController.instance.mapFromString = Convert.ToBase64String(bytes);

        LoadMapsOnBytes(bytes);
    }



    public static void SaveMap(string mapName)
    {
        float t1 = Time.realtimeSinceStartup;

        byte[] data = MapSaver.Export(BlockSet.instance, Map.instance);

        float t2 = Time.realtimeSinceStartup;

        Debug.Log("Time1 " + (t2 - t1));

        string newData = Convert.ToBase64String(data);

        Debug.Log("Base64 string length " + newData.Length);

        IOUtils.Save(mapName + ".mapsave", data);

        t2 = Time.realtimeSinceStartup;

        // Logs megabytes, e.g. 3,145,728 bytes gives 3145728 / 1048576 = 3; both logged times
        // count from t1, so the second includes the file save.
        Debug.Log("Size " + data.Length / (1024 * 1024.0f));
        Debug.Log("Time " + (t2 - t1));
    }
}
