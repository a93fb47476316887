/*
 * Saves textures as JPG (quality 95) or PNG files and loads image files back as sprites. Save
 * returns the written path, or an empty string after logging any failure.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Survival.PhotoMode.Helper
{
	public class FileTexture : MonoBehaviour
	{
		private const string _fileFormat = "raft_{0}";

		public static string SaveToJpg(Texture2D texture, string name = "", string path = "")
		{
			var bytes = texture.EncodeToJPG(95);
			return Save(bytes, "jpg", name, path);
		}

		public static string SaveToPng(Texture2D texture, string name = "", string path = "")
		{
			var bytes = texture.EncodeToPNG();
			return Save(bytes, "png", name, path);
		}
		
		private static string Save(byte[] bytes, string extension, string name = "", string path = "")
		{
			try
			{
				var file = GetFileName(extension, name, path);
				File.WriteAllBytes(file, bytes);
				return file;
			}
			catch (Exception e)
			{
				Debug.LogErrorFormat("[FileTexture]| Save \n{0}", e.Message);
				return string.Empty;
			}
		}

		/// <summary>
		/// Runs as a coroutine on this component, so its game object must be active.
		/// </summary>
		public void LoadImage(string file, Action<Sprite> onLoad)
		{
			StartCoroutine(LoadImages(file, onLoad));
		}

		public static void DeleteFile(string file)
		{
			if (File.Exists(file))
				File.Delete(file);
		}

		static IEnumerator LoadImages (string file, Action<Sprite> onLoad) {
			var www = new WWW("file://" + file);
			yield return www;

			var texture = www.texture;
			// The sprite spans the whole texture and has a centred pivot.
			var newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);

			onLoad(newSprite);
		}

		private static string GetFileName(string extension, string name = "", string path = "")
		{
			// An empty name becomes raft_ followed by the local time to the second, so two unnamed
			// saves in the same second share a path and the later one overwrites the first. An
			// empty path means Application.persistentDataPath.
			var n = name == string.Empty ? string.Format(_fileFormat, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")) : name;
			var p = path == string.Empty ? Application.persistentDataPath : path;

			return string.Format("{0}/{1}.{2}", p, n, extension);
		}
	}
}
