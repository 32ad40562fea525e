/*
 * Update task contract that runs as a coroutine; args defaults to null.
 */
using System.Collections;

public interface IMainframeUpdateTask
{
    IEnumerator play(object[] args = null);
}
