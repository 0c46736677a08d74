using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	/// <summary>
	/// This interface should implemented by any media type which wishes to supply images/video to display surfaces.
	/// </summary>
	public interface IMediaProducer
	{
		int GetTextureCount();

		/// <summary>
		/// The default index 0 returns the first texture. Indices stay below GetTextureCount().
		/// </summary>
		Texture GetTexture(int index = 0);

		int GetTextureFrameCount();
		long GetTextureTimeStamp();

		bool RequiresVerticalFlip();
	}
}
