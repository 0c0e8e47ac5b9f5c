// Stand-ins for plug-ins and scripts from elsewhere: Unity's standard character scripts (plain:
// they hold the input the game reads), analytics (plain: it prints), a nearest-neighbour texture
// resize, CLZF2 (handed on to System.IO.Compression) and the shop server ArnumServer, a billing
// service that always answers unpaid unless a test's own call makes it answer paid.
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

public class FPSInputController : MonoBehaviour
{
    public static Vector2 mDelta;
    public static Vector2 inputJostic;
}

public class CharacterMotor : MonoBehaviour
{
}

public class BotControlScript : MonoBehaviour
{
}

public class GoogleAnalyticsV3
{
    public static readonly GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();
    public void LogScreen(string title) { Debug.Log("Analytics: screen " + title); }
}

public static class TextureScale
{
    public static void Point(Texture2D texture, int width, int height)
    {
        Color[] source = texture.GetPixels(), target = new Color[width * height];
        int oldWidth = texture.width, oldHeight = texture.height;
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
                target[y * width + x] = source[(y * oldHeight / height) * oldWidth + x * oldWidth / width];
        texture.Resize(width, height);
        texture.SetPixels(target);
    }
}

public static class CLZF2
{
    public static byte[] Compress(byte[] input)
    {
        using (var output = new MemoryStream())
        {
            using (var deflate = new DeflateStream(output, CompressionLevel.Optimal)) deflate.Write(input, 0, input.Length);
            return output.ToArray();
        }
    }

    public static byte[] Decompress(byte[] input)
    {
        using (var output = new MemoryStream())
        {
            using (var deflate = new DeflateStream(new MemoryStream(input), CompressionMode.Decompress)) deflate.CopyTo(output);
            return output.ToArray();
        }
    }
}

public class ArnumServer
{
    public static readonly ArnumServer instance = new ArnumServer();
    internal bool paid;

    public void TryBuyObject(int type, Action onSuccess, Action onFail)
    {
        Debug.Log("Shop: object " + type + (paid ? " paid" : " not paid"));
        if (paid) onSuccess(); else onFail();
    }
}
