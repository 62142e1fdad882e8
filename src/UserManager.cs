/*
 * Keeps the player's account in one shared instance and drives the start-up sync. The saved record
 * is loaded or, failing that, a legacy record is decrypted. The account is then fetched from the
 * server, and after that the other managers sync in a fixed order. Status is the signal between
 * the steps: SyncUser leaves it RUNNING to let _Sync continue, and any other value ends the sync
 * early. The static times anchor the stamina and ticket clocks to Time.time at the last status
 * fetch.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

public class UserManager {

    public enum Status {
        NONE,
        RUNNING,
        NEW_USER,
        OLD_USER,
        FILE_CORRUPT,
        FILE_ERROR,
        SYNC_ERROR,
        SYNC_COMPLETE,
    }

    private const string LOCAL_FILENAME = "tigers2016_data";

    private UserManager()
    {
    }

    private static UserManager instance = new UserManager();

    /// <summary>
    /// Set from Time.time when the class first loads; SyncUserStatus replaces all three.
    /// </summary>
    public static float UserStatusSyncTime = Time.time;
    public static float UserStatusStaminaTime = Time.time;
    public static float UserStatusTicketTime = Time.time;

    private Status status = Status.NONE;
    private bool login = false;
    private UserData user = new UserData();
    private UserStatusData userStatus = new UserStatusData();

    public static UserManager Instance
    {
        get
        {
            return instance;
        }
    }

    public static UserData User
    {
        get
        {
            return instance.user;
        }
    }

    public static UserStatusData UserStatus
    {
        get
        {
            return instance.userStatus;
        }
    }

    public Status GetStatus() {
        return status;
    }

    public IEnumerator Sync(bool force = false)
    {
        yield return GameManager.Instance.StartCoroutine(_Sync(force));
    }

    protected IEnumerator _Sync(bool force = false)
    {
        // A second caller during a running sync waits for it to finish and then returns without
        // syncing again; force skips this wait and starts over.
        if (!force && status == Status.RUNNING)
        {
            while (status == Status.RUNNING)
            {
                yield return null;
            }
            yield break;
        }
        status = Status.RUNNING;

        yield return SyncUser();
        // SyncUser leaves status RUNNING only when the account and its status load and the
        // tutorial is past the listed states. NEW_USER or OLD_USER here means the other managers
        // are not synced, and status stays at that value.
        if (status == Status.NEW_USER || status == Status.OLD_USER)
        {
            yield break;
        }
        if (status == Status.FILE_ERROR || status == Status.FILE_CORRUPT || status == Status.SYNC_ERROR)
        {
            yield break;
        }

        // Reached only while status is RUNNING; each manager's Sync finishes before the next one
        // starts.
        yield return UserQuestManager.Instance.Sync();
        yield return UserItemManager.Instance.Sync();
        yield return UserPresentManager.Instance.Sync();
        yield return TeamMemberManager.Instance.Sync();
        yield return TeamOrderManager.Instance.Sync();
        yield return MemberSkillManager.Instance.Sync();

        status = Status.SYNC_COMPLETE;
        Debug.Log("UserID: " + User.user_id);
    }

    public IEnumerator Entry(string userName)
    {
        JsonData param = new JsonData();
        param["user_name"] = userName;

        yield return WebAPI.Instance.RequestApi("entryUser", param);

        // A refused entry keeps the user as it was, so the caller's next step fails and can be retried.
        UserData entryUser = WebAPI.Instance.GetObject<UserData>();
        if (entryUser == null)
        {
            yield break;
        }
        user = entryUser;

        // With the returned account in place, its user_id and access_key are used to fetch the
        // status.
        yield return SyncUserStatus();
    }

    public IEnumerator UpdateTutorialState(UserStatusData.TutorialState state)
    {
        WebAPI webApi = WebAPI.Instance;
        JsonData param = new JsonData();
        param["user_id"] = User.user_id;
        param["access_key"] = User.access_key;
        param["tutorial_state"] = (int)state;

        yield return webApi.RequestApi("updateTutorialState", param);
        // Only the literal result false leaves the local tutorial state unchanged; any other
        // result text applies it.
        if (webApi.GetResult() != "false")
        {
            UserStatus.tutorial_state = state;
        }
    }

    public IEnumerator SyncUser()
    {
        // A readable save skips to the server check with status still RUNNING. A save that exists
        // but cannot be read becomes FILE_CORRUPT, and the legacy record is not tried.
        if (!Load())
        {
            // ローカルデータがあった
            if (Exists())
            {
                status = Status.FILE_CORRUPT;
                login = false;
                yield break;
            }
            // 引き継ぎデータをとってくる
            try
            {
                // Any failure in reading, decrypting or parsing the legacy file is swallowed,
                // which leads to NEW_USER below.
                string encrypted = File.ReadAllText(Application.persistentDataPath + "/tigers_data1");
                string json = OldEncrypt.decrypt(encrypted);
                if (json != string.Empty)
                {
                    OldLocalData localData = JsonMapper.ToObject<OldLocalData>(json);
                    if (localData != null)
                    {
                        user.user_id = localData.userId; // 新バージョンでは使わないはずなので参照用にメモリに保持
                        user.user_name = localData.userName; // 新バージョンでは使わないはずなので参照用にメモリに保持
                        status = Status.OLD_USER;
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
            // 引き継ぎしない
            if (status != Status.OLD_USER)
            {
                status = Status.NEW_USER;
                login = false;
                yield break;
            }
        }

        // A loaded save also reaches this check, so a saved record without an id or a name stops
        // here as FILE_ERROR before any request is made.
        if (user.user_id == 0 || user.user_name == string.Empty)
        {
            status = Status.FILE_ERROR;
            login = false;
            yield break;
        }

        // 通信でデータをとってくる
        JsonData param = new JsonData();
        param["user_id"] = user.user_id;
        param["access_key"] = user.access_key;
        param["user_name"] = user.user_name;
        yield return WebAPI.Instance.RequestApi("getUser", param);

        UserData resUser = WebAPI.Instance.GetObject<UserData>();
        // When the server has no account for this id, the app ends after the message. The message
        // shows the legacy userId if it can still be read, and 0 otherwise.
        if (resUser == null || resUser.user_id == 0)
        {
            // バージョンアップでユーザー紐付きが無くなったユーザーは一旦ここに来てしまうので
            // ローカルに保存しておいた引き継ぎIDを参照にしてアプリ起動できなくする
            int oldUserID = 0;
            try
            {
                // 引き継ぎデータをとってくる
                string encrypted = File.ReadAllText(Application.persistentDataPath + "/tigers_data1");
                string json = OldEncrypt.decrypt(encrypted);
                if (json != string.Empty)
                {
                    OldLocalData localData = JsonMapper.ToObject<OldLocalData>(json);
                    if (localData != null)
                    {
                        oldUserID = localData.userId;
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
            MessageBox messageBox = GameManager.Instance.CreateMessageBox();
            messageBox.Open("データ移行後の\n古い端末では\nご利用できません。(" + oldUserID + ")", MessageBox.Buttons.OK);
            yield return messageBox.WaitClick();
            Application.Quit();
            yield break;
        }
        user = resUser;

        // 引き継いだデータならローカルに保存する
        if (status == Status.OLD_USER)
        {
            if (Save())
            {
                MessageBox messageBox = GameManager.Instance.CreateMessageBox();
                messageBox.Open("旧バージョンの\nデータを移行しました。\nアプリを再起動してください。", MessageBox.Buttons.OK);
                yield return messageBox.WaitClick();
                Application.Quit();
            }
            yield break;
        }

        yield return SyncUserStatus();

        // Any tutorial state outside these four counts as unfinished and reports NEW_USER, which
        // makes _Sync stop; login is still set to true.
        if (userStatus.tutorial_state != UserStatusData.TutorialState.COMPLETE &&
            userStatus.tutorial_state != UserStatusData.TutorialState.KAKUSEI &&
            userStatus.tutorial_state != UserStatusData.TutorialState.SKILL &&
            userStatus.tutorial_state != UserStatusData.TutorialState.END)
        {
            status = Status.NEW_USER;
        }

        login = true;
    }

    public IEnumerator SyncUserStatus()
    {
        JsonData param = new JsonData();
        param["user_id"] = user.user_id;
        param["access_key"] = user.access_key;

        yield return WebAPI.Instance.RequestApi("getUserStatus", param);

        UserStatusData userStatus = WebAPI.Instance.GetObject<UserStatusData>();
        if (userStatus != null) {
            this.userStatus = userStatus;
            UserStatusSyncTime = Time.time;
            // Converts the server's elapsed times into start points on the local clock. Synced at
            // Time.time 100 with stamina_elapsed_time 30, this gives 70, so the elapsed time later
            // is Time.time minus 70.
            UserStatusStaminaTime = UserStatusSyncTime - this.userStatus.stamina_elapsed_time;
            UserStatusTicketTime = UserStatusSyncTime - this.userStatus.ticket_elapsed_time;
        }
    }

    public bool Exists()
    {
        return File.Exists(Application.persistentDataPath + "/" + LOCAL_FILENAME);
    }

    public bool Load()
    {
        UserData loadData = LocalFile.Load<UserData>(Application.persistentDataPath + "/" + LOCAL_FILENAME);
        if (loadData == null)
        {
            return false;
        }
        user = loadData;
        return true;
    }

    public bool Save()
    {
        // A record without a user_id is never written, so an empty user cannot overwrite a saved
        // account.
        if (user.user_id == 0)
        {
            return false;
        }
        return LocalFile.Save(Application.persistentDataPath + "/" + LOCAL_FILENAME, user);
    }

    public bool IsSyncComplete()
    {
        return GetStatus() == Status.SYNC_COMPLETE;
    }

    public IEnumerator WaitSyncComplete()
    {
        // Starts a sync only if none has ever run. Otherwise it polls each frame until some sync
        // reaches SYNC_COMPLETE, which does not happen while status rests at NEW_USER, OLD_USER or
        // an error.
        if (status == Status.NONE)
        {
            yield return Sync();
        }
        while (GetStatus() != Status.SYNC_COMPLETE)
        {
            yield return null;
        }
    }
}
