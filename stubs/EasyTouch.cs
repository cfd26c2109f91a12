// stand-in for EasyTouch's joystick (not its code): what it sends with On_JoystickMove and its kin
public class MovingJoystick
{
	public UnityEngine.Vector2 joystickAxis;
	public UnityEngine.Vector2 joystickValue;
}
