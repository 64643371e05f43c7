using System;
using Xamarin.Forms;

namespace TeltaLor.Controls.Touch
{
	/// <summary>
	/// One touch report: Id tells fingers apart, Location is in view units relative to the element.
	/// </summary>
	public class TouchActionEventArgs : EventArgs
	{
		public TouchActionEventArgs(long id, TouchActionType type, Point location, bool isInContact)
		{
			Id = id;
			Type = type;
			Location = location;
			IsInContact = isInContact;
		}

		public long Id { get; }
		public TouchActionType Type { get; }
		public Point Location { get; }
		public bool IsInContact { get; }
	}
}
