using System;
using System.Collections.Generic;
using System.IO;
using DataEditor;
using UnityEngine;

/// <summary>
/// Loads data-editor projects from Resources/&lt;path&gt;.json and the assets they name. Projects
/// asked for load in the order asked, at the next Update: each with its referenced projects, then
/// the pointers are fixed up and the callback is called.
/// </summary>
public class CAssetManager : MonoBehaviour
{
	private class CLoadRequest
	{
		public string m_path;
		public ProjectObject.ProjectLoadedCallback m_callback;
		public Ptr<ProjectObject> m_project;
		public object m_param;
	}

	private static readonly string[] s_imageExtensions = { ".png", ".jpg", ".tga", ".psd" };
	private static readonly string[] s_soundExtensions = { ".wav", ".ogg", ".mp3" };

	public static CAssetManager Singleton { get; private set; }

	private List<CLoadRequest> m_requests = new List<CLoadRequest>();
	private Dictionary<string, ProjectObject> m_projects = new Dictionary<string, ProjectObject>();
	private Dictionary<ProjectObject, CLoadedAsset> m_projectAssets = new Dictionary<ProjectObject, CLoadedAsset>();
	// The projects the factory is building, innermost on top; the assets loaded meanwhile are theirs.
	private Stack<ProjectObject> m_building = new Stack<ProjectObject>();

	//==============================================================================
	void Awake()
	{
		Singleton = this;
	}

	//==============================================================================
	void Update()
	{
		List<CLoadRequest> requests = m_requests;
		m_requests = new List<CLoadRequest>();
		foreach (CLoadRequest request in requests)
		{
			request.m_project.m_ptr = Load(request.m_path);
			if (request.m_callback != null)
				request.m_callback(request.m_project.m_ptr, request.m_param);
		}
	}

	//==============================================================================
	/// <summary>
	/// project is filled (made if null) when the load is done. The loaded data has no scene
	/// objects, so nothing is put under parent.
	/// </summary>
	public void LoadProject(string path, ProjectObject.ProjectLoadedCallback callback, ref Ptr<ProjectObject> project, Transform parent, object param = null)
	{
		if (project == null)
			project = new Ptr<ProjectObject>();
		CLoadRequest request = new CLoadRequest();
		request.m_path = path;
		request.m_callback = callback;
		request.m_project = project;
		request.m_param = param;
		m_requests.Add(request);
	}

	//==============================================================================
	private ProjectObject Load(string path)
	{
		ProjectObject po;
		if (m_projects.TryGetValue(path, out po))
			return po;
		TextAsset json = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (json == null)
		{
			CIdolDebug.PrintError("No project at " + path);
			return null;
		}
		po = EditableDataObjectFactory.LoadProjectDebug(json);
		if (po == null)
			return null;
		m_projects[path] = po;
		if (po.m_referencedProjects != null)
			foreach (EditableDataObjectAsset reference in po.m_referencedProjects)
				Load(ResourcePath(reference.m_resourcename));
		EditableDataObjectFactory.FixupPointers();
		return po;
	}

	//==============================================================================
	/// <summary>
	/// Forgets the project: its objects leave the registry and its assets are released.
	/// </summary>
	public void UnloadProject(string path, ProjectObject po)
	{
		m_projects.Remove(path);
		if (po == null)
			return;
		EditableDataObjectFactory.DestroyObjects(po);
		CLoadedAsset loaded;
		if (m_projectAssets.TryGetValue(po, out loaded))
			loaded.Unload();
		m_projectAssets.Remove(po);
	}

	//==============================================================================
	public void Push(ProjectObject po)
	{
		m_building.Push(po);
		m_projectAssets[po] = new CLoadedAsset();
	}

	public void Pop()
	{
		m_building.Pop();
	}

	//==============================================================================
	/// <summary>
	/// Fills asset.m_asset from Resources; an image or sound that is missing is a blank placeholder. The asset
	/// is counted in loadedAsset, else in the project being built.
	/// </summary>
	public void LoadAsset(EditableDataObjectAsset asset, CLoadedAsset loadedAsset)
	{
		string extension = Path.GetExtension(asset.m_resourcename).ToLowerInvariant();
		Type type = Array.IndexOf(s_imageExtensions, extension) >= 0 ? typeof(Texture)
			: Array.IndexOf(s_soundExtensions, extension) >= 0 ? typeof(AudioClip) : typeof(UnityEngine.Object);
		asset.m_asset = Resources.Load(ResourcePath(asset.m_resourcename), type);
		if (loadedAsset == null && m_building.Count > 0)
			loadedAsset = m_projectAssets[m_building.Peek()];
		if (loadedAsset != null && asset.m_asset != null)
			loadedAsset.m_assets.Add(asset.m_asset);
	}

	/// <summary>A project's file name without its extension, as Resources takes it.</summary>
	private static string ResourcePath(string resourceName)
	{
		return Path.ChangeExtension(resourceName, null);
	}
}
