namespace telnorix.Base.Interfaces
{
    /// <summary>
    /// Providers pathes to common ressources definition (Images, Icons, Configuration, etc.)
    /// </summary>
    public interface IResourcesPathProvider
    {
        string ImagesResourcesPath { get; }
        string IconsResourcesPath { get; }
        string ConfigResourcesPath { get; }
    }
}
