/*
 * Queues dialog requests and runs them one at a time from Update, stepping the head request's
 * coroutine once per frame until it ends. Add keeps waiting and Connecting requests behind all
 * others. Update also closes the normal or large dialog when it does not match the head's type, or
 * both when the queue is empty. The reserved callback is passed to one such close. The static
 * methods act on the single instance created by getInstance.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class DialogRequestManager : SystemBase<DialogRequestManager>
{
    [Serializable]
    public class Request{
        public enum RequestType{
            message,
            waiting,
            Connecting,
            largemessage,
        };
        public int hash;
        public string name;
        public RequestType type;
        public bool started;
        public bool selected;
        public bool finished;
        public IEnumerator myEnumrator;
        public Func<IEnumerator> getEnumrator;
        public Request(int h, string title, Func<IEnumerator> e, RequestType t){
            hash = h;
            name = title;
            getEnumrator = e;
            type = t;
        }
    }
    public MonoBehaviour dialog;
    public List<Request> requests = new List<Request>();
    private static DialogRequestManager _instance;
    public int currentHashCode;
    System.Action reserveCallback;

    /// <summary>
    /// Creates the component lazily on the BackGroundFrame entity's GameObject. Returns null while
    /// that entity does not exist, and until an instance exists the static methods below do
    /// nothing.
    /// </summary>
    public static DialogRequestManager getInstance()
    {
      if( _instance == null && LocationEntityBase < BackGroundFrame > .getInstance() != null) {
            _instance = LocationEntityBase < BackGroundFrame > .getInstance().gameObject.AddComponent < DialogRequestManager > ();
        }

        return _instance;
    }

    public static bool Containts(int hash)
    {
        if (_instance) {
            lock (_instance.requests) {
                foreach (var item in _instance.requests) {
                    if (item.hash == hash)
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Removes only the first request with this hash. isCurrent is set true when that request was
    /// the head; otherwise it is left as the caller passed it.
    /// </summary>
    public static void Remove(int hash, ref bool isCurrent)
    {
        if (_instance) {
            lock (_instance.requests) {
                for (int i = 0; i < _instance.requests.Count; i++) {
                    if (_instance.requests [i].hash == hash) {
                        if (i == 0)
                            isCurrent = true;
                        _instance.requests.RemoveAt (i);
                        break;
                    }
                }
            }
        }
    }

    public static void Add(Request r)
    {
        if (_instance) {
            lock (_instance.requests) {
                // A waiting or Connecting head is dropped whenever any request arrives, even if it
                // has already started.
                if (_instance.requests.Count > 0) {
                    if (_instance.requests [0].type == Request.RequestType.waiting || _instance.requests [0].type == Request.RequestType.Connecting) {
                        _instance.requests.RemoveAt (0);
                    }
                }
                if (r.type == Request.RequestType.waiting || r.type == Request.RequestType.Connecting) {
                    _instance.requests.Add (r);
                } else {
                    // Other kinds go in front of the first waiting or Connecting entry. For
                    // example, [A, W] plus message B gives [A, B, W]. With no such entry, they are
                    // appended.
                    for (int i = 0; i < _instance.requests.Count; i++) {
                        if (_instance.requests [i].type == Request.RequestType.waiting || _instance.requests [i].type == Request.RequestType.Connecting) {
                            _instance.requests.Insert (i, r);
                            return;
                        }
                    }
                    _instance.requests.Add (r);
                }
            }
        }
    }

    public static int Count()
    {
        if (_instance) {
            return _instance.requests.Count;
        }
        return 0;
    }

    /// <summary>
    /// Update hands this callback to the next dialog close and then clears it, so it is passed to
    /// one close only. A later call replaces a callback that has not been used yet.
    /// </summary>
    public static void SetCallback(System.Action callback)
    {
        if (_instance) {
            _instance.reserveCallback = callback;
        }
    }

    public static void Clear()
    {
        if (_instance) {
            _instance.requests.Clear ();
        }
    }

    public static void Selected()
    {
        if (_instance) {
            lock (_instance.requests) {
                if (_instance.requests.Count > 0) {
                    _instance.requests [0].selected = true;
                }
            }
        }
    }

    void OnDestroy ()
    {
        _instance = null;
    }

    void Update(){
        lock (requests) {
            if (isEmptyRequest () == false) {
                Request request = requests [0];

                // The head advances one step per frame. The first frame creates the coroutine
                // without stepping it, and later frames call MoveNext once each. On the frame
                // after MoveNext returns false, the request is removed and currentHashCode is
                // reset.
                if (request.started == false) {
                    currentHashCode = request.hash;
                    request.started = true;
                    request.myEnumrator = request.getEnumrator ();
                } else if (request.finished) {
                    requests.RemoveAt (0);
                    currentHashCode = 0;
                } else if (request.started && !request.finished && request.myEnumrator.MoveNext () == false) {
                    request.finished = true;
                }
                // This also runs on the frame the head was removed, using that request's type. A
                // largemessage head closes the normal dialog; any other type closes the large one.
                if(request.type == Request.RequestType.largemessage){
                    closeNormal ();
                } else if(request.type != Request.RequestType.largemessage){
                    closeLarge ();
                }
            } else {
                // With an empty queue, both request-driven dialogs are closed.
                if (isNormalDialog ()) {
                    closeNormal ();
                }
                if (isLargeDialog ()) {
                    closeLarge ();
                }
            }
        }
    }

    private bool isEmptyRequest(){
        return requests.Count == 0;
    }

    /// <summary>
    /// Only a dialog that is active and has requestFlag set counts, so the close methods leave
    /// dialogs without that flag open.
    /// </summary>
    private bool isNormalDialog(){
        return DialogController.IsActiveMyDialog && DialogController.instance.requestFlag;
    }

    private bool isLargeDialog(){
        return LargeDialogController.IsActiveMyDialog && LargeDialogController.instance.requestFlag;
    }

    private void closeNormal(){
        if (isNormalDialog ()) {
            Debug.Log ("<color=#ff5500>...call normal dialog close</color>");
            DialogController.Close (reserveCallback);
            reserveCallback = null;
        }
    }

    private void closeLarge(){
        if (isLargeDialog ()) {
            Debug.Log ("<color=#ff5500>...call large dialog close</color>");
            LargeDialogController.Close (reserveCallback);
            reserveCallback = null;
        }
    }
}
