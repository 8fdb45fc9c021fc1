namespace CompilerGenerated
{
	/// <summary>
	/// A call with no arguments and no result, as AeroBomb hands LevelGame.Clear on.
	/// </summary>
	public delegate void ClearCallback();
}
