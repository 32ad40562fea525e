/*
 * Shakes the element's character with an eased tween and marks the step finished when the attached
 * AttachSequenceHundle callback fires.
 */
using System.Collections;
using UnityEngine;

public class SequenceHundleShake : ISequenceHundle
{
    public bool moved;

    public SequenceHundleShake(MonoBehaviour from, UriElement item) : base(from, item) { }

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
        GameObject _target = getCharacter(element);
        // If no character is found, no tween starts and moved stays false.
        if (_target != null)
        {
            var shake_hundler = _target.AddComponent<AttachSequenceHundle>();
            shake_hundler.callback += () =>
            {
                moved = true;
            };
            NGUIUtil_TweenController.BeginShake(
                new NGUIUtil_TweenController.Setting()
                {
                    time = element.seq_time,
                    scale = element.scale,
                    pos = element.position / 100f,
                    target = _target,
                    easetypes = new iTween.EaseType[] { iTween.EaseType.easeInOutQuart }
                },
                AttachSequenceHundle.callback_methodname
            );
        }
        yield break;
    }
}
