/// <summary>Names of the files the game keeps in its persistent data folder.</summary>
public static class Singleton1_6
{
	/// <summary>The bundles held in persistentDataPath/Bundles, with their versions (kept encrypted).</summary>
	public const string BUNDLE_MANIFEST_FILENAME = "BundleManifest1_6";
}
