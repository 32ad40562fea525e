/*
 * Loads an include configuration asynchronously and, once it is ready, attaches its content node
 * to a LoadPrefabs. result stays unset until the load completes.
 */
using UnityEngine;

public class UriListInclude : UriPrefabs
{

    public LoadPrefabs result;

    /// <summary>
    /// Polls once per frame until isFinish is true, then runs e once.
    /// </summary>
    public System.Collections.IEnumerator CoroutineAction(System.Func<bool> isFinish, System.Action e)
    {
        while (!isFinish())
        {
            yield return true;
        }
        e();
        yield break;
    }

    public UriListInclude Set(LoadPrefabs target, string includename, string contentId)
    {
        var tmpname = includename + "@" + contentId + "." + target.GetHashCode();
        LoaderAttatch.setConfig<LoadXmls_PrefabPartssetting>(tmpname)
            .Load(includename)
            .StartCoroutine(
                CoroutineAction(
                    () => { return LoaderAttatch.checkConfigReady(tmpname); },
                    () => {
                        this.result = target;
                        // The config entry is removed only after its node has been taken.
                        this.result.childnode = _setOnMnual(LoaderAttatch.getConfigData(tmpname), contentId);
                        LoaderAttatch.RemoveConfig(tmpname);
                    }
            )
        );
        return this;
    }

    public UriListInclude LoadConfigure(GameObject target, string includename, string contentId)
    {
        LoaderAttatch.setConfig<LoadXmls_PrefabPartssetting>(includename)
            .Load(includename)
            .StartCoroutine(
                CoroutineAction(
                    () => { return LoaderAttatch.checkConfigReady(includename); },
                    () => {
                        // Here the include name itself is the key, and a new LoadPrefabs is added
                        // to the object CreateAutoComponentObject returns rather than filling an
                        // existing one.
                        result = LoaderAttatch.CreateAutoComponentObject(target, false)
                            .AddComponent<LoadPrefabs>()
                            .setCustomConfigure(includename)
                            .setChildnodeFromIndex(contentId);
                        LoaderAttatch.RemoveConfig(includename);
                    }
            )
        );
        return this;
    }
}
