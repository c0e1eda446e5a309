using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IXVELIX.Touching;
using IXVELIX.Interpolations;
using IXVELIX.Debugging;

/// <summary>
/// Sliding 3D window. Open windows are stacked; each layer sits layerDeltaSize closer to the
/// camera, and one shared cancel area is placed just behind the top window.
/// </summary>
public abstract class BaseWindow : MonoBehaviour {

    public static Stack<BaseWindow> activeWindows = new Stack<BaseWindow>();
    public static float layerDeltaSize = 4f;
    public GameObject cancelObject;

    protected Action _closeCallback;
    /// <summary>
    /// The dialog entrance duration.
    /// </summary>
    float _dialogEntranceDuration;
    /// <summary>
    /// Speed of the dialog entrance.
    /// </summary>
    float _dialogEntranceSpeed;
    /// <summary>
    /// The close window delay.
    /// </summary>
    protected float _closeWindowDelay;
    /// <summary>
    /// The default start position.
    /// </summary>
    Vector3 defaultStartPosition;
    /// <summary>
    /// The default end position.
    /// </summary>
    Vector3 defaultEndPosition;
    /// <summary>
    /// The direction towards the camera.
    /// </summary>
    Vector3 vecTowardsCam;

    /// <summary>
    /// Set if close window is available.
    /// </summary>
    protected bool _closeWindowAvailable;
    /// <summary>
    /// Set if to stop dialog.
    /// </summary>
    protected bool _stopDialog;
    protected bool _canCancel;
    protected bool _closeWindowPressed;
    protected bool _inTransition;
    protected bool _isPopped;
    public bool windowIsClosing;

    public virtual void OnRoutineStarted () { }
    public virtual void OnRoutineStart () { }
    public virtual void OnRoutineDone () { }
    public virtual void OnRoutineStopping () { }
    public virtual void OnRoutineStopped () { }
    public virtual void OnCancelReady () { }
    public virtual void OnTap (TouchData touchData) { }

    public void Start () {
        _stopDialog = false;
        _dialogEntranceDuration = 0.5f;
        _dialogEntranceSpeed = 1;
        _closeWindowAvailable = false;
        _closeWindowPressed = false;
        defaultStartPosition = WindowManager.instance.defaultStartPosition;
        defaultEndPosition = WindowManager.instance.defaultEndPosition;
        Previewer.instance.OnStageChangedStarted += StageChange;
        // The window starts hidden; Display turns it on.
        gameObject.SetActive(false);
    }

    public virtual Vector3 GetEndPositionOffset () {
        return Vector3.zero;
    }

    /// <summary>
    /// When stage is changed, cancel routine
    /// </summary>
    /// <param name="fromStage">From stage.</param>
    /// <param name="toStage">To stage.</param>
    public void StageChange (Stage fromStage, Stage toStage) {
        if (gameObject.activeSelf)
            Stop();
    }

    /// <summary>
    /// Activates the cancel or repositions the cancel depending on window count.
    /// </summary>
    public void RepositionAndActivateCancel () {
        if (activeWindows.Count == 0)
            WindowManager.instance.cancelArea.SetActive(false);
        else if (activeWindows.Peek()._canCancel) {
            WindowManager.instance.cancelArea.SetActive(true);
            // Half a layer behind the window end position, so the cancel area sits between the
            // window and the layer under it.
            WindowManager.instance.cancelArea.transform.position = GetEndPosition() - (vecTowardsCam * (layerDeltaSize * 0.5f));
            WindowManager.instance.cancelArea.transform.SetAsLastSibling();
            activeWindows.Peek().transform.SetAsLastSibling();
        } else {
            WindowManager.instance.cancelArea.SetActive(false);
        }
    }
    /// <summary>
    /// Stop this window and deactivate it.
    /// </summary>
    public void Stop () {
        _closeWindowAvailable = false;
        _stopDialog = true;
        OnRoutineStopping();
        TouchHandler.instance.UnSubscribe(TouchPatterns.Tap, Tap);
        // During a transition the running LoadingRoutine sees _stopDialog and finishes the close
        // itself.
        if (!_inTransition)
            Display(true);
    }

    /// <summary>
    /// Display and manage the specified delayIntro.
    /// </summary>
    /// <param name="delayIntro">Delay in seconds before the window is opened.</param>
    public void Display (bool reverse, bool lockInteraction = true, float delayIntro = 0) {
        gameObject.SetActive(true);
        OnRoutineStart();
        StartCoroutine(LoadingRoutine(reverse, delayIntro, lockInteraction));
    }

    Vector3 GetEndPosition () {
        vecTowardsCam = -transform.forward;
        // This depends on the stack count at call time, which counts this window once it has
        // pushed itself onto the stack.
        return defaultEndPosition + (vecTowardsCam * activeWindows.Count * layerDeltaSize) + GetEndPositionOffset();
    }

    /// <summary>
    /// Displays the window.
    /// </summary>
    /// <param name="delayIntro">How many seconds to pass before displaying window.</param>
    protected IEnumerator LoadingRoutine (bool reverse, float delayIntro, bool lockInteraction = true) {
        //If this dialog is in the middle of a routine, do nothing
        if (_inTransition) {
            yield break;
        }
        // A second open request while closing only refreshes the cancel area.
        if (windowIsClosing) {
            RepositionAndActivateCancel();
            yield break;
        }
        _inTransition = true;
        if (reverse || _stopDialog)
            windowIsClosing = true;
        // The lock key is per window type, so the unlock below must use the same string.
        if (!_stopDialog && lockInteraction)
            Master.LockInteraction("BaseWindow:" + GetType());
        if (delayIntro > 0) {
            yield return new WaitForSeconds(delayIntro);
        }
        if (!_stopDialog || reverse) {
            OnRoutineStarted();
            AudioManager.Play(AudioType.Whoosh);
            if (!_stopDialog) {
                activeWindows.Push(this);
                transform.SetAsLastSibling();
            }
            if (_canCancel) {
                RepositionAndActivateCancel();
            }
            Vector3 end = GetEndPosition();
            Vector3 start = defaultStartPosition;
            Debug.DrawLine(defaultEndPosition, GetEndPosition(), Color.blue, Mathf.Infinity);
            // t starts just above 0 because the loop condition also requires t > 0.
            float t = 0.00001f;
            // On a close, start and end are swapped so the window slides back out.
            if (_stopDialog) {
                Vector3 temp = end;
                end = start;
                start = temp;
            }
            while (t < _dialogEntranceDuration * _dialogEntranceSpeed && t > 0) {
                // Overshoot makes the window pass its target slightly before it settles.
                gameObject.transform.position = Interpolation.LerpUnclamped(start, end, Interpolation.Overshoot(t / (_dialogEntranceDuration * _dialogEntranceSpeed)));
                yield return null;
                // When _stopDialog is set but reverse is not, t counts down, so the slide runs
                // back from where it is and ends when t reaches 0.
                if (!_stopDialog || reverse) {
                    t += Time.deltaTime;
                } else {
                    t -= Time.deltaTime;
                }
                //If the animation is closing and cancel is activated, then pop it
                if (_canCancel && WindowManager.instance.cancelArea.activeSelf) {
                    if (reverse || _stopDialog) {
                        PopWindow();
                    }
                }
            }
            // Pops the window here, unless the cancel area has popped it already.
            if (_stopDialog || reverse) {
                PopWindow();
            }
            if (!_stopDialog && !reverse) {
                OnRoutineDone();
                TouchHandler.instance.Subscribe(TouchPatterns.Tap, Tap);
                if (_canCancel) {
                    StartCoroutine(DelayCancel());
                }
            }
        }
        // Resets all closing state so the same window can be displayed again.
        if (_stopDialog) {
            gameObject.SetActive(false);
            _closeWindowPressed = false;
            OnRoutineStopped();
            _stopDialog = false;
            _closeCallback = null;
            windowIsClosing = false;
            _isPopped = false;
            Master.UnlockInteraction("BaseWindow:" + GetType());
        }
        _inTransition = false;
        RepositionAndActivateCancel();
    }
    /// <summary>
    /// Removes the top most window in the stack
    /// </summary>
    public void PopWindow() {
        // Pops the stack top, which assumes this window is on top.
        if (!_isPopped) {
            activeWindows.Pop();
            _isPopped = true;
            RepositionAndActivateCancel();
        }
    }

    protected IEnumerator DelayCancel () {
        yield return new WaitForSeconds(_closeWindowDelay);
        // The window may have been stopped during the delay.
        if (!_stopDialog && _canCancel) {
            _closeWindowAvailable = true;
            OnCancelReady();
        }
    }

    public void Tap (TouchData touchData) {
        // Only the top window handles taps; windows below ignore them.
        if (activeWindows.Peek() == this) {
            OnTap(touchData);
            if (_canCancel && touchData.LastTouchedObject == WindowManager.instance.cancelArea) {
                CloseWindowClick();
            }
        }
    }

    public void CloseWindowClick () {
        if (_closeWindowAvailable) {
            if (_closeCallback != null)
                _closeCallback();
            _closeWindowPressed = true;
            Stop();
        }
    }
}
