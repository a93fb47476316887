/*
 * Base asset exposing a serialized spreadsheet-downloader string and an overridable Clear hook
 * that does nothing by default.
 */
using UnityEngine;

namespace Survival.Models
{
	public class DownloadableScriptableObject : ScriptableObject
	{
		[SerializeField] string _spreadSheetDownloader;

		public string SpreadSheetDownloader => _spreadSheetDownloader;

		public virtual void Clear()
		{
		}
	}
}
