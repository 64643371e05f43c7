using System;
using Xamarin.Forms;

namespace TeltaLor.Controls.Touch
{
	/// <summary>
	/// Routes to the platform effect "TeltaLor.TouchEffect", which reports every touch on the element
	/// through OnTouchAction. With Capture, a touch keeps reporting to the element that it began on.
	/// </summary>
	public class TouchEffect : RoutingEffect
	{
		public TouchEffect() : base("TeltaLor.TouchEffect")
		{
		}

		public event EventHandler<TouchActionEventArgs> TouchAction;

		public bool Capture { get; set; }

		/// <summary>
		/// Called by the platform effect (or anything standing in for it) to raise TouchAction with
		/// the touched element as sender.
		/// </summary>
		public void OnTouchAction(Element element, TouchActionEventArgs args)
		{
			TouchAction?.Invoke(element, args);
		}
	}
}
