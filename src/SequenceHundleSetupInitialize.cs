/*
 * Runs the setup step of a sequence as a coroutine. It fades in, starts sequence initialization,
 * waits on progress, fades out, then sets moved so isFinish reports done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SequenceHundleSetupInitialize : ISequenceHundle
{
    public bool moved;

    public SequenceHundleSetupInitialize(MonoBehaviour from, UriElement item) : base(from, item) { }

    /// <summary>
    /// Fade-out time in seconds; mask_actiontime2 is the fade-in time, giving 0.2 s in and 1.5 s
    /// out.
    /// </summary>
    public static float mask_actiontime = 1.5f;
    public static float mask_actiontime2 = 0.2f;

    public override ISequenceHundle postVALVORIA(ILoadPrefabsDecorator valvoria)
    {
        return this;
    }

    public override void close()
    {
    }

    public override bool isFinish()
    {
        return moved;
    }

    public override IEnumerator View()
    {
        Debug.Log("Sequence . setup...{0}", getSeq(element));
        var loop = new TryLoop();

        var _tmp = LocationEntityBase<VSequence>.getInstance().isProgressFinish;
        var _before_count = LocationEntityBase<VSequence>.getInstance().ProgressList.Count;

        List<float> _fadetime = new List<float>();
        Action _execute = () => { Debug.Log("setup.callback.execute !"); };
        Action _postact = () => { Debug.Log("setup.postact.execute !"); };

        _fadetime = new List<float>(new float[] { mask_actiontime2, mask_actiontime });

        _execute += () =>
        {
            call_Sequence_Initialize();
        };

        _postact += () =>
        {
        };

        toFadein(_fadetime[0]);
        yield return new WaitForSeconds(_fadetime[0]);
        // Initialization runs only after the fade-in time has passed, and the extra yield gives it
        // a frame before progress is checked.
        _execute();
        yield return true;
        // The condition holds only while progress is unfinished and ProgressList has grown past
        // the count taken before initialization. If no entry was added, it is false at once.
        loop.setMethod(() =>
        {
            return (!LocationEntityBase<VSequence>.getInstance().isProgressFinish &&
                LocationEntityBase<VSequence>.getInstance().ProgressList.Count > _before_count
            );
        });
        while (loop.Next())
        {
            yield return true;
        }
        _postact();
        toFadeout(_fadetime[1]);
        yield return new WaitForSeconds(_fadetime[1]);

        moved = true;
    }
}
