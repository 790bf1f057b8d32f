/// <summary>
/// Static magnet state fields, read and written without any instance.
/// </summary>
public class MagnetController
{
	public static bool isMagnetActive;
	public static float magmetTimer;
	public static bool playerHaveMagnet;
}
