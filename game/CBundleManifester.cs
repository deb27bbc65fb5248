/*
 * Keeps a local manifest of asset bundles in step with a list held on the server. LoadVersions
 * reads the encrypted manifest file into m_currentManifestVersionDictionary; when no manifest
 * exists or it fails to load, it first seeds the manifest and the bundle folder from packaged
 * resources. CheckVersions then asks the game server for its list, queues every bundle that is new
 * or has a higher Version, highest Priority first, and CR_ProcessQueue fetches each one. A fetched
 * bundle is installed only if its MD5 matches and its name stays inside both folders, and the
 * manifest is rewritten after every install. m_initialized gates WaitingToUpdateBundle, and two
 * delegates plus a SendMessage callback report status to the rest of the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System;

public class CBundleManifester : MonoBehaviour
{
	/// <summary>
	/// One manifest entry. BundleName keys the dictionary and names the file on disk,
	/// BundleLocation is appended to the server URL, Version decides updates, Priority orders
	/// downloads, and MD5 is the expected lowercase hex digest.
	/// </summary>
	public class BundleDesc
	{
		public string BundleName;
		public int Version;
		public string BundleLocation;
		public int Priority;
		public string MD5;
		
		/// <summary>
		/// Copies every field so that an existing dictionary entry can be updated in place.
		/// </summary>
		public void Copy( BundleDesc bd )
		{
			BundleName = bd.BundleName;
			Version = bd.Version;
			BundleLocation = bd.BundleLocation;
			Priority = bd.Priority;
			MD5 = bd.MD5;
		}								
	}

	public delegate void BundleDownloadStatusDelegate(bool downloadsActive);
	public BundleDownloadStatusDelegate m_downloadsActiveDelegate = null;
	
	public delegate void BundleDownloadProgressDelegate(string filename, float progress);
	public BundleDownloadProgressDelegate m_downloadProgressDelegate = null;

	private static CBundleManifester s_instance;
	/// <summary>
	/// Static, so the callback set through any instance is shared; CheckVersions fires it by name
	/// with SendMessage.
	/// </summary>
	private static GameObject m_callbackGO;
	private static string m_callback;
	
	/// <summary>
	/// These begin with a slash because they are appended directly to
	/// Application.persistentDataPath.
	/// </summary>
	private static string DOWNLOAD_DIR = "/BundleDownloads/";
	private static string BUNDLE_DIR = "/Bundles/";
	private static string RES_BUNDLE_DIR = "Bundles/";
	private string m_currentDownloadBundleName = string.Empty;
	private Queue m_possibleUpdates;
	private WWW m_currentDownload;
	public static string DOWNLOAD_SERVER_URL = IMGameFace.GetSetting( "m_bundleServerURL" );
		
	public Dictionary<string, BundleDesc> m_currentManifestVersionDictionary;
	/// <summary>
	/// Stays false until the server list has been handled; while it is false, WaitingToUpdateBundle
	/// reports every bundle as pending.
	/// </summary>
	public bool m_initialized = false;
	
	public static CBundleManifester Singleton
	{
		get 
		{
			return s_instance;
		}
	}

	/// <summary>
	/// Creates the singleton on a new GameObject only once. Init runs here because it is private
	/// and must come before LoadVersions, which uses the dictionary.
	/// </summary>
	public static void Create()
	{
		if ( s_instance == null )
		{
			GameObject go = new GameObject( "BundleManifest" );
			s_instance = go.AddComponent< CBundleManifester >();
			s_instance.Init();
		}
	}

	public void SetStartCallback( GameObject go, string cb )
	{
		m_callbackGO = go;
		m_callback = cb;
	}

	private void Init()
	{
		m_currentManifestVersionDictionary = new Dictionary<string, BundleDesc>();
		m_possibleUpdates = new Queue();
		m_currentDownload = null;
		m_currentDownloadBundleName = string.Empty;
		
		DontDestroyOnLoad( gameObject );
		
		// set up the download/bundle directories
		DirectoryInfo dirInfo = new DirectoryInfo( Application.persistentDataPath + BUNDLE_DIR );
		if( !dirInfo.Exists )
		{
			dirInfo.Create();
		}
		
		dirInfo = new DirectoryInfo( Application.persistentDataPath + DOWNLOAD_DIR );
		if( !dirInfo.Exists )
		{
			dirInfo.Create();
		}
	}
		
	// If this is the first run, we need to load the version.bytes from the
	// resource version manifest and copy all the bundles to the bundle
	// folder in the documents directory
	private void LoadResourceVersion()
	{
		// The packaged manifest is an object whose "items" array holds the entries, unlike the
		// saved manifest, which is a bare array.
		TextAsset ta = Resources.Load( "PackagedBundlesManifest" ) as TextAsset;
		if( ta == null )
		{
			CIdolDebug.PrintWarning( "Hey Sam, what's up with this? It's as if you checked in something and left the building before having anyone try it. That couldn't be though, could it?" );
			return;
		}
		
		string json = ta.text;
		
		Hashtable hash = MiniJSON.jsonDecode( json ) as Hashtable;
		if( hash == null )
		{
			CIdolDebug.PrintConsole( "Error no hashtable" );
			return;
		}
		
		ArrayList decodedArray = hash["items"] as ArrayList;
		Hashtable ht = null;
		Hashtable ht2 = null;
		ArrayList arr = new ArrayList();
		if( decodedArray == null )
		{
			CIdolDebug.PrintConsole( "Error no arraylist" );
			return;
		}
		
		BundleDesc bundleDesc = null;
		for(int i = 0; i < decodedArray.Count; i++ ) 
		{
			ht = decodedArray[ i ] as Hashtable;
			bundleDesc = EditableDataObjectFactory.CreateObject( typeof( BundleDesc ), ht, null, null, null, -1, -1 ) as BundleDesc;
			if( bundleDesc != null )
			{
				ht2 = new Hashtable();
				// Each entry is re-hashed from the descriptor and added to the output before the
				// file copy is attempted, so the written manifest lists it even if that copy
				// throws.
				EditableDataObjectFactory.HashObject( bundleDesc, ht2 );
				arr.Add( ht2 );
				
				// Resources.Load takes a path without its extension, so "ui.bytes" is loaded as
				// "Bundles/ui" but written out as "ui.bytes" in the persistent bundle folder.
				string name = bundleDesc.BundleName.Replace( ".bytes", string.Empty );
				CIdolDebug.PrintConsole( "getting file " + name );
				try
				{
					TextAsset textFile = Resources.Load( RES_BUNDLE_DIR + name ) as TextAsset;
					File.WriteAllBytes( Application.persistentDataPath + BUNDLE_DIR + bundleDesc.BundleName, textFile.bytes );	
					Resources.UnloadAsset( textFile );
				}
				catch( Exception e )
				{
					if( bundleDesc != null && bundleDesc.BundleName != null )
					{
						CIdolDebug.PrintConsole( "Copy Error " + Application.persistentDataPath + BUNDLE_DIR + bundleDesc.BundleName + "" );
					}
					else
					{
						CIdolDebug.PrintConsole( "Error Bundle is bad... - " + e.Message );
					}
				}
			}
			else
			{
				CIdolDebug.PrintConsole( "No item" );
			}
		}
		
		CIdolDebug.PrintConsole( "Writing Bundle ManifestFile" );
		// Saved as a top-level array, the shape LoadVersions decodes.
		json = MiniJSON.jsonEncode( arr );
		CFileWriter.SaveTextEncrypted( Singleton1_6.BUNDLE_MANIFEST_FILENAME, json );
	}
	
	public void Shutdown()
	{
		Destroy( gameObject );
	}
	
	/// <summary>
	/// resourceVersionReloaded limits recovery to one reseed. A first failure reloads the packaged
	/// manifest and calls back in with true; a second failure goes straight on to CheckVersions
	/// with whatever the dictionary holds.
	/// </summary>
	public void LoadVersions( bool resourceVersionReloaded = false )
	{
		string filename = Singleton1_6.BUNDLE_MANIFEST_FILENAME;
		
		// if file doesn't exist load resource version
		if( !CFileWriter.FileExistsEncrypted( filename ) )
		{
			CIdolDebug.PrintConsole( "Loading bundle Versions" );
			LoadResourceVersion();
		}
		
		try
		{
			string json = CFileWriter.LoadTextEncrypted( filename );
		
			ArrayList decodedArray = null;
			decodedArray = MiniJSON.jsonDecode( json ) as ArrayList;
		
			if( decodedArray == null )
			{
				CIdolDebug.PrintWarningConsole( "Unable to parse Json file: " + filename );
			}
			else 
			{
				// clear the dictionary
				m_currentManifestVersionDictionary.Clear();
				Hashtable hTable = null;
				BundleDesc bdTemp = null;
				for( int i = 0; i < decodedArray.Count; i++ ) 
				{
					hTable = decodedArray[ i ] as Hashtable;
					bdTemp = EditableDataObjectFactory.CreateObject( typeof( BundleDesc ), hTable, null, null, null, -1, -1 ) as BundleDesc;
					if( bdTemp != null )
					{
						// Add throws on a duplicate BundleName, and the catch below handles that
						// like any other load failure.
						m_currentManifestVersionDictionary.Add( bdTemp.BundleName, bdTemp );
					}
				}
			}
		
			StartCoroutine( CheckVersions() );
		}
		catch (Exception e)
		{
			CIdolDebug.PrintError("Exception Caught while loading "+Singleton1_6.BUNDLE_MANIFEST_FILENAME+": "+e);
			if( resourceVersionReloaded )
			{
				StartCoroutine( CheckVersions() );
				return;
			}
			LoadResourceVersion();
			LoadVersions( true );
		}
	}
	
	public IEnumerator CheckVersions()
	{
		// Without a network, the coroutine stops before the callback and m_initialized stays
		// false; the dialog's Retry callback, RetryBundles, starts it again.
		if(IMGameFace.IsNetworkReachable() == false && CUIManager.Singleton != null) {
			// Let the user know that we don't have an internet connection.
			CUIManager.Singleton.EnableDialog("Network Not Found", "We could not find a network connection.", "Retry", new OKPressedCallback(RetryBundles), ModalDialogScript.eModalType.kNone);
			yield break;
		}
		
		WWWForm form = new WWWForm ();

		form.AddField ("versionManifestName", "ManifestVersions");
		form.AddField ("platform", "1");

		string URL = IMGameFace.m_gameServerURL + "GetManifestVersion1_6.php";
		WWW www = IMGameFace.OpenURL(URL, form);
		yield return www;
		
		string json = www.text;
		
		ArrayList decodedArray = null;
		decodedArray = MiniJSON.jsonDecode( json ) as ArrayList;
		
		// m_initialized is still set on this path, so WaitingToUpdateBundle stops reporting every
		// bundle as pending.
		if( decodedArray == null )
		{
			CIdolDebug.PrintWarningConsole( "Unable to parse Json file: " + URL );
			CIdolDebug.PrintConsole( "Response " + www.text );
			// no update this time: the bundles held are the ones to use
			m_initialized = true;
		}
		else 
		{
			Hashtable ht = null;
			
			// potential updates
			List< BundleDesc > updateList = new List< BundleDesc >();
			
			// newly parsed version
			BundleDesc serverBundleDesc = null;
			// the current version in the manifest built when we loaded our files
			BundleDesc bundleDesc = null;
			
			// A server entry is queued when its name is missing locally or its Version is higher;
			// equal or lower versions are ignored, so a bundle is never replaced by an older
			// version.
			for( int i = 0; i < decodedArray.Count; i++ ) 
			{
				ht = decodedArray[ i ] as Hashtable;
				serverBundleDesc = EditableDataObjectFactory.CreateObject( typeof( BundleDesc ), ht, null, null, null, -1, -1 ) as BundleDesc;
				if( serverBundleDesc != null )
				{	
					// does this exist
					if( m_currentManifestVersionDictionary.ContainsKey( serverBundleDesc.BundleName ) )
					{
						bundleDesc = m_currentManifestVersionDictionary[ serverBundleDesc.BundleName ];
						
						// is there a newer version
						if( bundleDesc.Version < serverBundleDesc.Version )
						{
							updateList.Add( serverBundleDesc );
						}
					}
					else 
					{
						updateList.Add( serverBundleDesc );
					}
				}
			}
			m_initialized = true;
			if( updateList.Count > 0 ) 
			{
				// Compares b2 against b1, which gives descending Priority: entries with priorities
				// 1, 5 and 3 are fetched in the order 5, 3, 1.
				updateList.Sort( delegate( BundleDesc b1, BundleDesc b2 ) { return b2.Priority.CompareTo( b1.Priority ); } );
				GetNewBundles( updateList );
			} 
		}
			
		// Runs once the download coroutine has only been started, so downloads may still be in
		// progress when the callback fires.
		if( m_callbackGO != null && m_callback.Length > 0 )
		{
			m_callbackGO.SendMessage( m_callback, null, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	private void RetryBundles() {
		StartCoroutine(CheckVersions());
	}
	
	public bool WaitingToUpdateBundle( string bundlePath )
	{
		if(!m_initialized) {
			return true;
		}
		if( bundlePath == m_currentDownloadBundleName )
		{
			return true;
		}
		BundleDesc bundleDesc = null;
		foreach( object o in m_possibleUpdates )
		{
			bundleDesc = o as BundleDesc;
			if( bundleDesc.BundleName == bundlePath )
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Announces active downloads before queuing, so listeners hear true before any progress
	/// report.
	/// </summary>
	private void GetNewBundles( List< BundleDesc > updatelist )
	{
		if( m_downloadsActiveDelegate != null )
		{
			m_downloadsActiveDelegate.Invoke( true /*Active Downloads!*/ );
		}
		
		// load all the updatable items into the queue
		foreach( BundleDesc bundleDesc in updatelist )
		{
			m_possibleUpdates.Enqueue( bundleDesc );
		}
		
		StartCoroutine( CR_ProcessQueue() );
	}
	
	private void SaveManifest( )
	{
		// encode the dictionary
		ArrayList arr = new ArrayList();
		Hashtable ht2;
		foreach( BundleDesc bd in m_currentManifestVersionDictionary.Values )
		{
			ht2 = new Hashtable();
			EditableDataObjectFactory.HashObject( bd, ht2 );
			arr.Add( ht2 );
		}
		
		string json = MiniJSON.jsonEncode( arr );
		CFileWriter.SaveTextEncrypted( Singleton1_6.BUNDLE_MANIFEST_FILENAME, json );
	}
										
	private bool MoveAndSaveBundle( BundleDesc bd, byte[] abBytes )
	{
		// The digest is formatted as lowercase hex, two characters per byte and 32 in all, and
		// compared case-sensitively with the manifest's MD5.
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
 		byte[] hashBytes = md5.ComputeHash(abBytes);
                 
    	StringBuilder sb = new StringBuilder();
      	for( int i = 0; i < hashBytes.Length; i++ )
        {
       		sb.Append(hashBytes[i].ToString( "x2" ));
       	}
       	
       	string md5Sum = sb.ToString();
		
		if( bd.MD5.Equals( md5Sum ) == false )
		{
			CIdolDebug.PrintErrorConsole( "("+bd.BundleName+") MD5s don't match \n" + md5Sum + " --- " + bd.MD5 );
			return false;
		}
		
		// Both the download path and the final path must resolve inside their folders, so a name
		// such as "../x" is refused before anything is written.
		if( bd.BundleName == null
			|| !IsInsideDirectory( Application.persistentDataPath + DOWNLOAD_DIR, Application.persistentDataPath + DOWNLOAD_DIR + bd.BundleName )
			|| !IsInsideDirectory( Application.persistentDataPath + BUNDLE_DIR, Application.persistentDataPath + BUNDLE_DIR + bd.BundleName ) )
		{
			CIdolDebug.PrintErrorConsole( "("+bd.BundleName+") Bundle name resolves outside the bundle directory" );
			return false;
		}
		
		CIdolDebug.PrintConsole( "Saving "+bd.BundleName );
		
		//Write out the asset bundle. If the destination file already exists, delete it.
		FileInfo fileInfo = new FileInfo( Application.persistentDataPath + DOWNLOAD_DIR + bd.BundleName );
		if( fileInfo != null && fileInfo.Exists )
		{
			fileInfo.Delete();
		}
		
		// The new file is written in the download folder; then the older installed copy is deleted
		// and the new one moved over it, because MoveTo will not replace an existing file.
		BinaryWriter writer = new BinaryWriter( fileInfo.OpenWrite() );
		writer.Write( abBytes );
		writer.Close();
		
		FileInfo moveInfo = new FileInfo( Application.persistentDataPath + BUNDLE_DIR + bd.BundleName );
		if( moveInfo != null && moveInfo.Exists )
		{
			moveInfo.Delete();
		}
		
		fileInfo.Refresh(); // .NET's MoveTo trusts the Exists that was cached before the write
		fileInfo.MoveTo( Application.persistentDataPath + BUNDLE_DIR + bd.BundleName );
		
		// now we need to save the manifest incase we are interrupted
		if( m_currentManifestVersionDictionary.ContainsKey( bd.BundleName ) )
		{
			BundleDesc bdDest = m_currentManifestVersionDictionary[ bd.BundleName ];
			bdDest.Copy( bd );
		}
		else
		{
			m_currentManifestVersionDictionary.Add( bd.BundleName, bd );
		}
		
		SaveManifest();
		
		return true;
	}
	
	/// <summary>
	/// Both paths are normalised first. The added trailing separator stops "/Bundles" from matching
	/// "/BundlesX/...", and the length check rejects the folder itself.
	/// </summary>
	private static bool IsInsideDirectory( string baseDir, string path )
	{
		string fullBase = Path.GetFullPath( baseDir );
		if( !fullBase.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
		{
			fullBase += Path.DirectorySeparatorChar;
		}
		string fullPath = Path.GetFullPath( path );
		return fullPath.Length > fullBase.Length && fullPath.StartsWith( fullBase, StringComparison.Ordinal );
	}
	
	/// <summary>
	/// Progress counts downloads, not bytes, and is reported as each fetch starts: with four
	/// downloads the values are 0.25, 0.5, 0.75 and 1.0. Returning m_currentDownload lets the
	/// caller yield on the request.
	/// </summary>
	private WWW ReportBundleDownloadProgress( BundleDesc bundleDescription, int currentDownloadNumber, int totalNumDownloads ) {
		if( m_downloadProgressDelegate != null )
		{
			m_downloadProgressDelegate.Invoke( bundleDescription.BundleName, (float)currentDownloadNumber / (float)totalNumDownloads );
		}
		return m_currentDownload;
	}
	
	private IEnumerator CR_ProcessQueue()
	{
		yield return null;
					
		BundleDesc bd = null;
		
		// The total is taken once, before the loop, for the progress fractions.
		int totalNumDownloads = m_possibleUpdates.Count;
		int currentDownloadNumber = 1;
		
		while( m_possibleUpdates.Count > 0 )
		{
			bd = ( BundleDesc )m_possibleUpdates.Dequeue();
			m_currentDownloadBundleName = bd.BundleName;
			string bundleUrl = DOWNLOAD_SERVER_URL + bd.BundleLocation;
			
			m_currentDownload = new WWW( bundleUrl );
			
			yield return ReportBundleDownloadProgress( bd, currentDownloadNumber, totalNumDownloads );
			
			// A failed fetch or a rejected bundle shows a dialog, but the loop carries on with the
			// next entry, and the manifest keeps the old version.
			if( m_currentDownload.error != null )
			{
				CIdolDebug.PrintWarningConsole( "Didn't update " + bundleUrl + " because " + m_currentDownload.error );
				CUIManager.Singleton.EnableDialog( "Updating Failed", "Please check your network connection and restart the game", ModalDialogScript.eModalType.kNone );
			}
			else if( !MoveAndSaveBundle( bd, m_currentDownload.bytes ) )
			{
				CUIManager.Singleton.EnableDialog( "Updating Failed", "Please check your network connection and restart the game", ModalDialogScript.eModalType.kNone );
			}
			m_currentDownload.Dispose();
			m_currentDownload = null;
			m_currentDownloadBundleName = string.Empty;
			
			currentDownloadNumber++;
			
			yield return null;
		}
		
		// Sent once the queue is empty, after every entry has been tried, whether or not it was
		// installed.
		if( m_downloadsActiveDelegate != null )
		{
			m_downloadsActiveDelegate.Invoke( false /*Downloads Finished!*/ );
		}
	}
	
	/// <summary>
	/// Logs the current request's URL and progress once a second while a fetch is active, and
	/// checks every frame otherwise; it loops until stopped.
	/// </summary>
	private IEnumerator CR_DisplayProgress()
	{
		while( true )
		{
			if( m_currentDownload != null )
			{
				CIdolDebug.PrintConsole( "Currently downloading: " + m_currentDownload.url );
				CIdolDebug.PrintConsole( "Progress: " + m_currentDownload.progress );
				yield return new WaitForSeconds( 1 );
			}
			else
			{
				yield return null;
			}
		}
	}
}
