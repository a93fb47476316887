/*
 * Turns joystick feedback into edits of a shared CameraData: Pitch changes the shoulder distance,
 * UpDown the x angle and Sideways the y angle.
 */
using UnityEngine;

namespace Survival.PhotoMode.Camera.Controllers
{
	public class SphereMove
	{
		private const int MAX_RADIUS = 30;
		
		private Joystick _joystick;
		private CameraData _data;

		public SphereMove(Joystick joystick, CameraData data)
		{
			_joystick = joystick;
			_data = data;
			
			Initialize();
		}

		private void Initialize()
		{
			_joystick.Sideways.SetFeedback(Sideways);
			_joystick.UpDown.SetFeedback(UpDown);
			_joystick.Pitch.SetFeedback(Pitch);
		}

		private void Pitch(float x)
		{
			// The shoulder stays within [-30, -1], so -6 plus -30 clamps to -30.
			float newX = _data.Shoulder + x;
			if (newX > -1) newX = -1;
			if (newX < -MAX_RADIUS) newX = -MAX_RADIUS;

			_data.Shoulder = newX;
			CorrectAngle(newX);

		}
		
		private void UpDown(float x)
		{
			Vector3 euler = _data.Rotation.eulerAngles;
			float newX = euler.x + x;

			if (newX < 2) newX = 2;
			if (newX > 90f) newX = 90;
				
			// Rotation is a field, so assigning eulerAngles on it updates the stored quaternion in
			// place.
			_data.Rotation.eulerAngles = new Vector3(newX, euler.y, euler.z);
			CorrectAngle(_data.Shoulder);
		}
		
		private void Sideways(float y)
		{
			Vector3 euler = _data.Rotation.eulerAngles;
			
			_data.Rotation.eulerAngles = new Vector3(euler.x, euler.y - y, euler.z);
		}
		
		private void CorrectAngle(float shoulder)
		{
			var euler = _data.Rotation.eulerAngles;
			// When the shoulder is in (-5, -1], the minimum x angle is 3 * shoulder + 17: 14
			// degrees at -1 and 5 degrees at -4.
			var maxAngle = 3 * shoulder + 17;

			if (shoulder <= - 1 && shoulder > -5 && euler.x < maxAngle)
			{
				_data.Rotation.eulerAngles = new Vector3(maxAngle, euler.y, euler.z);
			}
		}
	}
}
