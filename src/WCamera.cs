/// <summary>
/// Base of the cameras a scene owns; the scene ticks them and destroys them when it is cleaned.
/// </summary>
public abstract class WCamera : WLogic
{
}
