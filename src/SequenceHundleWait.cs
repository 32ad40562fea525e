/*
 * Waits a fixed time: isFinish turns true once more than seq_time seconds have passed since
 * starttime. For starttime 10 and seq_time 2, that is once Time.time exceeds 12.
 */
using System.Collections;
using UnityEngine;

public class SequenceHundleWait : ISequenceHundle
{
    public SequenceHundleWait(MonoBehaviour from, UriElement item) : base(from, item) { }

    public override ISequenceHundle postVALVORIA(ILoadPrefabsDecorator valvoria)
    {
        return this;
    }

    public override void close()
    {
    }

    public override bool isFinish()
    {
        Debug.Log("waiting {0}/ {1}s", Time.time - starttime, element.seq_time);
        return Time.time - starttime > element.seq_time;
    }

    public override IEnumerator View()
    {
        yield break;
    }
}
