/*
 * Declares media error codes and a player's enable, update and render calls.
 */
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	public enum ErrorCode
	{
		None = 0,
		LoadFailed = 100,
		DecodeFailed = 200,
	}

	public interface IMediaPlayer
	{
		void OnEnable();

		void Update();
		void Render();
	}
}
