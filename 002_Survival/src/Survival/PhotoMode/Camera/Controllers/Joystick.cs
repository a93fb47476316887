/*
 * Six camera input axes, each reporting every Set value to one replaceable callback, which does
 * nothing until SetFeedback is called.
 */
using System;
using Acme.Joys;

namespace Survival.PhotoMode.Camera.Controllers
{
	public class AxisActive : Axis
	{
		private Action<float> _feedback = f=>{};

		public void SetFeedback(Action<float> feedback)
		{
			_feedback = feedback;
		}
		
		/// <summary>
		/// Hides Axis.Set rather than overriding it, so only calls made through an AxisActive
		/// reference reach the callback.
		/// </summary>
		public new void Set(float value)
		{
			base.Set(value);
			_feedback(value);
		}
	}
	
	public class Joystick
	{
		public AxisActive Straight = new AxisActive();
		public AxisActive Sideways = new AxisActive();
		public AxisActive UpDown = new AxisActive();
		public AxisActive Pitch = new AxisActive();
		public AxisActive Yaw = new AxisActive();
		public AxisActive Roll = new AxisActive();
	}
}
