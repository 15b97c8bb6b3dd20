/*
 * Captures the screen as a Texture2D or a PNG file in one of three ways, chosen by CaptureMethod:
 * Unity's built-in screenshot, ReadPixels from the current frame, or rendering the cameras into a
 * RenderTexture and reading that back. SaveScreenshot dispatches on the method. Its synchronous
 * paths call GetScreenshot, encode to PNG, write the file and destroy the texture, while its
 * asynchronous paths are coroutines that first wait for the end of the frame.
 * SaveAspectedScreenshot and the GetPartialScreenshot overloads crop either a centred area of a
 * given aspect ratio or an explicit rect. Textures returned by the Get methods belong to the
 * caller, who must destroy them.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

namespace ELNOVO.util
{
	public class ScreenCapture : MonoBehaviour {

		public static ScreenCapture Inst = null;

		/// <summary>
		/// Suffix for temporary file names. It is static, so all instances share it, and it is
		/// never reset.
		/// </summary>
		private static int tempFileCount = 0;

		// Use this for initialization
		void Awake () {
			Inst = this;
		}

		/// <summary>
		/// Any method not matched earlier, RenderToTex_Synch included, falls through to the final
		/// branch, which uses RenderToTex_Synch.
		/// </summary>
		public void SaveScreenshot(CaptureMethod method, string filePath)
		{
			if (method == CaptureMethod.AppCapture) {
				// Unity writes this file itself once the frame is rendered, so it may not exist
				// yet when this method returns.
				UnityEngine.ScreenCapture.CaptureScreenshot (filePath);

			}else if (method == CaptureMethod.AppCapture_Synch) {

				Texture2D screenShot = GetScreenshot(CaptureMethod.AppCapture_Synch);
				byte[] bytes = UnityEngine.ImageConversion.EncodeToPNG(screenShot);
				System.IO.File.WriteAllBytes(filePath, bytes);
				// These synchronous paths own the texture, so it is destroyed only after its bytes
				// are on disk.
				DestroyObject(screenShot);
			
			}else if (method == CaptureMethod.ReadPixels_Asynch) {
				// The file is written in a later frame, after this method has returned.
				StartCoroutine (SaveScreenshot_ReadPixelsAsynch (filePath));

			}else if (method == CaptureMethod.ReadPixels_Synch) {

				Texture2D screenShot = GetScreenshot(CaptureMethod.ReadPixels_Synch);
				byte[] bytes = UnityEngine.ImageConversion.EncodeToPNG(screenShot);
				System.IO.File.WriteAllBytes(filePath, bytes);
				DestroyObject(screenShot);

			}else if (method == CaptureMethod.RenderToTex_Asynch) {
				StartCoroutine (SaveScreenshot_RenderToTexAsynch (filePath));

			}else{
				Texture2D screenShot = GetScreenshot(CaptureMethod.RenderToTex_Synch);
				byte[] bytes = UnityEngine.ImageConversion.EncodeToPNG(screenShot);
				System.IO.File.WriteAllBytes(filePath, bytes);
				DestroyObject(screenShot);
			}
		}

		IEnumerator SaveScreenshot_ReadPixelsAsynch(string filePath) 
		{
			// Waiting until the frame has finished rendering makes ReadPixels see the completed
			// image, not a partly drawn one.
			yield return new WaitForEndOfFrame ();

			Texture2D screenShot = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
			screenShot.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);

			// Waits one frame between reading pixels and PNG encoding, so the work is spread over
			// two frames.
			yield return 0;


			byte[] bytes = UnityEngine.ImageConversion.EncodeToPNG(screenShot);
			System.IO.File.WriteAllBytes(filePath, bytes);
			DestroyObject (screenShot);
		}

		IEnumerator SaveScreenshot_RenderToTexAsynch(string filePath)
		{
			yield return new WaitForEndOfFrame ();

			RenderTexture rt = new RenderTexture (Screen.width, Screen.height, 24);
			Texture2D screenShot = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);

			// All cameras render into the same texture in Camera.allCameras order, so later
			// cameras draw over earlier ones. Each target is reset to null so the camera draws to
			// the screen again.
			foreach (Camera cam in Camera.allCameras) {
				cam.targetTexture = rt;
				cam.Render ();
				cam.targetTexture = null;
			}

			// ReadPixels reads from RenderTexture.active, so rt must be active here and
			// deactivated before it is destroyed.
			RenderTexture.active = rt;
			screenShot.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
			if (Camera.main != null) Camera.main.targetTexture = null;
			RenderTexture.active = null;
			Destroy (rt);

			yield return 0;


			byte[] bytes = UnityEngine.ImageConversion.EncodeToPNG(screenShot);
			System.IO.File.WriteAllBytes(filePath, bytes);
			DestroyObject (screenShot);
		}

		/// <summary>
		/// Only ReadPixels_Synch and RenderToTex_Synch are handled; any other method writes
		/// nothing.
		/// </summary>
		public void SaveAspectedScreenshot(CaptureMethod method, string filePath, float _aspectRatio, Camera[] _targetCams = null)
		{
			if (method == CaptureMethod.ReadPixels_Synch) {

				Texture2D screenShot = GetPartialScreenshot (CaptureMethod.ReadPixels_Synch, _aspectRatio, _targetCams);
				byte[] bytes = UnityEngine.ImageConversion.EncodeToPNG(screenShot);
				System.IO.File.WriteAllBytes(filePath, bytes);
				DestroyObject(screenShot);

			}else if (method == CaptureMethod.RenderToTex_Synch) {

				Texture2D screenShot = GetPartialScreenshot (CaptureMethod.RenderToTex_Synch, _aspectRatio, _targetCams);
				byte[] bytes = UnityEngine.ImageConversion.EncodeToPNG(screenShot);
				System.IO.File.WriteAllBytes(filePath, bytes);
				DestroyObject(screenShot);

			}
		}

		/// <summary>
		/// Returns null for any method other than the three synchronous ones.
		/// </summary>
		public Texture2D GetScreenshot(CaptureMethod method)
		{
			if (method == CaptureMethod.AppCapture_Synch) {
				// Builds a unique temp path from the app's temporary cache folder and the counter.
				string tempName = Application.temporaryCachePath + "/screenshotBuffer" + tempFileCount + ".png";
				// Incremented so each call writes to a different file name.
				tempFileCount++;
				UnityEngine.ScreenCapture.CaptureScreenshot (tempName);
				WWW tempWWW = new WWW ("file://" + tempName.Replace (Path.DirectorySeparatorChar.ToString (), "/"));
				Texture2D screenShot = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
				// Waits in place until the load is done, because the texture can only be filled
				// after that.
				while (!tempWWW.isDone) {
				}
				tempWWW.LoadImageIntoTexture (screenShot);
				// Deletes the temporary file once its pixels are in the texture.
				File.Delete (tempName);
				screenShot.Apply ();
				return screenShot;

			}else if (method == CaptureMethod.ReadPixels_Synch) {
				Texture2D screenShot = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
				screenShot.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
				// ReadPixels fills only the CPU-side copy; Apply uploads it so the texture can be
				// drawn.
				screenShot.Apply ();
				return screenShot;

			}else if (method == CaptureMethod.RenderToTex_Synch) {
				RenderTexture rt = new RenderTexture (Screen.width, Screen.height, 24);
				Texture2D screenShot = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);

				foreach (Camera cam in Camera.allCameras) {
					cam.targetTexture = rt;
					cam.Render ();
					cam.targetTexture = null;
				}

				RenderTexture.active = rt;
				screenShot.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
				if (Camera.main != null) Camera.main.targetTexture = null;
				RenderTexture.active = null;
				Destroy (rt);

				screenShot.Apply ();
				return screenShot;
			}

			return null;
		}

		public Texture2D GetPartialScreenshot(CaptureMethod method, float _aspectRatio, Camera[] _targetCams = null)
		{
			// Crops to a centred area of the requested aspect ratio. For a wider screen of
			// 1920x1080 (about 1.78) and a ratio of 1.5, width = (int)(1080*1.5) = 1620 and x =
			// 150. For a taller screen of 1080x1920 and a ratio of 0.75, height = 1440 and y =
			// 240. With equal aspects the full screen is kept.
			float screenAspect = (float)Screen.width / (float)Screen.height;
			Rect aspectArea = new Rect (0, 0, Screen.width, Screen.height);

			if (screenAspect > _aspectRatio) {
				int areaWidth = (int)(Screen.height * _aspectRatio);
				// Keeps the leftover margin even so the area centres on a whole pixel. With a
				// width of 1921, 1921-1620 = 301 is odd, so the width becomes 1619 and x = 151.
				if (((Screen.width - areaWidth) % 2) == 1) {
					areaWidth -= 1;
				}
				aspectArea.x = (Screen.width - areaWidth) / 2;
				aspectArea.width = areaWidth;

			}else if (screenAspect < _aspectRatio) {
				int areaHeight = (int)(Screen.width / _aspectRatio);
				if (((Screen.height - areaHeight) % 2) == 1) {
					areaHeight -= 1;
				}
				aspectArea.y = (Screen.height - areaHeight) / 2;
				aspectArea.height = areaHeight;
			}

			if (method == CaptureMethod.ReadPixels_Synch) {
				Texture2D screenShot = new Texture2D ((int)aspectArea.width, (int)aspectArea.height, TextureFormat.RGB24, false);
				screenShot.ReadPixels (aspectArea, 0, 0);
				screenShot.Apply ();
				return screenShot;

			}else if (method == CaptureMethod.RenderToTex_Synch) {
				// The render texture is full screen size; the crop happens only in ReadPixels,
				// through aspectArea.
				RenderTexture rt = new RenderTexture (Screen.width, Screen.height, 24);
				Texture2D screenShot = new Texture2D ((int)aspectArea.width, (int)aspectArea.height, TextureFormat.RGB24, false);

				// A null array renders every camera; otherwise only the given cameras render, in
				// array order, each drawing over the ones before it.
				if (_targetCams != null) {
					foreach (Camera cam in _targetCams) {
						cam.targetTexture = rt;
						cam.Render ();
						cam.targetTexture = null;
					}
				} else {
					foreach (Camera cam in Camera.allCameras) {
						cam.targetTexture = rt;
						cam.Render ();
						cam.targetTexture = null;
					}
				}

				RenderTexture.active = rt;
				screenShot.ReadPixels (aspectArea, 0, 0);
				if (Camera.main != null) Camera.main.targetTexture = null;
				RenderTexture.active = null;
				Destroy (rt);

				screenShot.Apply ();
				return screenShot;
			}

			return null;
		}

		/// <summary>
		/// The rect is in screen pixels and sets the texture size directly, with no aspect
		/// adjustment.
		/// </summary>
		public Texture2D GetPartialScreenshot(CaptureMethod method, Rect _areaToCapture, Camera[] _targetCams = null)
		{
			if (method == CaptureMethod.ReadPixels_Synch) {
				Texture2D screenShot = new Texture2D ((int)_areaToCapture.width, (int)_areaToCapture.height, TextureFormat.RGB24, false);
				screenShot.ReadPixels ( _areaToCapture, 0, 0);
				screenShot.Apply ();
				return screenShot;

			}else if (method == CaptureMethod.RenderToTex_Synch) {
				RenderTexture rt = new RenderTexture (Screen.width, Screen.height, 24);
				Texture2D screenShot = new Texture2D ((int)_areaToCapture.width, (int)_areaToCapture.height, TextureFormat.RGB24, false);

				if (_targetCams != null) {
					foreach (Camera cam in _targetCams) {
						cam.targetTexture = rt;
						cam.Render ();
						cam.targetTexture = null;
					}
				} else {
					foreach (Camera cam in Camera.allCameras) {
						cam.targetTexture = rt;
						cam.Render ();
						cam.targetTexture = null;
					}
				}

				RenderTexture.active = rt;
				screenShot.ReadPixels ( _areaToCapture, 0, 0);
				RenderTexture.active = null;
				Destroy (rt);

				screenShot.Apply ();

				return screenShot;
			}

			return null;
		}
	}
}
