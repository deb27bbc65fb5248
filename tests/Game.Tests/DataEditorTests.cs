/*
 * These xUnit tests cover the data editor's project loading, its JSON round trip, pointer fixup
 * through a shared id registry, static tables with version checking against a local server,
 * pending persistent saves and image assets. Most tests start with MakeGlobals, and LoadProject
 * loads a project through the asset manager and runs one engine frame so that its callback fires.
 * Pointers read while objects are created wait in EditableDataObjectFactory.s_pendingFixups and
 * are resolved only when FixupPointers is called, so tests that build objects from hashtables call
 * it afterwards. The table test passes a receiver component's handler names to the table manager
 * and polls frames until one of them records a message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using DataEditor;
using EngineData;
using GameServer;
using HonorData;
using HonorStatic;
using UnityEngine;
using Xunit;

/// <summary>A row of the tests' table (Resources/StaticData/Tables/TestRows.json).</summary>
public class TestRow : DatabaseObject
{
	/// <summary>
	/// Read back by the table test: "Second" for Row_02 as shipped, and "Changed" once the server's
	/// copy has been taken.
	/// </summary>
	public string m_text;
}

/// <summary>Pointers held in a property, a List, a List property and a 2-D array, and one saved as a reference.</summary>
public class PointerHolder
{
	/// <summary>
	/// Filled from the "Image" key in the fixup test, which shows that properties take fixed-up
	/// pointers as well as fields.
	/// </summary>
	public ImageData Image { get; set; }
	public List<ImageData> Listed { get; set; }
	/// <summary>
	/// Filled from the "list" key, which has no m_ prefix; the fixup test expects the factory to
	/// match it to this field, and "grid" to m_grid.
	/// </summary>
	public List<ImageData> m_list;
	public ImageData[,] m_grid;
	/// <summary>
	/// Only this member carries the pointer flag, so SaveProject writes it as a table holding
	/// refUniqueId rather than the ImageData's own contents.
	/// </summary>
	[EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
	public ImageData m_saved;
}

/// <summary>Lists of enums and of strings, and a value-typed property.</summary>
public class ListHolder
{
	/// <summary>
	/// Saved as enum names such as "kBottom" and not as numbers, which the list test checks.
	/// </summary>
	public List<ParticleEmitterData.Pivot> m_pivots;
	/// <summary>
	/// The test puts a null entry here, and the round trip must keep it.
	/// </summary>
	public List<string> m_names;
	/// <summary>
	/// The test saves null here, and reading it back leaves the default 0.
	/// </summary>
	public int Count { get; set; }
}

/// <summary>Takes the messages that CGameFlow registers with the table manager.</summary>
public class StartReceiver : MonoBehaviour
{
	/// <summary>
	/// Set by the two handlers below and polled by WaitForMessage; SetStartCallback receives their
	/// names as strings, so renaming either handler would hide that outcome from the test.
	/// </summary>
	public string m_message;
	void StaticDataLoaded() { m_message = "ok"; }
	void StaticDataFailed() { m_message = "fail"; }
}

/// <summary>
/// Builds on GameTest, whose MakeGlobals and Engine frame helpers these tests use.
/// </summary>
public class DataEditorTests : GameTest
{
	/// <summary>
	/// Loads the project at path and runs one 0.02 s frame, during which the load completes and the
	/// callback fires. It then checks that the callback's object is the same one the ref Ptr was
	/// set to, so a load that needs more than one frame fails here.
	/// </summary>
	static ProjectObject LoadProject(string path)
	{
		MakeGlobals();
		Ptr<ProjectObject> project = null;
		ProjectObject calledBack = null;
		CAssetManager.Singleton.LoadProject(path, (po, o) => calledBack = po, ref project, null);
		Engine.Frame(0.02f);
		Assert.NotNull(calledBack);
		Assert.Same(project.m_ptr, calledBack);
		return calledBack;
	}

	[Fact]
	public void LoadProjectBuildsRegistersResolvesAndCallsBack()
	{
		ProjectObject po = LoadProject("Tests/DataProject");
		ParticleEmitterData emitter = (ParticleEmitterData)po.GetChild(typeof(ParticleEmitterData));
		Assert.Equal(ParticleEmitterData.Pivot.kBottom, emitter.m_pivot);
		Assert.Equal(40, emitter.m_maxParticles);
		Assert.Equal(2f, emitter.m_pos.y);
		// m_parent is left out of the saved data, as the save test checks, so loading must set it
		// back to the owning emitter.
		Assert.Same(emitter, emitter.m_particleAnim.m_parent);
		GenericFilesData files = (GenericFilesData)po.GetChild(typeof(GenericFilesData));
		Assert.Contains("m_gameServerURL", ((TextAsset)files.m_fileAssets[0].m_asset).text);
		// The last child is a pointer into the referenced project.
		ImageData image = po.GetChildrenOfType<ImageData>()[0];
		// The registry maps a uniqueId to the loaded object, and this child is that same instance;
		// the empty pending list shows that every pointer was resolved during the load.
		Assert.Same(EditableDataObjectFactory.s_objectRegistry["img1"].m_obj, image);
		Assert.Empty(EditableDataObjectFactory.s_pendingFixups);
	}

	[Fact]
	public void SaveProjectWritesJsonThatLoadsBack()
	{
		ProjectObject po = LoadProject("Tests/DataProject");
		// SaveProject leaves out m_parent, which loading rebuilds, and the loaded asset objects; a
		// file is kept only by its resource name, which is read back below.
		string json = EditableDataObjectFactory.SaveProject(po);
		Assert.Contains("\"m_pivot\":\"kBottom\"", json);
		Assert.DoesNotContain("m_parent", json);
		Assert.DoesNotContain("\"m_asset\"", json);
		ProjectObject copy = EditableDataObjectFactory.LoadProjectDebug(json);
		ParticleEmitterData emitter = (ParticleEmitterData)copy.GetChild(typeof(ParticleEmitterData));
		Assert.Equal(ParticleEmitterData.Pivot.kBottom, emitter.m_pivot);
		Assert.Equal(40, emitter.m_maxParticles);
		Assert.Equal(2f, emitter.m_pos.y);
		Assert.Equal("Settings.json", ((GenericFilesData)copy.GetChild(typeof(GenericFilesData))).m_fileAssets[0].m_resourcename);

		// Only m_saved is set; every other pointer member stays null.
		PointerHolder holder = new PointerHolder { m_saved = po.GetChildrenOfType<ImageData>()[0] };
		Hashtable saved = (Hashtable)MiniJSON.jsonDecode(EditableDataObjectFactory.SaveProject(holder));
		// Because m_saved carries the pointer flag, its saved value is a table holding refUniqueId
		// and not the image itself.
		Assert.Equal("img1", ((Hashtable)saved["m_saved"])["refUniqueId"]);
		// CreateObject only queues the pointer. The member is set once FixupPointers looks up img1
		// in the registry, which still holds the image loaded above.
		PointerHolder back = (PointerHolder)EditableDataObjectFactory.CreateObject(typeof(PointerHolder), saved, null, null, null);
		EditableDataObjectFactory.FixupPointers();
		Assert.Same(holder.m_saved, back.m_saved);
	}

	/// <summary>The project saved, unloaded as the game unloads one, and read back from what was saved.</summary>
	static ProjectObject SavedAndReadBack(string path)
	{
		ProjectObject po = LoadProject(path);
		string json = EditableDataObjectFactory.SaveProject(po);
		CAssetManager.Singleton.UnloadProject(path, po);
		ProjectObject copy = EditableDataObjectFactory.LoadProjectDebug(json);
		// True means every queued pointer found its id.
		Assert.True(EditableDataObjectFactory.FixupPointers());
		return copy;
	}

	[Fact]
	public void SavedProjectsReadBackPointAtTheirOwnObjects()
	{
		ProjectObject rooms = SavedAndReadBack("StaticData/Engagements/EngagementDefs");
		List<RoomData> layouts = rooms.GetChildrenOfType<RoomData>();
		// m_roomTiles is a 2-D array, and the tile pointer in cell [0,1] must land on the copy's
		// second TileDef.
		Assert.Same(rooms.GetChildrenOfType<TileDef>()[1], layouts[0].m_roomTiles[0, 1].tile);
		Assert.Same(layouts[1], rooms.GetChildrenOfType<EngineeringSystemDef>()[0].m_roomLayout);
		Assert.Same(rooms.GetChildrenOfType<ECMSystemDef>()[0], rooms.GetChildrenOfType<ShipDef>()[0].m_ecmSystemDef);

		ProjectObject bonuses = SavedAndReadBack("StaticData/OfficerBonus/OfficerBonus");
		List<OfficerBonusDef> defs = bonuses.GetChildrenOfType<OfficerBonusDef>();
		List<OfficerBonusDef> listed = bonuses.GetChildrenOfType<OfficerBonusSetDef>()[0].m_bonusDefs;
		Assert.Equal(2, listed.Count);
		Assert.Same(defs[0], listed[0]);
		Assert.Same(defs[1], listed[1]);

		// Each of these projects holds exactly one bonus and one set, and Assert.Single fails on
		// any other count.
		foreach (string project in new[] { "GoldOfficerBonuses", "PvPOfficerBonuses", "PvPGoldBonuses" })
		{
			bonuses = SavedAndReadBack("StaticData/OfficerBonus/" + project);
			Assert.Same(Assert.Single(bonuses.GetChildrenOfType<OfficerBonusDef>()), Assert.Single(bonuses.GetChildrenOfType<OfficerBonusSetDef>()[0].m_bonusDefs));
		}
	}

	[Fact]
	public void PointerFixupFillsPropertyListAnd2DArray()
	{
		MakeGlobals();
		ImageData target = new ImageData { uniqueId = "img9" };
		// The registry entry is added by hand, so the fixup has something to find without loading
		// a project.
		EditableDataObjectFactory.s_objectRegistry["img9"] = new EditableDataObjectFactory.RegistryObj { m_obj = target };
		string pointer = "{\"$type\":\"DataEditor.EditableDataObjectPointer\",\"refUniqueId\":\"img9\"}";
		// The list's first entry and three grid cells are null, so the fixup must place each
		// pointer by index: list index 1 and grid cell [1,1].
		Hashtable ht = (Hashtable)MiniJSON.jsonDecode("{\"Image\":" + pointer + ",\"list\":[null," + pointer + "],\"Listed\":[" + pointer + "],\"grid\":[[null,null],[null," + pointer + "]]}");
		PointerHolder holder = (PointerHolder)EditableDataObjectFactory.CreateObject(typeof(PointerHolder), ht, null, null, null);
		Assert.True(EditableDataObjectFactory.FixupPointers());
		Assert.Same(target, holder.Image);
		Assert.Same(target, holder.m_list[1]);
		Assert.Same(target, holder.m_grid[1, 1]);
		// The null cell beside the filled one stays null.
		Assert.Null(holder.m_grid[1, 0]);
		Assert.Same(target, holder.Listed[0]);

		// A pointer saved without an id stays pending; the others are still fixed up.
		ht = (Hashtable)MiniJSON.jsonDecode("{\"list\":[" + pointer + ",{\"$type\":\"DataEditor.EditableDataObjectPointer\"}]}");
		holder = (PointerHolder)EditableDataObjectFactory.CreateObject(typeof(PointerHolder), ht, null, null, null);
		Assert.False(EditableDataObjectFactory.FixupPointers());
		Assert.Same(target, holder.m_list[0]);
	}

	[Fact]
	public void ListsSaveNullsAndEnumNamesAndFillingKeepsStructs()
	{
		ListHolder holder = new ListHolder { m_pivots = new List<ParticleEmitterData.Pivot> { ParticleEmitterData.Pivot.kBottom }, m_names = new List<string> { "a", null } };
		Hashtable saved = new Hashtable();
		// HashObject writes the object's members into the given table, and a list of enums becomes
		// a list of their names.
		EditableDataObjectFactory.HashObject(holder, saved);
		Assert.Equal("kBottom", ((ArrayList)saved["m_pivots"])[0]);
		// A null for the int property must be read as its default rather than fail.
		saved["Count"] = null;
		ListHolder back = (ListHolder)EditableDataObjectFactory.CreateObject(typeof(ListHolder), saved, null, null, null);
		Assert.Equal(holder.m_pivots, back.m_pivots);
		Assert.Equal(holder.m_names, back.m_names);
		Assert.Equal(0, back.Count);

		ParticleEmitterData emitter = new ParticleEmitterData();
		// FillObject sets members on an existing object. m_pos is a struct, so setting only y
		// through a nested table must reach the emitter's own m_pos.
		EditableDataObjectFactory.FillObject(emitter, (Hashtable)MiniJSON.jsonDecode("{\"pos\":{\"y\":2}}"));
		Assert.Equal(2f, emitter.m_pos.y);
	}

	[Fact]
	public void AProjectThatFailsToLoadIsNoLongerBeingBuilt()
	{
		MakeGlobals();
		// This project table holds only its type and the Registerable flag, and loading it must
		// throw.
		Assert.ThrowsAny<Exception>(() => EditableDataObjectFactory.LoadProjectDebug("{\"$type\":\"DataEditor.ProjectObject\",\"Registerable\":true}"));
		// m_building is the asset manager's private stack of projects being built; it must be
		// empty after the throw, so a failed load does not stay on it.
		Assert.Empty((Stack<ProjectObject>)typeof(CAssetManager).GetField("m_building", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CAssetManager.Singleton));
	}

	/// <summary>
	/// Runs at most 500 frames and sleeps 10 ms after each, which allows about five seconds for the
	/// download and handlers. It returns null if neither handler ran.
	/// </summary>
	static string WaitForMessage(StartReceiver receiver)
	{
		for (int i = 0; i < 500 && receiver.m_message == null; i++)
		{
			Engine.Frame(0.02f);
			Thread.Sleep(10);
		}
		return receiver.m_message;
	}

	[Fact]
	public void TablesLoadAndVersionCheckTakesTheServersTables()
	{
		GameObject go = new GameObject("GameFlow");
		StartReceiver receiver = go.AddComponent<StartReceiver>();
		StaticDatatableManager.Create(go);
		StaticDatatableManager tables = StaticDatatableManager.Singleton;
		tables.SetStartCallback(go, "StaticDataLoaded", "StaticDataFailed");
		// LoadVersions loads the shipped tables, and the test table has two rows.
		tables.LoadVersions();
		Assert.Equal(2, tables.GetTableList(typeof(TestRow)).Count);
		Assert.Equal("Second", ((TestRow)tables.GeTableObjPtr("TestRows", "Row_02")).m_text);

		// The server's copy of the table is one version on.
		string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(Path.Combine(data, "Tables"));
		string shipped = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/StaticData/Tables/TestRows.json"));
		File.WriteAllText(Path.Combine(data, "Tables/TestRows.json"), shipped.Replace("\"version\": 1", "\"version\": 2").Replace("Second", "Changed"));
		Server server = new Server(data);
		server.Start(0);
		// The server is disposed after the first check, so the second check at the same address
		// reports failure through StaticDataFailed.
		using (server)
		{
			tables.CheckVersions("http://127.0.0.1:" + server.Port + "/");
			Assert.Equal("ok", WaitForMessage(receiver));
		}
		Assert.Equal("Changed", ((TestRow)tables.GeTableObjPtr("TestRows", "Row_02")).m_text);

		// Cleared so that the poll waits for the second check's own message.
		receiver.m_message = null;
		tables.CheckVersions("http://127.0.0.1:" + server.Port + "/");
		Assert.Equal("fail", WaitForMessage(receiver));
	}

	class SaveRow : PersistentDataObject
	{
		public int m_gold;
	}

	[Fact]
	public void PendingSavesKeepChangedMembersUntilSaveComplete()
	{
		SaveRow row = new SaveRow { m_id = 7 };
		// Nothing is pending yet, so SaveObject returns null.
		Assert.Null(row.SaveObject());
		// MemberName gives "m_gold" from the lambda; the next call uses the same name, so 9
		// replaces 5.
		row.AddPendingSave(PersistentDataObject.MemberName(() => row.m_gold), 5);
		row.AddPendingSave("m_gold", 9);
		row.AddPendingSave("m_max_hp", 3);
		// The keys drop the m_ prefix, so m_max_hp is saved as max_hp, and m_id is added under
		// "id". A name that is not a member of SaveRow is still saved.
		Hashtable saves = row.SaveObject();
		Assert.Equal(7, saves["id"]);
		Assert.Equal(9, saves["gold"]);
		Assert.Equal(3, saves["max_hp"]);
		// SaveComplete clears the pending set, so nothing is left to save.
		row.SaveComplete();
		Assert.Null(row.SaveObject());
	}

	[Fact]
	public void ImageDataGivesItsAssetAsTexture()
	{
		Texture texture = LoadProject("Tests/ImageProject").GetChildrenOfType<ImageData>()[0].GetAsTexture();
		Assert.NotNull(texture);
		// Both sides must be positive, which shows the image asset was really loaded.
		Assert.True(texture.width > 0 && texture.height > 0);
	}
}
