/// <summary>
/// Scene loader that inherits GamingSceneLoader's block, effect and audio preloading without
/// changes.
/// </summary>
public class ClassicSceneLoader : GamingSceneLoader
{
    public ClassicSceneLoader() 
    {
    }
}
