/*
 * Captures the main camera as JPG bytes and turns such bytes back into a texture.
 */
using UnityEngine;

public class ScreenShot : MonoBehaviour {

	 static Texture2D result = new Texture2D( Screen.width, Screen.height, TextureFormat.ARGB32, false);
	 static Texture2D tex = new Texture2D( Screen.width, Screen.height, TextureFormat.ARGB32, false);

	 public static byte[] GetScreenshot() {
		 
		 result.Resize(Screen.width, Screen.height);
		
		 // Renders the main camera into a temporary texture with a 24-bit depth buffer, then reads
		 // that texture into result.
		 RenderTexture rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
		 RenderTexture.active = rt;
		 Camera.main.targetTexture = rt;
		 Camera.main.Render();
		 Camera.main.targetTexture = null;
		
		 result.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
		 result.Apply();
		 // Scaled to a 500 by 500 size before encoding, so the output size does not depend on
		 // screen resolution.
		 TextureScale.Point(result, 500, 500);
		 Debug.Log("Testure height 2 "+ result.height);
		 
		 // Clears the active render target before the temporary texture is released.
		 RenderTexture.active = null;
		 RenderTexture.ReleaseTemporary(rt);
		 
		 byte[] b = result.EncodeToJPG();
		 Debug.Log("bytes "+ b.Length);
		 return b;
	 }
	 
	 public static Texture2D GetScreen(byte[] bytes) {
		 // Makes a new texture on every call; null bytes return a blank screen-sized texture, and
		 // LoadImage otherwise resizes it to the image.
		 tex = new Texture2D( Screen.width, Screen.height, TextureFormat.ARGB32, false);
		 if(bytes == null) {
			 Debug.Log("String is null");
			 return tex;
			 
		 }
		 tex.LoadImage(bytes);
		 
		 return tex;
	 }
}
