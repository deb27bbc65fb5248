/*
 * Runs a download-then-install pass for asset bundles. Init registers the single persistent
 * instance, StartUpdates creates the download and bundle folders under the persistent data path,
 * and the ProcessQueue coroutine drains m_possibleUpdates one entry at a time. Each entry is
 * fetched from the server, written into the download folder, copied into the bundle folder and
 * then removed from the download folder. Sentinel files are written before each of these stages
 * and deleted after it. WaitingToUpdateBundle tells callers whether a bundle is still queued or
 * being fetched, and Update logs the progress of the current fetch every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class CBundleDownloader : MonoBehaviour
{
	/// <summary>
	/// Pairs an id with the bundle's relative path; m_bundleName is both the suffix of the server
	/// URL and the file path under both folders.
	/// </summary>
	public class CTempVersionClass
	{
		public int m_id;
		public string m_bundleName;
	}
	
	private static CBundleDownloader s_instance = null;
	/// <summary>
	/// Holds KeyValuePair&lt;string, CTempVersionClass&gt; items; the key goes to
	/// UnpdateVersionFile and the value names the bundle.
	/// </summary>
	private Queue m_possibleUpdates;
	private DirectoryInfo m_downloadDir;
	private DirectoryInfo m_bundleDir;
	/// <summary>
	/// Empty whenever no fetch is in progress; WaitingToUpdateBundle compares against it.
	/// </summary>
	private string m_currentDownloadBundleName = string.Empty;
	private WWW m_currentDownload;
	
	private static string DOWNLOAD_DIR = "BundleDownloads/";
	private static string BUNDLE_DIR = "Bundles/";
	private static string DOWNLOAD_SENTINEL_FILE = "DownloadSentinel.snt";
	private static string COPY_SENTINEL_FILE = "CopySentinel.snt";
	private static string ENVIRONMENT = "Internal";
	/// <summary>
	/// A static initializer, so the setting is read once, when the class is first used.
	/// </summary>
	private static string DOWNLOAD_SERVER_URL = IMGameFace.GetSetting( "m_bundleServerURL" ) + ENVIRONMENT + "/android/";
	
	public static CBundleDownloader Singleton
	{
		get 
		{
			return s_instance;
		}
	}
	
	/// <summary>
	/// Only the first caller becomes the singleton; later calls return without touching any state,
	/// so the queue is created only once.
	/// </summary>
	public void Init()
	{
		if( s_instance != null )
		{
			return;
		}
		
		s_instance = this;
		DontDestroyOnLoad( gameObject );
		
		m_possibleUpdates = new Queue();
		m_currentDownload = null;
		m_currentDownloadBundleName = string.Empty;
	}
	
	public void Shutdown()
	{
		Destroy( gameObject );
	}

	// Update is called once per frame
	void Update () 
	{
		if( m_currentDownload != null )
		{
			CIdolDebug.PrintConsole( "Downloading ( "+ m_currentDownload.progress +" ) " + m_currentDownload.url );
		}
	}
	
	public void StartUpdates()
	{
		// Later code appends file names to FullName with no separator between them.
		m_downloadDir = new DirectoryInfo( Application.persistentDataPath + "/" + DOWNLOAD_DIR );
		if( !m_downloadDir.Exists )
		{
			m_downloadDir.Create();
		}

		m_bundleDir = new DirectoryInfo( Application.persistentDataPath + "/" + BUNDLE_DIR );
		if( !m_bundleDir.Exists )
		{
			m_bundleDir.Create();
		}
		
		LoadVersionFile();
	}
		
	private IEnumerator ProcessQueue()
	{
		// wait for getting bundle versions to finish
		yield return null;
		
		// A download sentinel left by a run that stopped mid-fetch is removed before new work
		// starts; the loop writes a fresh one for each entry, and WriteSentinel expects none to
		// exist.
		FileInfo sentFile = new FileInfo( m_downloadDir.FullName + DOWNLOAD_SENTINEL_FILE );
		if( sentFile.Exists )
		{
			DeleteSentinel( DOWNLOAD_SENTINEL_FILE );
		}
		
		while( m_possibleUpdates.Count > 0 )
		{
			KeyValuePair<string, CTempVersionClass> pair = (KeyValuePair<string, CTempVersionClass>)m_possibleUpdates.Dequeue();
			// Written before the request, so it stays on disk if the fetch is interrupted; it is
			// deleted once the fetch and write finish, whether or not they succeeded.
			WriteSentinel( DOWNLOAD_SENTINEL_FILE, pair.Value.m_bundleName );
			string bundleUrl = DOWNLOAD_SERVER_URL + pair.Value.m_bundleName;
 			m_currentDownloadBundleName = pair.Value.m_bundleName;
			CIdolDebug.PrintConsole( "Downloading "+bundleUrl );
			
			bool written = false;
			using( m_currentDownload = new WWW( bundleUrl ) )
			{
				// Suspends the coroutine until the request completes; error is non-null only for a
				// failed fetch, and only then is the write skipped.
				yield return m_currentDownload;
				if( m_currentDownload.error != null )
				{
					CIdolDebug.PrintWarningConsole( "Didn't update "+bundleUrl+" because "+m_currentDownload.error );
				}
				else
				{
					written = WriteBundle( pair.Value.m_bundleName, m_currentDownload.bytes );
				}
			}
			m_currentDownload.Dispose();
			m_currentDownload = null;
			
			DeleteSentinel( DOWNLOAD_SENTINEL_FILE );
			yield return null;
			
			// The install order is: copy into the bundle folder, record the version, delete the
			// downloaded copy, then remove the copy sentinel, so a copy sentinel still on disk
			// marks an install that did not finish.
			if( written )
			{
				WriteSentinel( COPY_SENTINEL_FILE, pair.Value.m_bundleName );
				CopyBundle( pair.Value.m_bundleName );
				UnpdateVersionFile( pair.Key, pair.Value );
				DeleteBundle( pair.Value.m_bundleName );
				DeleteSentinel( COPY_SENTINEL_FILE );
			}
			m_currentDownloadBundleName = string.Empty;
			yield return null;
		}
	}
	
	/// <summary>
	/// Returns true when the name matches the bundle being fetched or any queued entry; each queued
	/// item is cast to the pair type during the loop.
	/// </summary>
	public bool WaitingToUpdateBundle( string bundlePath )
	{
		if( bundlePath == m_currentDownloadBundleName )
		{
			return true;
		}
		foreach( KeyValuePair<string, CTempVersionClass> pair in m_possibleUpdates )
		{
			if( pair.Value.m_bundleName == bundlePath )
			{
				return true;
			}
		}
		return false;
	}
		
	private void WriteSentinel( string filename, string bundleName )
	{
		CIdolDebug.PrintConsole( "Writing sentinel file "+filename +" : "+ bundleName);

		FileInfo fileInfo = new FileInfo( m_downloadDir.FullName + filename );
		if( fileInfo.Exists )
		{
			CIdolDebug.PrintErrorConsole( "The sentinel file already exists! " + fileInfo.FullName );
		}
		using( TextWriter tw = new StreamWriter( fileInfo.OpenWrite() ) )
		{
			tw.WriteLine( bundleName );
		}
	}
	
	private void DeleteSentinel( string filename )
	{
		FileInfo fileInfo = new FileInfo( m_downloadDir.FullName + filename );
		if( !fileInfo.Exists )
		{
			CIdolDebug.PrintErrorConsole( "The sentinel file doesn't exist! " + fileInfo.FullName );
		}
		else
		{
			fileInfo.Delete();
		}
	}
	
	// write the bundle out
	private bool WriteBundle( string bundleName, byte[] abBytes )
	{
		CIdolDebug.PrintConsole( "Writing bundle " + bundleName + " to " + m_downloadDir.FullName );
		float timeBefore = Time.realtimeSinceStartup;
		
		//Check for the directory structure, and create it if it doesn't exist.
		if( bundleName.Contains( "/" ) )
		{
			// For a name such as "ui/menu.unity3d", the part before the last slash, "ui", is
			// created under the download folder so the file can be opened.
			int lastSlash = bundleName.LastIndexOf( "/" );
			string dirName = bundleName.Substring( 0, lastSlash );
			CIdolDebug.PrintConsole( "Checking directory: " + m_downloadDir.FullName + dirName );
			DirectoryInfo dirInfo = new DirectoryInfo( m_downloadDir.FullName + dirName );
			if( !dirInfo.Exists )
			{
				CIdolDebug.PrintConsole( "Creating directory: " + m_downloadDir.FullName + dirName );
				dirInfo.Create();
			}
		}
		
		//Write out the asset bundle. If the destination file already exists, delete it.
		FileInfo fileInfo = new FileInfo( m_downloadDir.FullName + bundleName );
		// OpenWrite does not truncate, so an older, longer file would otherwise keep its trailing
		// bytes after the new data.
		if( fileInfo.Exists )
		{
			fileInfo.Delete();
		}
		
		using( BinaryWriter writer = new BinaryWriter( fileInfo.OpenWrite() ) )
		{
			writer.Write( abBytes );
		}

		float deltaTime = Time.realtimeSinceStartup - timeBefore;
		CIdolDebug.PrintConsole( "Write out of " + fileInfo.Name + " took " + deltaTime + " sceonds" );
		return true;
	}
	
	private void DeleteBundle( string bundleName )
	{
		File.Delete( m_downloadDir.FullName + bundleName );
	}
	
	private bool CopyBundle( string bundleName )
	{
		CIdolDebug.PrintConsole( "Copying bundle " + bundleName + " to " + m_bundleDir.FullName );
		float timeBefore = Time.realtimeSinceStartup;
		
		//Check for the directory structure, and create it if it doesn't exist.
		if( bundleName.Contains( "/" ) )
		{
			int lastSlash = bundleName.LastIndexOf( "/" );
			string dirName = bundleName.Substring( 0, lastSlash );
			CIdolDebug.PrintConsole( "Checking directory: " + m_bundleDir.FullName + dirName );
			DirectoryInfo dirInfo = new DirectoryInfo( m_bundleDir.FullName + dirName );
			if( !dirInfo.Exists )
			{
				CIdolDebug.PrintConsole( "Creating directory: " + m_bundleDir.FullName + dirName );
				dirInfo.Create();
			}
		}
		
		string sourceFilename = m_downloadDir.FullName + bundleName;
		string destinationFilename = m_bundleDir.FullName + bundleName;
		// Overwrite is enabled, so an installed bundle of the same name is replaced.
		File.Copy( sourceFilename, destinationFilename, true );
		
		float deltaTime = Time.realtimeSinceStartup - timeBefore;
		CIdolDebug.PrintConsole( "Copy of " + bundleName + " took " + deltaTime + " sceonds" );
		return true;
	}
		
	private void UnpdateVersionFile(string key, CTempVersionClass abVersion)
	{
	}
	
	private void LoadVersionFile()
	{
	}
	
	private void WriteVersionFile()
	{
	}
	
	public static string GetBundleDirectory()
	{
		string retVal = Application.persistentDataPath + "/" + BUNDLE_DIR;
		// A leading slash is dropped, which turns an absolute path such as "/data/Bundles/" into
		// "data/Bundles/".
		if( retVal[0] == '/' )
		{
			retVal = retVal.Substring( 1 );
		}
		return retVal;
	}
}
