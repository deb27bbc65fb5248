/*
 * Converts between decoded JSON (Hashtable objects, ArrayList arrays) and object graphs using
 * reflection. CreateObject reads the "$type" key, resolves and instantiates that type, and matches
 * each other key to a public field or property. CreateSubObject then recurses into lists, arrays,
 * nested objects or converted scalar values. Pointers to editable objects are not resolved during
 * the load: each one becomes a FixupEntry in s_pendingFixups, and FixupPointers later fills it
 * from s_objectRegistry, which CreateObject fills with every registerable object by uniqueId, so
 * FixupPointers can only resolve a pointer once its target has been created. HashObject goes the
 * other way, writing public instance fields into Hashtables that SaveProject encodes, and
 * DestroyObjects drops one project's registry entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EditableDataObjectFactory {
	
    /// <summary>
    /// Passed as the second argument to CAssetManager.LoadAsset whenever CreateObject builds an
    /// EditableDataObjectAsset; it is not set anywhere in this class.
    /// </summary>
    public static CLoadedAsset m_currentLoadedAsset;
    
    //Saving state, one object registry per project
    public static Dictionary<string, RegistryObj> s_objectRegistry = new Dictionary<string,RegistryObj>();
	
    /// <summary>
    /// Pairs a registered object with the project that was current when it was created, which lets
    /// the duplicate check and DestroyObjects tell projects apart.
    /// </summary>
    public class RegistryObj
    {
       public DataEditor.ProjectObject m_project;
       public DataEditor.EditableDataObject m_obj;
    }
	
    //Type specifier, defaulted to $type, most affected by this are the unit tests
    public static string TYPE_SPECIFIER = "$type";
    /// <summary>
    /// Key inside a pointer's JSON object that holds the target's uniqueId; HashPointer writes it
    /// and CreateObject reads it.
    /// </summary>
    private static string POINTER_REF_UNIQUE_ID = "refUniqueId";
	
    // Pointer fixups must handle parent pointers that aren't loaded or come later in the file.
    public class FixupEntry
    {
       /// <summary>
       /// uniqueId of the target object; a null id never resolves and the entry stays pending.
       /// </summary>
       public string m_objectId;
       /// <summary>
       /// The object that owns the member, not the list or array, because a collection is only
       /// assigned to its member after CreateSubObject returns.
       /// </summary>
       public object m_objTofixup;
       public MemberInfo m_mi;
       /// <summary>
       /// -1 when the pointer is the member itself; otherwise the list or array index of the
       /// pointer, or the row index in a 2D array.
       /// </summary>
       public int m_rank1Index;
       /// <summary>
       /// -1 unless the pointer sits in a 2D array, where it is the column index.
       /// </summary>
       public int m_rank2Index;
    }
    /// <summary>
    /// Entries stay here until FixupPointers resolves them; whatever remains is what
    /// CheckForNullPointers reports.
    /// </summary>
    public static List<FixupEntry> s_pendingFixups = new List<FixupEntry>(1000);
    public delegate void ProjectLoadedCallback(DataEditor.ProjectObject po);
    
	
    public static DataEditor.ProjectObject LoadProjectDebug(TextAsset jsonAsset)
    {
        // Only the asset's text is used; parsing is the same as for the string overload.
        return LoadProjectDebug(jsonAsset.text);

    }
	
    /// <summary>
    /// The root JSON object's $type must name a ProjectObject type, otherwise the cast yields null.
    /// Pointers inside the project are only queued, so they stay null until FixupPointers runs.
    /// </summary>
    public static DataEditor.ProjectObject LoadProjectDebug(string jsonStr)
    {
        //Decode Json
        Hashtable rootHashTable = MiniJSON.jsonDecode(jsonStr) as Hashtable;

        //Create proj objects and all sub-objects
        return CreateObject(rootHashTable, null, null, null) as DataEditor.ProjectObject;
    }
	
    /// <summary>
    /// Each element of al must be a JSON object whose "row" key holds the field values, e.g.
    /// [{"row":{"id":3}}]. Every row is built as type t through the Type overload, so any $type
    /// inside a row is ignored, and the cast throws if t is not a DatabaseObject.
    /// </summary>
    public static List<DatabaseObject> CreateTable(System.Type t, ArrayList al){
        List<DatabaseObject> rows = new List<DatabaseObject>();
        Hashtable ht = null;
        for( int x = 0; x < al.Count; x++){
            ht = al[x] as Hashtable;
            ht = ht["row"] as Hashtable;
            DatabaseObject newMember = (DatabaseObject)CreateObject(t, ht, null, null, null);
            rows.Add(newMember);
        }
        return rows;
    }
    
    /// <summary>
    /// Same row layout as CreateTable, but the results are kept as plain objects with no cast.
    /// </summary>
    public static List<object> CreatePersistenceList(System.Type t, ArrayList al){
        List<object> rows = new List<object>();
        Hashtable ht = null;
        for( int x = 0; x < al.Count; x++){
            ht = al[x] as Hashtable;
            ht = ht["row"] as Hashtable;
            object newMember = CreateObject(t, ht, null, null, null);
            rows.Add(newMember);
        }
        return rows;
    }
    /// <summary>
    /// Same row layout as CreatePersistenceList, with each created object cast to T, so t must be T
    /// or derive from it.
    /// </summary>
    public static List<T> CreatePersistenceListType<T>(Type t, ArrayList al){

    	List<T> tList = new List<T>();
    	
    	Hashtable ht = null;

        for( int x = 0; x < al.Count; x++){

            ht = al[x] as Hashtable;

            ht = ht["row"] as Hashtable;

            T newMember = (T)CreateObject(t, ht, null, null, null);

		    tList.Add(newMember);

        }

    	return tList;
   	
    }
    /// <summary>
    /// Like LoadProjectDebug, but returns the root as whatever type its $type names.
    /// </summary>
    public static object LoadData(string jsonStr)
    {
        //Decode Json
        Hashtable rootHashTable = MiniJSON.jsonDecode(jsonStr) as Hashtable;

        //Create data object
        return CreateObject(rootHashTable, null, null, null);
    }

    /// <summary>
    /// Walks the list backwards so that RemoveAt(i) only shifts entries that have already been
    /// visited. An entry resolves only once its id is in the registry with a non-null object; other
    /// entries stay, so the method can be called again after more objects have been created.
    /// </summary>
    public static bool FixupPointers()
    {
        for(int i = s_pendingFixups.Count - 1; i >= 0; --i)
        {
            DataEditor.EditableDataObject eObj = null;
	    RegistryObj rObj = null;
            if(s_pendingFixups[i].m_objectId != null)
                s_objectRegistry.TryGetValue(s_pendingFixups[i].m_objectId, out rObj);
            if(rObj != null)
                eObj = rObj.m_obj;
            if(eObj != null)
            {
                //Must be resolved by now, fix it up
                if(s_pendingFixups[i].m_rank1Index > -1
                && s_pendingFixups[i].m_rank2Index > -1)
                {
                    // Both indices set: the pointer is an element of a 2D array. The member's
                    // current array, the one Create2DArray assigned, is fetched and the element is
                    // set in place.
                    FieldInfo fi = s_pendingFixups[i].m_mi as FieldInfo;
                    Array arr = (Array)(fi != null ? fi.GetValue(s_pendingFixups[i].m_objTofixup) : (s_pendingFixups[i].m_mi as PropertyInfo).GetValue(s_pendingFixups[i].m_objTofixup, null));
                    arr.SetValue(eObj, s_pendingFixups[i].m_rank1Index, s_pendingFixups[i].m_rank2Index);
                }
                else if(s_pendingFixups[i].m_rank1Index > -1)
                {
                    // One index: a list or 1D array slot. CreateList and CreateArray already
                    // stored a null at this index, so the slot exists and can be overwritten.
                    FieldInfo fi = s_pendingFixups[i].m_mi as FieldInfo;
                    IList arr = (IList)(fi != null ? fi.GetValue(s_pendingFixups[i].m_objTofixup) : (s_pendingFixups[i].m_mi as PropertyInfo).GetValue(s_pendingFixups[i].m_objTofixup, null));
                    arr[s_pendingFixups[i].m_rank1Index] = eObj;
                }
                else if(s_pendingFixups[i].m_mi.MemberType == MemberTypes.Field)
                {
                    (s_pendingFixups[i].m_mi as FieldInfo).SetValue(s_pendingFixups[i].m_objTofixup, eObj);
                }
                else
                {
                    (s_pendingFixups[i].m_mi as PropertyInfo).SetValue(s_pendingFixups[i].m_objTofixup, eObj,null);
                }
                // Removed only after the value is written, so a failing assignment leaves the
                // entry pending.
                s_pendingFixups.RemoveAt(i);
                
            }
        }
        // True only when no fixup is left, including those queued by earlier loads.
        return s_pendingFixups.Count == 0;
    }
    /// <summary>
    /// Logs one error per entry still pending and removes nothing, so it is only meaningful after
    /// FixupPointers has had its chance to resolve them.
    /// </summary>
    public static void CheckForNullPointers()
    {
        for(int i = s_pendingFixups.Count - 1; i >= 0; --i)
        {
            EditableDataObjectFactory.FixupEntry entry = s_pendingFixups[i];
            FieldInfo fi;
            PropertyInfo pi;
            string pointertype = string.Empty;
            if(entry.m_mi.MemberType == MemberTypes.Field)
            {
                fi = entry.m_mi as FieldInfo;
                pointertype = fi.FieldType.ToString();
            }
            else
            {
                pi = entry.m_mi as PropertyInfo;
                pointertype = pi.PropertyType.ToString();
            }

            CIdolDebug.PrintErrorConsole("Missing Pointer Fixup " + 
                                        entry.m_objTofixup.GetType().ToString() + "'s " + entry.m_mi.Name + 
                                        " was not found\nIt is pointing at " + entry.m_objectId + 
                                        " a " + pointertype + ".  This type may not be registered correctly.");
        }
    }
    /// <summary>
    /// Fills an existing object in place instead of creating one. The $type key and keys with no
    /// matching member are skipped, a JSON null leaves the member unchanged, and FillSubObject
    /// skips list and array members.
    /// </summary>
    public static void FillObject(object fill, Hashtable ht)
    {
        Type t = fill.GetType();
        FieldInfo[] fields = t.GetFields();
        PropertyInfo[] properties = t.GetProperties();
        foreach(DictionaryEntry kv in ht)
        {
            string key = kv.Key as string;
            if(key.Equals(EditableDataObjectFactory.TYPE_SPECIFIER))
                continue;
            FieldInfo fi = FindField(fields, key);
            if(fi != null)
            {
                if(kv.Value != null)
                    FillSubObject(kv.Value, fi, null, fi.FieldType, fill);
            }
            else
            {
                PropertyInfo pi = FindProperty(properties, key);
                if(pi != null)
                {
                    if(kv.Value != null)
                        FillSubObject(kv.Value, null, pi, pi.PropertyType, fill);
                }
            }
        }
    }

    /// <summary>
    /// Returns the value written, or null for list and array members, which it never fills.
    /// </summary>
    static object FillSubObject(object jsonVal, FieldInfo f, PropertyInfo p, System.Type elementType, object parent)
    {
        object newObj = null;

        if(elementType.IsGenericType && elementType.GetGenericTypeDefinition() == typeof(List<>))
        {
            //This won't quite work, we don't have access to the parent or desired type early enough
            return null;
        }
        else if(elementType.IsArray)
        {
            //This won't quite work either, we don't have access to the parent or desired type early enough
            return null;
        }
        else if(jsonVal is Hashtable) //The value in theory can be an object or another collection
        {
            // Uses the member's current value. The member must already hold an instance for
            // FillObject to fill; a struct is filled in a copy, which is written back.
            if(f != null)
                newObj = f.GetValue(parent);
            else
                newObj = p.GetValue(parent, null);
            FillObject(newObj, jsonVal as Hashtable);
            if(elementType.IsValueType)
                SetFillValue(parent, f, p, newObj);
        }
        else
        {
            try
            {
                //Hack to support enums of specific numbers which don't have the correct type wrapper
                if(elementType.IsEnum && jsonVal is string)
                {
                    // Enum.Parse accepts either a member name or a numeric string, so both "Red"
                    // and "2" work for an enum member.
                    newObj = Enum.Parse(elementType, jsonVal as string);
                }
				//Special case for this other bool thing
				else if(jsonVal is string && elementType == typeof(bool))
				{
					string boolVal = (string)jsonVal;
					// Only the exact string "1" gives true; "0", "true" or any other string gives
					// false.
					if( boolVal == "1")
					{
						newObj = true;
					}
					else
					{
						newObj = false;
					}
				}
                else
                {
                    // Covers JSON numbers and other scalar values; for example a number 3.0
                    // becomes 3 for an int member.
                    newObj = Convert.ChangeType(jsonVal, elementType);
                }
                SetFillValue(parent, f, p, newObj);
            }
            catch(Exception e)
            {
                // A failed conversion is logged rather than rethrown, so the rest of the object
                // still loads and this member keeps its value.
                CIdolDebug.PrintWarning("JsonVal: " + jsonVal.GetType().ToString() + " - ElementType: " + elementType.ToString());
                CIdolDebug.PrintError("Error converting type " + e.Message);
            }
        }
        return newObj;
    }
    /// <summary>
    /// A field takes precedence over a property; p is only used when f is null.
    /// </summary>
    static void SetFillValue(object fill, FieldInfo f, PropertyInfo p, object val)
    {
        if(f != null)
            f.SetValue(fill, val);
        else
            p.SetValue(fill, val, null);
    }
    
    //Main entry point for object construction from json string
    public static object CreateObject(Hashtable ht, object parent, MemberInfo parentInfo, DataEditor.ProjectObject prj, int fixupRank1Index = -1, int fixupRank2Index = -1)
    {
        // Only the text before the first comma of $type is used, so "Game.Foo, Assembly-CSharp"
        // resolves as "Game.Foo". Without an assembly name, Type.GetType searches only the calling
        // assembly and the core library, which is why the lookup is retried with ", UnityEngine"
        // for types defined in that assembly.
        string assemblyTxt = JsonUtil.JsonString(ht, TYPE_SPECIFIER, null);
        if(assemblyTxt == null)
        {
            CIdolDebug.PrintError("Error, encountered a JSON object with no " + TYPE_SPECIFIER + " identifier. Can't serialize it");
            return null;
        }
        string[] assemblyList = assemblyTxt.Split(new char[]{','});
        Type desiredType = System.Type.GetType(assemblyList[0]);
        if(desiredType == null)
            desiredType = System.Type.GetType(assemblyList[0] + ", UnityEngine");
        if(desiredType == null)
        {
            CIdolDebug.PrintError("Error, encountered a JSON object with type " + assemblyList[0] + ". There is no matching type in your game code");
            return null;
        }
        return CreateObject(desiredType, ht, parent, parentInfo, prj, fixupRank1Index, fixupRank2Index);
    }
    
    public static DataEditor.ProjectObject m_currentProject = null;

    /// <summary>
    /// Create an object of the given type from json.
    /// </summary>
    /// <param name="t">The type of the current object.</param>
    /// <param name="ht">The hash table from json.</param>
    /// <param name="parent">The parent to our current object.</param>
    /// <param name="prj">The project EditableDataObject.</param>
    /// <param name="fixupRank1Index">Fixup rank1 index.</param>
    /// <param name="fixupRank2Index">Fixup rank2 index (only used with 2D array).</param>
    public static object CreateObject(Type t, Hashtable ht, object parent, MemberInfo parentInfo, DataEditor.ProjectObject prj, int fixupRank1Index = -1, int fixupRank2Index = -1)
    {
        if(t == null)
        {
            CIdolDebug.PrintError ("Create Object's type is null somehow!");
        }
        // A pointer creates nothing. It records the owner, member and indices and returns null,
        // which the caller stores as a placeholder that FixupPointers later overwrites with the
        // target.
        if(t.Equals(typeof(DataEditor.EditableDataObjectPointer)))
        {
            //Create a pointer fixup entry and dump out
            FixupEntry fe = new FixupEntry();
            fe.m_objectId = JsonUtil.JsonString(ht, EditableDataObjectFactory.POINTER_REF_UNIQUE_ID, null);
            fe.m_objTofixup = parent;
            fe.m_mi = parentInfo;
            fe.m_rank1Index = fixupRank1Index;
            fe.m_rank2Index = fixupRank2Index;
            EditableDataObjectFactory.s_pendingFixups.Add(fe);
            return null;
        }
        if(t.Equals(typeof(DataEditor.DatabasePointer)))
        {
        	// A database pointer is resolved immediately through StaticDatatableManager and needs
        	// both the "id" and "tableName" keys.
        	string id = ht["id"].ToString();
        	string table = ht["tableName"].ToString();
        	
            return StaticDatatableManager.Singleton.GeTableObjPtr(table, id);
        }


        //Create object
        object obj = System.Activator.CreateInstance(t);

        // The parent link is set only when the parent is itself an EditableDataObject; otherwise
        // it is null.
        DataEditor.EditableDataObject eo = obj as DataEditor.EditableDataObject;
        if(eo != null)
        {
            eo.m_parent = parent as DataEditor.EditableDataObject;
        }
        DataEditor.ProjectObject po = obj as DataEditor.ProjectObject;
        
        // A ProjectObject becomes prj for all of its descendants, so their registry entries record
        // this project. It also stays pushed on the asset manager while its members are built, and
        // the finally block pops it even when loading throws.
        if(po != null)
        {
            CAssetManager.Singleton.Push(po);
            prj = po;
        }


        try
        {
            FieldInfo[] fields = t.GetFields();
            PropertyInfo[] properties = t.GetProperties();

            // Keys with no matching member are skipped; FindField and FindProperty also try the
            // name with an "m_" prefix.
            foreach(DictionaryEntry kv in ht)
            {
                string key = kv.Key as string;
                // Fields are looked up first, so a field wins over a property of the same name.
                FieldInfo fi = FindField(fields, key);
                if(key.Equals(EditableDataObjectFactory.TYPE_SPECIFIER))
                    continue;
                if(fi != null)
                {
                    // A JSON null explicitly clears the field. A non-null value that was a pointer
                    // also leaves the field null for now, until FixupPointers fills it.
                    if(kv.Value != null)
                    {
                        object newObj = CreateSubObject(kv.Value, fi.FieldType, obj, fi, prj);
                        fi.SetValue(obj,newObj);
                    }
                    else
                        fi.SetValue(obj,null);
                }
                else
                {
                    PropertyInfo pi = FindProperty(properties, key);
                    if(pi != null)
                    {
                        // Unlike the field path, a JSON null is passed on to CreateSubObject, and
                        // its result is assigned to the property.
                        object newObj = CreateSubObject(kv.Value, pi.PropertyType, obj, pi, prj);
                        pi.SetValue(obj, newObj, null);
                    }
                }
            }
        
            // Assets are loaded only after all their members are filled. Assets held in a
            // ProjectObject's referencedProjects member are not loaded here.
            DataEditor.EditableDataObjectAsset asset = obj as DataEditor.EditableDataObjectAsset;
            if(asset != null)
            {

            	if(!((parent is DataEditor.ProjectObject) && parentInfo.Name.Contains("referencedProjects")))
            	{
            		CAssetManager.Singleton.LoadAsset(asset, m_currentLoadedAsset);
            	}

            }
            if(eo != null)
            {
                // Registration runs after the members are built, so nested objects are registered
                // before their parent.
                if(eo.uniqueId == null)
                {
                    CIdolDebug.PrintError("Error, object of type " + t.ToString() + " has no uniqueid. This probably means that it's an editabledataobject on game side, but not on tool side");
                }
                else
                {
                    // On a duplicate id, a later object from the same project replaces the earlier
                    // one in the registry; an object from another project is not registered and
                    // the first one is kept.
                    if(s_objectRegistry.ContainsKey(eo.uniqueId))
                    {
                        CIdolDebug.PrintError("Possible object clash, registering an object that's already in the registry");
                        RegistryObj rObj = s_objectRegistry[eo.uniqueId];
                        if(rObj.m_project == prj)
                        {
                            rObj.m_obj = eo;
                        }
                        else
                        {
                            CIdolDebug.PrintError("Error: Prj on the same, Possible object clash,not registering an object that's already in the registry");
                        }

                    }
                    else if(eo.Registerable)
                    {
                        // Only Registerable objects are added here, so an object that is not
                        // registerable can only be a pointer target when it replaces an entry in
                        // the duplicate branch above.
                        RegistryObj rObj = new RegistryObj();
                        rObj.m_obj = eo;
                        rObj.m_project = prj;
                        EditableDataObjectFactory.s_objectRegistry.Add(eo.uniqueId, rObj);
                    }
                }
            }
        }
        finally
        {
            if(po != null)
            {
                CAssetManager.Singleton.Pop();
            }
        }
        return obj;
    }

    /// <summary>
    /// parent and parentInfo are the list's owner and member, not the list, and each element passes
    /// its index i, so pointer elements become fixups for the right slot. A null jsonVal throws at
    /// Count after the empty list is created, so the catch logs it and the empty list is returned;
    /// any other failure returns the partly filled list.
    /// </summary>
    static object CreateList(ArrayList jsonVal, System.Type desiredType, object parent, MemberInfo parentInfo, DataEditor.ProjectObject prj)
    {
        if(jsonVal == null)
        {
            CIdolDebug.Print("Looking at null!");
        }
        object list = null;
        // For List<T> this is T, the declared type each element is converted to.
        Type elementType = desiredType.GetGenericArguments()[0];
        try
        {
            //Reconstitute the List
            list = System.Activator.CreateInstance(desiredType);
            for(int i = 0; i < jsonVal.Count; ++i)
            {
                object jsonObj = jsonVal[i];
                object newObj = CreateSubObject(jsonObj, elementType, parent, parentInfo, prj, i);
                desiredType.GetMethod("Add").Invoke(list, new System.Object[]{newObj});
            }
        }
        catch(System.Exception e)
        {
            CIdolDebug.PrintError("Deserialize error converting JSON data " + e.ToString());
        }
        return list;
    }

    /// <summary>
    /// Create a sub object from a json value
    /// </summary>
    /// <param name="jsonVal">The Json value</param>
    /// <param name="elementType">Element type.</param>
    /// <param name="parent">Parent object.</param>
    /// <param name="parentInfo">Parent info.</param>
    /// <param name="prj">Project, which is our ProjectObject.</param>
    /// <param name="fixupRank1Index">Fixup rank1 index.</param>
    /// <param name="fixupRank2Index">Fixup rank2 index (only used with 2D array).</param>
    public static object CreateSubObject(object jsonVal, System.Type elementType, object parent, MemberInfo parentInfo, DataEditor.ProjectObject prj, int fixupRank1Index = -1, int fixupRank2Index = -1)
    {
        // The declared member type decides the path: List<>, then array, then a JSON object, then
        // a scalar. If the JSON shape does not match, for example an object given for a list
        // member, the "as ArrayList" yields null.
        object subObj = null;

        if(elementType.IsGenericType && elementType.GetGenericTypeDefinition() == typeof(List<>))
        {
            subObj = CreateList((jsonVal as ArrayList), elementType, parent, parentInfo, prj);
        }
        else if(elementType.IsArray)
        {
            subObj = CreateArray((jsonVal as ArrayList), elementType, parent, parentInfo, prj);
        }
        else if(jsonVal is Hashtable) /// It's not a generic type or array, so here you are, creating an object. 
        {
            // A nested object is built from its own $type, not from elementType, so an object of a
            // derived type can be stored in a member declared as its base type. The indices are
            // passed on so pointer fixups know their slot.
            subObj = CreateObject(jsonVal as Hashtable, parent, parentInfo, prj, fixupRank1Index, fixupRank2Index);
        }
        else
        {
            try
            {
                //Hack to support enums of specific numbers which don't have the correct type wrapper
                if(elementType.IsEnum && jsonVal is string)
                {
                    subObj = Enum.Parse(elementType, jsonVal as string);
                }
                else if(jsonVal is string && elementType == typeof(bool))
				{
					string boolVal = (string)jsonVal;
					if( boolVal == "1")
					{
						subObj = true;
					}
					else
					{
						subObj = false;
					}
				}
                else
                {
                    subObj = Convert.ChangeType(jsonVal, elementType);
                }
            }
            catch(Exception e)
            {
                // On failure the sub-object is returned as null, and the owner and member are
                // logged.
                CIdolDebug.PrintWarning("Attempting to set value: " + parent.ToString() + " - Member: " + parentInfo.Name);
                CIdolDebug.PrintWarning("JsonVal: " + (jsonVal == null ? "null" : jsonVal.GetType().ToString()) + " - ElementType: " + elementType.ToString());
                CIdolDebug.PrintError("Error converting type " + e.Message);
            }
        }
        return subObj;
    }

    /// <summary>
    /// Rank 1 arrays are sized to the JSON element count, rank 2 arrays go to Create2DArray, and
    /// any higher rank returns null.
    /// </summary>
    static object CreateArray(ArrayList jsonVal, System.Type desiredType, object parent, MemberInfo parentInfo, DataEditor.ProjectObject prj)
    {
        object array = null;
        Type elementType = desiredType.GetElementType();
        try
        {
            //Reconstitute the array
            int rank = desiredType.GetArrayRank();
            if(rank == 2)
                return Create2DArray(jsonVal, desiredType, parent, parentInfo, prj);
            if(rank == 1)
            {
                array = System.Activator.CreateInstance(desiredType, jsonVal.Count);
            }
            else
            {
                CIdolDebug.PrintError("EditableDataObjectFactory can't handle arrays with " + rank + " dimensions");
                return null;
            }
            
            Array arrayObj = array as Array;
            if(arrayObj == null)
            {
                CIdolDebug.PrintError("Error in deserializing an array");
                return null;
            }
            for(int i = 0; i < jsonVal.Count; ++i)
            {
                // JSON nulls are stored as null rather than converted; Array.SetValue gives a
                // value-type element its default value.
                if(jsonVal[i] != null)
                {
                    //3 options at this point, a pointer, a hashtable, or an actual value
                    object jsonObj = jsonVal[i];
                    // The index i lets a pointer element be queued as a fixup for this slot.
                    object newObj = CreateSubObject(jsonObj, elementType, parent, parentInfo, prj, i);
                    arrayObj.SetValue(newObj, i);
                }
                else
                {
                    arrayObj.SetValue(null,i);
                }
            }
        }
        catch(System.Exception e)
        {
            // After an exception the array is returned with the elements set so far.
            CIdolDebug.PrintError("Deserialize error converting JSON data " + e.ToString());
        }
        return array;
    }

    /// <summary>
    /// Expects a JSON array of rows, e.g. [[1,2],[3,4]] gives a 2x2 array whose element [1,0] is 3.
    /// The row count comes from the outer list and the column count from the first row. Every row
    /// must have that length, or null is returned. An empty outer list throws at jsonVal[0], which
    /// the catch logs, returning null.
    /// </summary>
    static object Create2DArray(ArrayList jsonVal, System.Type desiredType, object parent, MemberInfo parentInfo, DataEditor.ProjectObject prj)
    {
        object array = null;
        Type elementType = desiredType.GetElementType();
        try
        {
            int rank1Count = jsonVal.Count;
            ArrayList baseDim = jsonVal[0] as ArrayList;
            if(baseDim == null)
            {
                CIdolDebug.PrintError("Error in deserializing 2D array");
                return null;
            }
            int rank2Count = baseDim.Count;

            array = System.Activator.CreateInstance(desiredType, rank1Count, rank2Count);
            Array arrayObj = array as Array;
            if(arrayObj == null)
            {
                CIdolDebug.PrintError("Error in deserializing a 2D array");
                return null;
            }
            
            int[] indices = new int[2];
            for(int i = 0; i < jsonVal.Count; ++i)
            {
                indices[0] = i;
                ArrayList baseArray = jsonVal[i] as ArrayList;
                if(baseArray == null)
                {
                    CIdolDebug.PrintError("Error in deserializing 2D array");
                    return null;
                }
                if(baseArray.Count != rank2Count)
                {
                    CIdolDebug.PrintError("Error, 2D array with different sized rows");
                    return null;
                }
                for(int j = 0; j < baseArray.Count; ++j)
                {
                    indices[1] = j;
                    // Both indices are passed so that a pointer element is fixed up at [i, j].
                    object o = CreateSubObject(baseArray[j], elementType, parent, parentInfo, prj, i, j);
                    arrayObj.SetValue(o, indices);
                }
            }
        }
        catch(Exception e)
        {
            CIdolDebug.PrintError("Deserialize error converting JSON data " + e.ToString());
        }
        return array;
    }

    /// <summary>
    /// Matches the name exactly (case-sensitive), then retries once with an "m_" prefix, so the key
    /// "gold" finds the field m_gold. The recursion ends because the retried name already starts
    /// with "m_".
    /// </summary>
    public static FieldInfo FindField (FieldInfo [] fields, string name)
    {
        foreach(FieldInfo f in fields)
        {
            if(f.Name.Equals(name))
            {
                return f;
            }
        }
        if(!name.StartsWith("m_"))
            return FindField(fields, "m_" + name);
        return null;
    }

    /// <summary>
    /// Same lookup rule as FindField: an exact name first, then the name with an "m_" prefix.
    /// </summary>
    public static PropertyInfo FindProperty (PropertyInfo [] properties, string name)
    {
        foreach(PropertyInfo p in properties)
        {
            if(p.Name.Equals(name))
            {
                return p;
            }
        }
        if(!name.StartsWith("m_"))
            return FindProperty(properties, "m_" + name);
        return null;
    }
    
    /// <summary>
    /// The inverse of LoadProjectDebug: the root object and everything it holds become one JSON
    /// string.
    /// </summary>
    public static string SaveProject(object rootObj)
    {
        Hashtable rootHt = new Hashtable();
        HashObject(rootObj, rootHt);
        return MiniJSON.jsonEncode(rootHt);
    }
    
    //Main entry point for serialization from object to json
    public static void HashObject(object obj, Hashtable ht)
    {
        // The type name written here is what CreateObject later resolves from $type.
        Type t = obj.GetType();
        try
        {
            // Add throws if ht already holds $type. That is logged and the fields are still
            // written.
            ht.Add(TYPE_SPECIFIER, t.ToString());
        }
        catch(System.ArgumentException e)
        {
            CIdolDebug.PrintWarning("Hashing a type failed! " + e.Message);
        }
        // Only public instance fields are saved; properties are not written, even though
        // CreateObject can load them.
        FieldInfo[] myFieldInfo = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
        for(int i = 0; i < myFieldInfo.Length; i++)
        {
            //Ignore these bindings
            EditableSerializeAttrFlags[] attrs = (myFieldInfo[i].GetCustomAttributes(typeof(EditableSerializeAttrFlags), true)) as EditableSerializeAttrFlags[];
            // Only the first EditableSerializeAttrFlags on the field is consulted.
            if(attrs.Length > 0)
            {
                if(attrs[0].m_flagType == EditableSerializeAttrFlags.eFlagType.kIgnore)
                {
                    continue;
                }
                else if(attrs[0].m_flagType == EditableSerializeAttrFlags.eFlagType.kPointer)
                {
                    // A pointer field is saved as a reference ($type plus refUniqueId) instead of
                    // inline. It can only be restored if its target is also loaded and registered.
                    // A null pointer is omitted.
                    object val = myFieldInfo[i].GetValue(obj);
                    if(val == null)
                        continue;
                    
                    // Both list and array pointer fields go through HashArrayPointers, which
                    // writes one JSON array.
                    if(myFieldInfo[i].FieldType.IsGenericType && myFieldInfo[i].FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        ht.Add(myFieldInfo[i].Name, HashArrayPointers(val));
                    else if(myFieldInfo[i].FieldType.IsArray)
                        ht.Add(myFieldInfo[i].Name, HashArrayPointers(val));
                    else
                    {
                        if(val == null)
                            ht.Add(myFieldInfo[i].Name, null);
                        else
                            ht.Add(myFieldInfo[i].Name, HashPointer(val as DataEditor.EditableDataObject));
                    }
                }
            }
            else if(attrs.Length == 0)
            {
                // A null field is left out of the JSON, so on load the member keeps whatever value
                // the constructor set.
                object val = myFieldInfo[i].GetValue(obj);
                if(val == null)
                    continue;
                if(myFieldInfo[i].FieldType.IsGenericType && myFieldInfo[i].FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    ht.Add(myFieldInfo[i].Name, HashList(val));
                }
                else if(myFieldInfo[i].FieldType.IsArray)
                {
                    ht.Add(myFieldInfo[i].Name, HashArray(myFieldInfo[i], val));
                }
                else if(myFieldInfo[i].FieldType == typeof(string))
                {
                    if(val != null)
                        ht.Add(myFieldInfo[i].Name, val);
                }
                else if(IsClassOrStruct(myFieldInfo[i].FieldType))
                {
                    // A nested class or struct is written as its own object with its own $type,
                    // which is what lets CreateObject rebuild derived types.
                    Hashtable subHt = new Hashtable();
                    ht.Add(myFieldInfo[i].Name, subHt);
                    HashObject(val, subHt);
                }
                else
                {
                    try
                    {
                        // Enums are written by name, which Enum.Parse reads back on load.
                        if(myFieldInfo[i].FieldType.IsEnum)
                            ht.Add(myFieldInfo[i].Name, val.ToString());
                        else
                            ht.Add(myFieldInfo[i].Name, val);
                    }
                    catch(Exception e)
                    {
                        CIdolDebug.PrintError("Error json exporting type " + e.Message);
                    }
					
                }
            }
        }
	}

    /// <summary>
    /// True for every class (including string and arrays) and for structs that are neither enums
    /// nor primitives; false for int, float, bool and enums.
    /// </summary>
    static bool IsClassOrStruct(System.Type type)
    {
        return (type.IsClass || (type.IsValueType && !type.IsEnum && !type.IsPrimitive));
    }

    /// <summary>
    /// Each item is handled by its runtime type. Null items stay as JSON null, nested lists become
    /// nested arrays, strings and primitive values are written as they are, and enums are written
    /// by name.
    /// </summary>
    static object HashList(object fieldValue)
    {
        ArrayList arr = new ArrayList();
        System.Collections.IEnumerable items = fieldValue as System.Collections.IEnumerable;
        foreach(object item in items)
        {
            if(item == null)
                arr.Add(null);
            else if(item.GetType().IsGenericType && item.GetType().GetGenericTypeDefinition() == typeof(List<>))
                arr.Add(HashList(item));
            else if(item.GetType() == typeof(string)) //string is a class but has to be treated like a value
                arr.Add(item);
            else if(IsClassOrStruct(item.GetType()))
            {
                Hashtable subHt = new Hashtable();
                arr.Add(subHt);
                HashObject(item, subHt);
            }
            else if(item.GetType().IsEnum)
                arr.Add(item.ToString());
            else
                arr.Add(item);
        }
        return arr;
    }
    /// <summary>
    /// The rank is taken from the field's declared type: 2 goes to Hash2DArray, rank 1 is handled
    /// here, and any other rank returns null.
    /// </summary>
    static object HashArray(FieldInfo fi, object fieldValue)
    {
        int rank = fi.FieldType.GetArrayRank();
        if(rank == 2)
            return Hash2DArray(fi, fieldValue);
        else if(rank != 1)
        {
            CIdolDebug.PrintError("Don't currently support arrays of " + rank + " dimensions");
            return null;
        }
            
        
        ArrayList arr = new ArrayList();
        System.Collections.IEnumerable items = fieldValue as System.Collections.IEnumerable;
        foreach(object item in items)
        {
            arr.Add(HashArrayObject(item));
        }
        return arr;
    }
    
    /// <summary>
    /// Applies the same rules to one element that HashList applies to each item, returning the
    /// value instead of adding it.
    /// </summary>
    static object HashArrayObject(object item)
    {
        if(item == null)
            return null;
        if(item.GetType().IsGenericType && item.GetType().GetGenericTypeDefinition() == typeof(List<>))
            return HashList(item);
        else if(item.GetType() == typeof(string)) //string is a class but has to be treated like a value
            return item;
        else if(IsClassOrStruct(item.GetType()))
        {
            Hashtable subHt = new Hashtable();
            HashObject(item, subHt);
            return subHt;
        }
        else if(item.GetType().IsEnum)
        {
            return item.ToString();
        }
        else
            return item;
    }
    
    /// <summary>
    /// Writes row i as a list of elements [i, 0..n-1], so a 2x3 array becomes 2 lists of 3, the
    /// layout Create2DArray reads back.
    /// </summary>
    static object Hash2DArray(FieldInfo fi, object fieldValue)
    {
        ArrayList rank1 = new ArrayList();
        Array outerArr = fieldValue as Array;
        for(int i = 0; i < outerArr.GetLength(0); ++i)
        {
            ArrayList rank2 = new ArrayList();
            for(int j = 0; j < outerArr.GetLength(1); ++j)
            {
                object val = outerArr.GetValue(i,j);
                if(val == null)
                    rank2.Add(val);
                else
                    rank2.Add(HashArrayObject(val));
            }
            rank1.Add(rank2);

        }
        return rank1;
    }
    
    /// <summary>
    /// Produces {"$type": pointer type name, "refUniqueId": target id}; on load CreateObject turns
    /// this object into a fixup entry.
    /// </summary>
    static object HashPointer(DataEditor.EditableDataObject eObj)
    {
        Hashtable ht = new Hashtable();
        ht.Add(EditableDataObjectFactory.TYPE_SPECIFIER, typeof(DataEditor.EditableDataObjectPointer).ToString());
        ht.Add(EditableDataObjectFactory.POINTER_REF_UNIQUE_ID, eObj.uniqueId);
        return ht;
    }
    /// <summary>
    /// The foreach casts each element to EditableDataObject, so a pointer collection of any other
    /// element type throws here.
    /// </summary>
    static object HashArrayPointers(object fieldValue)
    {
        ArrayList arr = new ArrayList();
        System.Collections.IEnumerable items = fieldValue as System.Collections.IEnumerable;
        foreach(DataEditor.EditableDataObject item in items)
        {
            if(item == null)
                arr.Add(null);
            else
                arr.Add(HashPointer(item));
        }
        return arr;
    }

    /// <summary>
    /// The ids are collected first because removing from the dictionary while its Values are being
    /// enumerated would throw. Pending fixups that point into the project are left in place.
    /// </summary>
    public static void DestroyObjects(DataEditor.ProjectObject po)
    {
        List<string> toremove = new List<string>();
        foreach(RegistryObj rObj in EditableDataObjectFactory.s_objectRegistry.Values)
        {
            if(rObj.m_project == po)
                toremove.Add(rObj.m_obj.uniqueId);
        }
        foreach(string str in toremove)
        {
            EditableDataObjectFactory.s_objectRegistry.Remove(str);
        }
    }


}
