/// <summary>
/// Releases loads made through the asset manager.
/// </summary>
public class CAssetLoader
{
	private static CAssetLoader s_instance = new CAssetLoader();

	public static CAssetLoader Singleton
	{
		get { return s_instance; }
	}

	public void Unload(CLoadedAsset loadedAsset)
	{
		loadedAsset.Unload();
	}
}
