namespace RenderHeads.Media.AVProVideo
{
    /// <summary>
    /// None is 0, so an unset field means no packed alpha.
    /// </summary>
    public enum AlphaPacking
    {
        None = 0,
        TopBottom = 1,
        LeftRight = 2,
    };

	/// <summary>
	/// Landscape is 0 and therefore the default value.
	/// </summary>
	public enum Orientation
	{
		Landscape = 0,
		LandscapeFlipped = 1,		
		Portrait = 2,
		PortraitFlipped = 3,
	};

	/// <summary>
	/// Method to apply when the video component is setup in stereo mode rather than mono/2d 
	/// </summary>
	public enum StereoPacking
	{
		None = 0,
		TopBottom = 1,
		LeftRight = 2,
		CustomUV = 3,
	};
}
