using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	/// <summary>
	/// This interface should be implemented by any media type which supports subtitles.
	/// Currently only SRT format is supported.
	/// </summary>
	public interface IMediaSubtitles
	{
		bool LoadSubtitlesSRT(string data);

		int GetSubtitleIndex();
		string GetSubtitleText();
	}
}
