/*
 * Extends the keyed table with a server sync and an on-disk cache for each master. A sync first
 * loads the cache, then, unless skipped while a cache exists, asks the server for changes since
 * lastSync, merges them and writes the whole table back. lastSync travels with the rows, both in
 * the server reply and in the cache file.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class MasterDataBase<TSelf, TData> : DataTableBase<TSelf, TData> where TSelf : new() where TData : DataBase
{
    protected string lastSync;

    public class SyncResultBase
    {
        public TData[] data;
        public string last_sync;
    }


    public MasterDataBase()
    {
    }

    // 同期済みで、かつデータがあるならスキップ
    public virtual IEnumerator Sync(bool skip = false, bool force = false)
    {
        yield return GameManager.Instance.StartCoroutine(_Sync(skip, force));
    }

    protected virtual IEnumerator _Sync(bool skip = false, bool force = false)
    {
        // まずはキャッシュの読み込み
        if (Load() == false)
        {
            // A skip request is honoured only when a cache was loaded, so a run without a readable
            // cache always contacts the server.
            skip = false;
        }


        if (skip == false)
        {
            var api = WebAPI.Instance;

            var param = new JsonData();
            param["name"] = GetName();

            // last_sync is left out of the request when force is set or when no sync has been
            // recorded yet.
            if (force == false && lastSync != null)
            {
                param["last_sync"] = lastSync;
            }
            yield return api.RequestApi("syncMaster", param, false);

            var list = api.GetObject<SyncResultBase>();
            // A null reply leaves the table and the cache as they were; an empty data array also
            // keeps the old lastSync, but Save still rewrites the cache.
            if (list != null)
            {
                Set(list.data, list.last_sync);
                Save(); // 更新
            }
        }
    }

    public virtual bool Set(TData[] list, string lastSync = null)
    {
        if (base.Set(list) == false)
            return false;

        if (lastSync != null)
            this.lastSync = lastSync;

        return true;
    }

    public class SaveData
    {
        public TData[] list;
        public string lastSync;
    }

    public string GetCacheDirectory()
    {
        return UnityEngine.Application.temporaryCachePath + "/master";
    }
    /// <summary>
    /// The name is the 32 lowercase hex digits of the MD5 hash of GetName in UTF-8, so each master
    /// gets its own fixed file.
    /// </summary>
    public string GetCacheFilename()
    {
        // md5でハッシュしちゃいます
        var byte_data = System.Text.Encoding.UTF8.GetBytes(GetName());
        var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] byte_hash = md5.ComputeHash(byte_data);
        string filename = string.Empty;

        foreach (byte b in byte_hash)
        {
            filename += b.ToString("x2");
        }

        return GetCacheDirectory() + "/" + filename;
    }

    public virtual bool Save()
    {
        LocalFile.CreateDirectory(GetCacheDirectory());

        var savedata = new SaveData();
        savedata.list = ToArray();
        savedata.lastSync = lastSync;

        var filename = GetCacheFilename();
        return LocalFile.Save(filename, savedata);
    }

    public virtual bool Load()
    {
        LocalFile.CreateDirectory(GetCacheDirectory());
        var filename = GetCacheFilename();
        var data = LocalFile.Load<SaveData>(filename);
        // A cache that holds no rows still returns true here, because the result of Set is not
        // checked.
        if (data == null)
            return false;

        Set(data.list, data.lastSync);
        return true;
    }
}
