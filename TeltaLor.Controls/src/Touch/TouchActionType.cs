namespace TeltaLor.Controls.Touch
{
	/// <summary>
	/// What a finger or pointer did, as the platform's touch effect reports it.
	/// </summary>
	public enum TouchActionType
	{
		Entered,
		Pressed,
		Moved,
		Released,
		Exited,
		Cancelled
	}
}
