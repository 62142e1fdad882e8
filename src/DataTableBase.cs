/*
 * Keeps one shared table of rows per subclass, keyed by integer and created once as the static
 * instance of TSelf. Rows enter only through Set, which keys each row by its GetPrimaryKey and
 * checks IsValid; the other members read that same dictionary.
 */
using System.Linq;
using System.Collections.Generic;
using LitJson;

public class DataBase
{
    public virtual int GetPrimaryKey()
    {
        return 0;
    }

    public virtual bool IsValid()
    {
        return true;
    }
}

public class DataTableBase<TSelf, TData> where TSelf : new() where TData : DataBase
{
    private static TSelf instance = new TSelf();

    protected DataTableBase()
    {
        var script = GameManager.Instance;
    }

    public static TSelf Instance { get { return instance; } }

    public virtual string GetName()
    {
        return "base";
    }

    protected Dictionary<int, TData> table = new Dictionary<int, TData>();

    public virtual bool Exist(int key)
    {
        return table.ContainsKey(key);
    }

    /// <summary>
    /// Returns null for a missing key, since TData is a class.
    /// </summary>
    public virtual TData Get(int key)
    {
        if (table.ContainsKey(key) == false)
            return default(TData);
        return table[key];
    }

    /// <summary>
    /// Returns false and changes nothing for a null or empty array; rows that share a key overwrite
    /// each other, so the last one wins.
    /// </summary>
    public virtual bool Set(TData[] list)
    {
        if (list == null || list.Length == 0)
            return false;

        foreach (TData elem in list)
        {
            var key = elem.GetPrimaryKey();
            Set(key, elem);
        }
        return true;
    }

    /// <summary>
    /// An invalid row is never stored, and it also deletes any row already stored under its key.
    /// </summary>
    public virtual void Set(int key, TData data)
    {
        if (!data.IsValid())
        {
            if (table.ContainsKey(key))
                table.Remove(key);
            return;
        }

        table[key] = data;
    }

    public virtual Dictionary<int, TData> GetTable()
    {
        return table;
    }

    public virtual TData[] ToArray()
    {
        return table.Values.ToArray();
    }

    public int Count { get { return table.Values.Count; } }
}
