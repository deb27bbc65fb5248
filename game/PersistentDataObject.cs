using System;
using System.Collections;
using System.Linq.Expressions;

public class PersistentDataObject
{
    public virtual int m_id { get;  set; }
    protected PersistentDataObject m_restoreValues = null;
    private Hashtable pendingSaves = null;
    /// <summary>
    /// Gives the member name from a lambda, for example () =&gt; m_gold gives "m_gold". The body
    /// must be a plain member access, or the cast throws.
    /// </summary>
    public static string MemberName<T>(Expression<Func<T>> expr)
    {
       MemberExpression mExpr = (MemberExpression)expr.Body;
       return mExpr.Member.Name;
    }
    
	public void AddPendingSave(string member, object value)
    {
        string nameOnly = string.Empty;
        
        // "m_gold" saves under "gold", and "gold" saves as is. "m_max_hp" saves under "max_hp". Other
        // names log and are stored under an empty key.
        string[] parts = member.Split(new char[]{'_'});
        
        
        
        if(parts.Length == 1)
            nameOnly = parts[0];
        else
        if(parts[0] == "m")
            nameOnly = member.Substring(2);
        else
        {
            CIdolDebug.Print("Member " + member + " is inconsistently named.  Unable to save magically!");
        }
        if(pendingSaves == null)
        {
            // The first pending change seeds the id, so every save batch carries the record's id.
            pendingSaves = new Hashtable();
            pendingSaves.Add("id", m_id);
        }
        if(this.pendingSaves.ContainsKey(nameOnly))
        {
            pendingSaves[nameOnly] = value;
        }
        else
            pendingSaves.Add(nameOnly, value);
        
       	
    }
    
    public Hashtable SaveObject()
    {
        //Output is id plus whatever has been added since last save
        if(pendingSaves == null || pendingSaves.Count == 0)
            return null;
        return pendingSaves;
      
    }
    
    public void SaveComplete()
    {
        if(pendingSaves != null)
            pendingSaves.Clear();
        pendingSaves = null;
        if(m_restoreValues != null)
            m_restoreValues = null;
    }
    
    //Some implementations Query the Database for their previous values
    public virtual void RestoreOldState()
    {
	
    }
}
