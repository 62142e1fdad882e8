/*
 * Adds a pull from the server to the keyed table, for data that belongs to the current user.
 */
using System.Collections.Generic;
using System.Collections;
using LitJson;

/// <summary>
/// ユーザーデータ
/// </summary>
public class UserDataBase<TSelf, TData> : DataTableBase<TSelf, TData> where TSelf : new() where TData : DataBase
{
    /// <summary>
    /// サーバからの同期
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerator Sync()
    {
        yield return GameManager.Instance.StartCoroutine(_Sync());
    }

    /// <summary>
    /// 同期内部処理
    /// </summary>
    /// <returns></returns>
    protected IEnumerator _Sync()
    {
        // The request names the table by GetName and identifies the user by id and access key.
        var param = new JsonData();
        param["model"] = GetName();
        param["user_id"] = UserManager.User.user_id;
        param["access_key"] = UserManager.User.access_key;
        yield return WebAPI.Instance.RequestApi("syncUser", param, false);

        var list = WebAPI.Instance.GetObject<TData[]>();
        // Rows are merged into the table rather than replacing it, so rows missing from the reply
        // stay; a null or empty reply changes nothing.
        if (list != null)
        {
            Set(list);
        }
    }
}
