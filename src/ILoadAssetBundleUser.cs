/*
 * Base class for loaders that fetch an asset bundle through the stream loader and report failures
 * to the player. Load stores the bundle handler and asks the subclass for the file name. OnError
 * chooses between a silent delayed Reload and a dialog whose buttons retry or return to the boot
 * state. isLoaded combines the base flag with cache and decryption state.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Linq;

public abstract class ILoadAssetBundleUser:ILoadStreamUser {
    
    public bool isCacheLoader = false;
    // unity3d をキャッシュから取り出した
    public  bool isCacheLoaded = false;
    public bool isDecryptionFinish = false;
    bool _isDecryption = false;
    public string loadname;
    [SerializeField]
    int AssetBundleOnErrorRetry;
    public bool isDecryption {
        get{
            return _isDecryption;
        }
        // Changing the decryption mode clears isCacheLoaded, so isLoaded stays false until the
        // cache load completes again.
        set{
            _isDecryption = value;
            isCacheLoaded = false;
        }
    }
    public bool isNoEncrypt {get{
            return assetbundle.createfrom == LoadAssetBundle.CreateFrom.NoEncrypt;
        }
    }

    /// <summary>
    /// Adds the AssetBundle type to the shared list only once, so repeated loads do not add
    /// duplicates.
    /// </summary>
    private void setHiddenLoadingList () {
        if(ILoadStreamingAssets.HiddenLoadingList.Contains(typeof(AssetBundle))==false){
            ILoadStreamingAssets.HiddenLoadingList.Add(typeof(AssetBundle));
        }
    }
    protected override bool isLoadingDialogView () {
        return false;
    }

    /// <summary>
    /// The value is ignored; any call just triggers OnLoad.
    /// </summary>
    public override void setParams<T> (T val) {
        OnLoad ();
    }
    public void Load (ABundleHundler hundler) {
        setHiddenLoadingList ();
        assetbundle = hundler;
        var loadobject_filename = getfilename (hundler.name);
        this.Load<AssetBundle, LoadAssetBundle> (loadobject_filename);
    }
    protected abstract string getfilename (string name);

    public override void OnError (object message) {
        string errormessage = string.Format("what error? ....Allready:{0} .CrcMismatch:{1} .Rebuild:{2}", LoadAssetBundle.isErrorAllreadyLoaded(message.ToString())?1:0, LoadAssetBundle.isErrorCrcMismatch(message.ToString())?1:0,LoadAssetBundle.isErrorRebuild(message.ToString())?1:0);
        if(0 < LoaderSetting.instance.Debug_LoadPrefab_Level)errormessage += string.Format("\n\n//DEBUG...\n name:{0}\n version:{1}\n message: {2}",assetbundle.name ,assetbundle.version,message.ToString());
        if (!string.IsNullOrEmpty(errormessage)) {
            Debug.LogError(errormessage);
        }
        var msg = getMessage(new object[]{response_container.result_code,response_container.data_status + errormessage});

        var dc = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize>();
        // The already-loaded check comes first, so such errors never bump the retry counter. The
        // counter uses prefix increment: with a limit of 3, the first and second errors retry and
        // the third falls through to the two-button dialog.
        if(LoadAssetBundle.isErrorAllreadyLoaded(message.ToString())){
            dc = errorisNeverLoad (msg);
        }else if(++AssetBundleOnErrorRetry < LoaderSetting.instance.AssetBundleOnErrorRetry){
            // リトライ回数を越えていない場合かつ"別のcrcをクリアできる場合かつcrcミスマッチの場合
            // 再度ロードするとキャッシュ情報からcrcのみ切り替えてくれるロジックなので刺さること期待。
            if(assetbundle.ResetCrc()){
                // When the handler can switch to another CRC, reload after 0.2 seconds without
                // showing a dialog.
                Invoke ("Reload", 0.2f);
                Debug.LogWarning ("to Reload(1)");
                base.OnError (message);
                return;
            }else if(LoadAssetBundle.isErrorCrcMismatch(message.ToString())){
                dc = errorisNeverLoad (msg);
            }else{
                Invoke ("Reload", 0.2f);
                Debug.LogWarning ("to Reload(2)");
                base.OnError (message);
                return;
            }
        }else{
            dc = errorDialogSetting(msg);
        }
        DialogController.setActive (new string[] {msg[0],msg[1]}, dc, DialogRequestManager.Request.RequestType.message);
        base.OnError (message);


    }

    /// <summary>
    /// Single centre button: marks this loader as loaded, then clears the boot location and queues
    /// a fresh boot state.
    /// </summary>
    Dictionary<DialogController.selector, DialogController.Customize> errorisNeverLoad(string[] printmes){
        var dc = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize>();
        dc.Add (DialogController.selector.SELECT_CENTER, new DialogController.Customize () {
            text = printmes [3],
            action = () => {
                // 起動処理を回避して、BootFrame からやり直す。
                // Sessionは同じなはず。

                setLoaded(true);
                DialogController.setActive (false);
                LLState_BootFrame.ClearBootLoacation ();
                BackGroundFrame.next_state = new LLState_BootFrame (true);
            }
        });
        return dc;
    }
    Dictionary<DialogController.selector, DialogController.Customize> errorDialogSetting (string[] printmes) {
        var dc = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize> ();
        dc.Add (DialogController.selector.SELECT_LEFT, new DialogController.Customize () {
            text = printmes [2],
            action = () => {
                // The retry runs only after the dialog closes plus a 0.1 second timer, and each
                // step checks that the GameObject still exists before touching it.
                System.Action act = () => { 
                    if(this.gameObject)gameObject.AddComponent<Timer>().WaitForCallback(0.1f, () => {
                        if(this.gameObject)Reload ();
                    });
                };
                DialogController.setActive (false, act);
            }
        });
        dc.Add (DialogController.selector.SELECT_RIGHT, new DialogController.Customize () {
            text = printmes [3],
            action = () => {
                // 起動処理を回避して、BootFrame ではじめからやり直す。
                // Sessionは同じなはず。
                DialogController.setActive (false);
                LLState_BootFrame.ClearBootLoacation ();
                BackGroundFrame.next_state = new LLState_BootFrame (true);
            }
        });
        return dc;
    }
    /// <summary>
    /// The localized message is split on commas; callers read fields 0 to 3, so it needs at least
    /// four.
    /// </summary>
    string[] getMessage (object[] obj = null) {
        return Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform,"ILoadAssetBundleUser.getMessage",obj ?? new object[]{}).Split(new char[]{','});
    }
    /// <summary>
    /// Loaded only when the base and cache flags are set, decryption is off, not needed or
    /// finished, and no error is recorded.
    /// </summary>
    public override bool isLoaded () {

        return _isLoaded && isCacheLoaded &&
            (false == isDecryption || isNoEncrypt || isDecryptionFinish) &&
            error == null;
    }
     
}
