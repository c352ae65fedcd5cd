/*
 * For a set of registered save files, checks whether each still matches the state recorded for it
 * and summarises the outcome as CheckHash. Each SecurityData entry compares the shared security id
 * stored in its target's data with the one held here. If that does not settle it, the entry
 * compares a stored SHA hash of the file's raw bytes. Entries must be added before Load so their
 * values are read. Load then runs UpdateCheck, and any entry's OnUpdate triggers Save, so a hash
 * update is written at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 不正利用データ
/// </summary>
public class SecurityControlData : Data, ISave
{
    /// <summary>
    /// NetworkData and PlayerData store their own copy under this same key, which
    /// SecurityData.CheckHash compares with the value held here.
    /// </summary>
    public static String KEY_SECURITY_ID = "SecurityId";

    public SecurityControlData()
    {
        InitData("seq", DataManager.PASS_KEY);
        FileName = "y41rTg5Hul81";
        IsPrefixId = false;
        // Starts at 99998; UpdateSecurityId takes it to 99999, then wraps 100000 to 1, so it never
        // becomes 0, which CheckHash treats as having no security id.
        SecurityId = IntValue.CreateData(99998, KEY_SECURITY_ID, ref _dtCtl);
        List = new List<SecurityData>();
        CheckHash = SecurityStatus.TRUE;
        LastLogId = 0;
    }

    public List<SecurityData> List { get; protected set; }

    /// <summary>
    ///  セキュリティID
    /// </summary>
    public IntValue SecurityId { get; protected set; }

    /// <summary>
    /// ハッシュ状態
    /// </summary>
    public SecurityStatus CheckHash { get; protected set; }

    public int LastLogId { get; protected set; }

    /// <summary>
    /// 生成
    /// </summary>
    public static SecurityControlData Create()
    {
        return new SecurityControlData();
    }

    ~SecurityControlData()
    {
        for (int i = 0; i < List.Count; i++)
        {
            List[i].OnUpdate -= OnUpdateSecurity;
        }
    }

    /// <summary>
    /// ファイル名で取得
    /// </summary>
    public SecurityData GetByFile(Data data)
    {
        for (int i = 0; i < List.Count; i++)
        {
            // Compares by Equals against the entry's data cast to Data; entries whose data is not
            // a Data never match.
            Data dt = List[i].Data as Data;
            if (dt != null && dt.Equals(data))
            {
                return List[i];
            }
        }
        return null;
    }

    public void Add(int id, ISecurityData data, bool isNecessary = true)
    {
        var secData = SecurityData.Create(id, data, isNecessary);
        secData.OnUpdate += OnUpdateSecurity;
        List.Add(secData);
    }

    /// <summary>
    /// ハッシュ値を確認
    /// </summary>
    public void UpdateCheck()
    {
        bool isFile = ES2.Exists(GetFileName(false));
        bool result = true;
        int deleteNum = 0;

        LastLogId = 0;
        string log = "【セキュリティ確認】\n";
        for (int i = 0; i < List.Count; i++)
        {
            // result is still true whenever this line is reached, because the loop breaks as soon
            // as it turns false. So each entry's CheckHash runs up to the first failure, and
            // LastLogId keeps that entry's id.
            result = result && List[i].CheckHash();
            log += List[i].Log + "\n";
            if (!result)
            {
                LastLogId = List[i].Id;
                break;
            }

            // 通常データが無くて、該当するファイルが多数ある時
            if (!isFile)
            {
                if (List[i].CheckExist()) deleteNum += 1;
                if (1 <= deleteNum)
                {
                    result = false;
                    LastLogId = -1;
                    log += " ■" + GetFileName(false) + ": false (ファイル削除の可能性)\n";
                    break;
                }
            }
        }

        // A passing check gives TRUE when this control file exists and NEW when it does not.
        if (result)
        {
            if (isFile) { CheckHash = SecurityStatus.TRUE; }
            else { CheckHash = SecurityStatus.NEW; }
        }
        else
        {
            CheckHash = SecurityStatus.FALSE;
        }
    }

    public void UpdateSecurityId()
    {
        SecurityId.Value += 1;
        if (100000 <= SecurityId.Value) SecurityId.Value = 1;
    }

    public void Load()
    {
        if (DataManager.Instance.IsPrefsSave)
        {
            // StringでPrefsで読み込み
            string fileName = GetFileName(true);
            _dtCtl.Load(fileName);
            for (int i = 0; i < List.Count; i++)
            {
                List[i].RelationLoad(fileName);
            }
        }
        else
        {
            // 既存データがあれば読み込む
            if (ES2.Exists(GetFileName(false)))
            {
                using (ES2Reader reader = ES2Reader.Create(GetFileSetting()))
                {
                    _dtCtl.Load(reader);
                    for (int i = 0; i < List.Count; i++)
                    { List[i].RelationLoad(reader); }

                    if (DataManager.IsDebug) Debug.Log("SecurityControlData: データを読み込みました。");
                }
            }
        }

        // Runs whether or not anything was read, so CheckHash always reflects the current files
        // after Load.
        UpdateCheck();
    }

    public void Save()
    {
        string fileName = GetFileName(true);
        _dtCtl.Save(fileName);

        for (int i = 0; i < List.Count; i++)
        {
            List[i].RelationSave(fileName);
        }
    }

    /// <summary>
    /// セキュリティデータ更新
    /// </summary>
    protected void OnUpdateSecurity(Data dt)
    {
        // Any entry update rewrites the whole control data, all entries included.
        Save();
    }
}

/// <summary>
/// 不正利用データ
/// </summary>
public class SecurityData : Data, IRelationSave
{
    protected const string KEY_IS_SUCCESS = "IsSuccess";
    protected const string KEY_HASH = "Hash";

    public String Log = String.Empty;

    public ISecurityData Data { get; protected set; }
    public BoolValue IsSuccess { get; protected set; }
    public StringValue Hash { get; protected set; }
    public bool IsNecessary { get; protected set; } // ファイルが必須化

    protected SecurityData(int id, ISecurityData data, bool isNecessary)
    {
        // Keyed under "seq" and the entry id, the same class id the control data uses, so entries
        // are stored alongside it.
        InitRelationData("seq", id);
        Data = data;
        IsSuccess = BoolValue.CreateData(false, KEY_IS_SUCCESS, ref _dtCtl);
        Hash = StringValue.CreateData(string.Empty, KEY_HASH, ref _dtCtl);
        IsNecessary = isNecessary;
    }

    public static SecurityData Create(int id, ISecurityData data, bool isNecessary = true)
    {
        SecurityData result = new SecurityData(id, data, isNecessary);
        return result;
    }

    /// <summary>
    ///  ハッシュ値を更新
    /// </summary>
    public bool UpdateHash()
    {
        // When the target file exists, its hash is recorded and IsSuccess is set; otherwise both
        // are cleared. Either way OnUpdate fires, which saves the control data.
        if (ES2.Exists(Data.GetFileName(false)))
        {
            IsSuccess.Value = true;
            Hash.Value = GetHash();
            OnUpdate(this);
            return true;
        }
        IsSuccess.Value = false; Hash.Value = string.Empty; OnUpdate(this);
        return false;
    }

    public bool CheckExist()
    {
        return ES2.Exists(Data.GetFileName(false));
    }

    /// <summary>
    /// ハッシュ値を確認
    /// </summary>
    public bool CheckHash()
    {
        string fileName = Data.GetFileName(false);
        Log = string.Empty;
        // 0 means there is no DataManager instance; the id comparison is then skipped and only the
        // hash path decides.
        int securityId = DataManager.Instance != null ? DataManager.Instance.Security.SecurityId.Value : 0;

        // If the file exists, matching ids pass; otherwise a recorded hash must equal the current
        // one, and with no recorded hash the check passes. If the file is missing, an optional
        // file passes, and a required file fails only if a hash was once recorded.
        if (CheckExist())
        {
            // 新セキュリティチェック
            if (securityId != 0)
            {
                if (securityId == Data.SecurityId.Value)
                {
                    Log += string.Format(" □{0}: true (SecurityId一致) {1}", fileName, Data.SecurityId.Value);
                    return true;
                }
                else
                {
                    // A mismatch does not fail by itself; control falls through to the hash check
                    // below.
                    Log += string.Format(" ■{0}: false (SecurityId不一致) {1}", fileName, Data.SecurityId.Value);
                }
            }

            // 旧ハッシュチェック
            if (IsSuccess.Value)
            {
                string hash = GetHash();
                if (Hash.Value == hash)
                {
                    Log += string.Format(" □" + fileName + ": true (hash一致)");
                    return true;
                }
                else
                {
                    Log += string.Format(" ■" + fileName + ": false (hash不一致)" + Hash.Value + "≠" + hash);
                    return false;
                }
            }
            else
            {
                Log += string.Format(" □" + fileName + ": true (hash生成失敗)");
                return true;
            }
        }
        else
        {
            if (!IsNecessary)
            {
                Log += string.Format(" □" + fileName + ": true (無し)");
                return true;
            }
            else
            {
                if (IsSuccess.Value)
                {
                    Log += string.Format(" ■" + fileName + ": false (ファイル削除の可能性)");
                    return false;
                }
                else
                {
                    Log += string.Format(" □" + fileName + ": true (新規)");
                    return true;
                }
            }
        }
    }

    /// <summary>
    /// ハッシュを取得
    /// </summary>
    protected string GetHash()
    {
        String fileName = Data.GetFileName(false);
        if (ES2.Exists(fileName))
        {
            // The hash covers the file's raw bytes, so any change to its content changes the
            // result.
            byte[] data = ES2.LoadRaw(fileName);
            return Utils.GetShaHash(data);
        }

        return string.Empty;
    }

    public void RelationLoad(string fileName)
    {
        _dtCtl.Load(fileName, false);
    }

    public void RelationLoad(ES2Reader reader)
    {
        _dtCtl.Load(reader, false);
    }

    public void RelationSave(string fileName)
    {
        _dtCtl.Save(fileName, false);
    }
}
