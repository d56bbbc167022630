/// <summary>
/// Holds the registered loaders: the launch loader and one loader per scene.
/// </summary>
public class WSceneLoaderManager : WManager
{
}
