/*
 * Base behaviour for a GUI screen that can be driven by a game controller as well as by touch. A
 * derived layer calls InitOkButtons with the buttons the controller may focus. From then on
 * OnButtonPressed, fed by ControlManager events, moves a highlight and an arrow marker between
 * those buttons by screen position, turns the OK key into a synthetic RELEASE on the focused
 * button, and runs the back or pause handlers. The exittimeout and canexit pair, counted down in
 * Update on unscaled time, blocks back and pause for one second after the layer wakes or after
 * either key fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUILayer : MonoBehaviour {
    /// <summary>
    /// Optional prefabs that BlackGUIBehind and BlockGUIBehind instantiate as children at local
    /// position (0, 0, 1).
    /// </summary>
    public GameObject blackBGPrefab;
    public GameObject blockBGPrefab;

    public delegate void dClick ();
    /// <summary>
    /// Handlers for the controller's back and pause keys. InitOkButtons sets _onBack only when
    /// given a non-null one; nothing here assigns _onPause.
    /// </summary>
    protected dClick _onBack;
    protected dClick _onPause;

    /// <summary>
    /// True once the exittimeout cooldown has run out; back and pause presses are dropped while it
    /// is false.
    /// </summary>
    public bool canexit;
    /// <summary>
    /// Buttons the controller may focus, checked in list order by GetFirstButton; actualOkButton is
    /// the focused one.
    /// </summary>
    protected List<UIButton> okbuttons;
    /// <summary>
    /// Marker placed under the focused button, created on first use by UpdateControlArrow.
    /// </summary>
    private GameObject controllerArrow;
    protected UIButton actualOkButton;

    protected bool _inputEnabled = true;
	
	/// <summary>
	/// Seconds of unscaled time left before back and pause are accepted, kept in 0 to 1 by Update;
	/// setting it to 1 restarts the wait.
	/// </summary>
	public float exittimeout = 1f; 

    /// <summary>
    /// World position of the last focused button, the origin the directional searches measure from.
    /// </summary>
    private Vector3 actualCursorPosition = Vector3.zero;

    /// <summary>
    /// Reused by FindObjectsWithName, so each call clears the list the previous call returned.
    /// </summary>
    private List<GameObject> result = new List<GameObject>();

    void Awake()
    {
        // The layer stays unsubscribed until InitOkButtons adds the handler.
        ControlManager.OnButtonPressed -= this.OnButtonPressed;
        Debug.Log("GUILayer awaked");
		// Every layer starts inside the cooldown, so back and pause are ignored for its first
		// second.
		exittimeout = 1f;
		canexit = false;
    }
	
    protected void BlackGUIBehind()
    {
        if (blackBGPrefab != null)
        {
            GameObject go = Instantiate(blackBGPrefab) as GameObject;
            go.transform.parent = transform;
            go.transform.localPosition = new Vector3(0f, 0f, 1f);
        }
    }
    protected void BlockGUIBehind()
    {
        if (blockBGPrefab != null)
        {
            GameObject go = Instantiate(blockBGPrefab) as GameObject;
            go.transform.parent = transform;
            go.transform.localPosition = new Vector3(0f, 0f, 1f);
        }
    }

    /// <summary>
    /// Virtual so a derived layer can report that it is not on top; OnButtonPressed ignores input
    /// when this returns false.
    /// </summary>
    protected virtual bool IsTopLayer()
    {
        return true;
    }

    protected virtual void Update() 
    {
        // Each frame, any active root-level object with this name is turned off; clones parented
        // under another object are left alone.
        List<GameObject> l = FindObjectsWithName("ControllerGUI(Clone)");
        foreach (GameObject go in l)
        {
            if (go.transform.parent == null && go.activeSelf)
            {
                go.SetActive(false);
            }
        }

        // Runs while the timer is full or the layer is locked. Example: once exittimeout is set to
        // 1, each frame subtracts the frame time, so at 60 frames per second it reaches 0 after
        // about 60 frames and canexit turns true. From then the condition is false and the block
        // idles until exittimeout is set to 1 again.
        if(exittimeout >= 1f || !canexit)
		{
			// Unscaled time keeps the countdown running when Time.timeScale is 0.
			exittimeout = Mathf.Clamp(exittimeout - Time.unscaledDeltaTime, 0f, 1f);
			canexit = false;
		
			if(exittimeout <= 0f)
			{
				canexit = true;
				Debug.Log("canexit "+Time.unscaledTime+" "+exittimeout);
			}
		}
    }

    protected void InitOkButtons(List<UIButton> buttons, dClick onBack)
    {
        // Removing before adding keeps a single subscription even when this is called more than
        // once.
        ControlManager.OnButtonPressed -= this.OnButtonPressed;
        ControlManager.OnButtonPressed += this.OnButtonPressed;
        
        ControlManager.OnControllerConnected -= this.OnControllerConnected;
        ControlManager.OnControllerConnected += this.OnControllerConnected;

        // A null onBack keeps the previous handler instead of clearing it.
        if (onBack != null)
        {
            _onBack = onBack;
        }

        okbuttons = buttons;
        // Focus starts on the first listed button that is active in the hierarchy. It is
        // highlighted only when a controller is connected and the button is not disabled.
        actualOkButton = GetFirstButton();

        if (actualOkButton != null)
        {
            if (actualOkButton.controlState != UIButton.CONTROL_STATE.DISABLED && ControlManager.IsControllerConnected)
            {
                actualOkButton.SetControlState(UIButton.CONTROL_STATE.OVER);
            }

            // The cursor origin is set even when the button is not highlighted.
            actualCursorPosition = actualOkButton.transform.position;
        }

        UpdateControlArrow();
    }
	
	/// <summary>
	/// Only the button-press subscription is removed; the controller-connected handler stays until
	/// OnDestroy.
	/// </summary>
	protected void RemoveOkButtons()
	{
        ControlManager.OnButtonPressed -= this.OnButtonPressed;
	}
	
	protected virtual void OnDestroy()
	{
		exittimeout = 1f;
        ControlManager.OnButtonPressed -= this.OnButtonPressed;
        ControlManager.OnControllerConnected -= this.OnControllerConnected;

        _onBack = null;
        _onPause = null;

        // Nulling the field after destroying the arrow means a later UpdateControlArrow would
        // create a new one.
        if (controllerArrow != null)
        {
                Debug.Log("Destroyed Controller");
            Destroy(controllerArrow.gameObject);
            controllerArrow = null;
        }
		
		RemoveOkButtons();
	}

    /// <summary>
    /// Returns null when the list is unset or no listed button is active in the hierarchy.
    /// </summary>
    protected UIButton GetFirstButton()
    {
        if (okbuttons != null)
        {
            foreach (UIButton b in okbuttons)
            {
                if (b.gameObject.activeInHierarchy)
                {
                    return b;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Picks the button to focus when moving up, in two passes. The first keeps only active buttons
    /// strictly above the cursor whose x lies strictly within half the focused button's width of
    /// the cursor x, and takes the nearest by straight-line distance. If none qualifies, the second
    /// drops the column test but needs the button more than 10 units above. Example: cursor (0, 0),
    /// focused width 100. A button at (30, 50) wins the first pass. One at (80, 20) is skipped
    /// there (80 &gt;= 50) but can win the second, since 20 - 10 &gt; 0. Returns null when nothing
    /// is above.
    /// </summary>
    protected UIButton GetNextUpButton()
    {
        UIButton offsetbutton = null;
        if (okbuttons != null)
        {
            float distance = float.MaxValue;
            foreach (UIButton b in okbuttons)
            {
                if (actualOkButton != b && b.gameObject.activeInHierarchy)
                {
                    if (b.transform.position.y > actualCursorPosition.y)
                    {
                        // With no focused button there is no width, so every button above passes
                        // the column test.
                        if (actualOkButton != null && (b.transform.position.x <= actualCursorPosition.x - actualOkButton.width/2f ||
                            b.transform.position.x >= actualCursorPosition.x + actualOkButton.width/2f))
                        {
                            continue;
                        }
                        
                        float d = Vector3.Distance(b.transform.position, actualCursorPosition);
                        if (d < distance)
                        {
                            offsetbutton = b;
                            distance = d;
                        }
                    }
                }
            }

            // Fallback pass: any column, but the 10-unit margin leaves out buttons on nearly the
            // same row.
            if (offsetbutton == null)
            {
                distance = float.MaxValue;
                foreach (UIButton b in okbuttons)
                {
                    if (actualOkButton != b && b.gameObject.activeInHierarchy)
                    {
                        if (b.transform.position.y - 10f > actualCursorPosition.y)
                        {
                            float d = Vector3.Distance(b.transform.position, actualCursorPosition);
                            if (d < distance)
                            {
                                offsetbutton = b;
                                distance = d;
                            }
                        }
                    }
                }
            }
        }

        return offsetbutton;
    }

    /// <summary>
    /// Mirror of GetNextUpButton for buttons below: the first pass needs a lower y within the
    /// focused button's column, and the fallback needs y more than 10 units below.
    /// </summary>
    protected UIButton GetNextDownButton()
    {
        UIButton offsetbutton = null;
        if (okbuttons != null)
        {
            float distance = float.MaxValue;
            foreach (UIButton b in okbuttons)
            {
                if (actualOkButton != b && b.gameObject.activeInHierarchy)
                {
                    if (b.transform.position.y < actualCursorPosition.y)
                    {
                        if (actualOkButton != null && (b.transform.position.x <= actualCursorPosition.x - actualOkButton.width/2f ||
                            b.transform.position.x >= actualCursorPosition.x + actualOkButton.width/2f))
                        {
                            continue;
                        }

                        float d = Vector3.Distance(actualCursorPosition, b.transform.position);
                        if (d < distance)
                        {
                            offsetbutton = b;
                            distance = d;
                        }
                    }
                }
            }

            if (offsetbutton == null)
            {
                distance = float.MaxValue;
                foreach (UIButton b in okbuttons)
                {
                    if (actualOkButton != b && b.gameObject.activeInHierarchy)
                    {
                        if (b.transform.position.y + 10f < actualCursorPosition.y)
                        {
                            float d = Vector3.Distance(actualCursorPosition, b.transform.position);
                            if (d < distance)
                            {
                                offsetbutton = b;
                                distance = d;
                            }
                        }
                    }
                }
            }
        }

        return offsetbutton;
    }

    /// <summary>
    /// Horizontal counterpart of the vertical searches. The first pass keeps buttons to the left
    /// whose y lies within half the focused button's height of the cursor y. The fallback takes any
    /// button more than 10 units to the left.
    /// </summary>
    protected UIButton GetNextLeftButton()
    {
        UIButton offsetbutton = null;
        if (okbuttons != null)
        {
            float distance = float.MaxValue;
            foreach (UIButton b in okbuttons)
            {
                if (actualOkButton != b && b.gameObject.activeInHierarchy)
                {
                    if (b.transform.position.x < actualCursorPosition.x)
                    {
                        if (actualOkButton != null && (b.transform.position.y <= actualCursorPosition.y - actualOkButton.height/2f ||
                            b.transform.position.y >= actualCursorPosition.y + actualOkButton.height/2f))
                        {
                            continue;
                        }

                        float d = Vector3.Distance(actualCursorPosition, b.transform.position);
                        if (d < distance)
                        {
                            offsetbutton = b;
                            distance = d;
                        }
                    }
                }
            }

            if (offsetbutton == null)
            {
                distance = float.MaxValue;
                foreach (UIButton b in okbuttons)
                {
                    if (actualOkButton != b && b.gameObject.activeInHierarchy)
                    {
                        if (b.transform.position.x + 10f < actualCursorPosition.x)
                        {
                            float d = Vector3.Distance(actualCursorPosition, b.transform.position);
                            if (d < distance)
                            {
                                offsetbutton = b;
                                distance = d;
                            }
                        }
                    }
                }
            }
        }

        return offsetbutton;
    }

    /// <summary>
    /// Same as GetNextLeftButton but towards larger x.
    /// </summary>
    protected UIButton GetNextRightButton()
    {
        UIButton offsetbutton = null;
        if (okbuttons != null)
        {
            float distance = float.MaxValue;
            foreach (UIButton b in okbuttons)
            {
                if (actualOkButton != b && b.gameObject.activeInHierarchy)
                {
                    if (b.transform.position.x > actualCursorPosition.x)
                    {
                        if (actualOkButton != null && (b.transform.position.y <= actualCursorPosition.y - actualOkButton.height/2f ||
                            b.transform.position.y >= actualCursorPosition.y + actualOkButton.height/2f))
                        {
                            continue;
                        }

                        float d = Vector3.Distance(b.transform.position, actualCursorPosition);
                        if (d < distance)
                        {
                            offsetbutton = b;
                            distance = d;
                        }
                    }
                }
            }

            if (offsetbutton == null)
            {
                distance = float.MaxValue;
                foreach (UIButton b in okbuttons)
                {
                    if (actualOkButton != b && b.gameObject.activeInHierarchy)
                    {
                        if (b.transform.position.x - 10f > actualCursorPosition.x)
                        {
                            float d = Vector3.Distance(b.transform.position, actualCursorPosition);
                            if (d < distance)
                            {
                                offsetbutton = b;
                                distance = d;
                            }
                        }
                    }
                }
            }
        }

        return offsetbutton;
    }

    /// <summary>
    /// Scans every active GameObject in the scene for an exact name match. The returned list is the
    /// shared result field and is valid only until the next call.
    /// </summary>
    private List<GameObject> FindObjectsWithName(string name)
    {
        result.Clear();
        GameObject[] objs = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));

        foreach (GameObject go in objs)
        {
            if (go.name == name)
            {
                result.Add(go);
            }
        }

        return result;
    }

    /// <summary>
    /// Creates the arrow on first use at y -10000. When a button is focused, the arrow goes under
    /// it at local offset (0, -20, -10) with unit scale and is shown only while a controller is
    /// connected. With no focus it is hidden.
    /// </summary>
    protected void UpdateControlArrow(Transform manualParent = null)
    {
        if (controllerArrow == null)
        {
            Debug.Log("new controllerArrow created");
            controllerArrow = Instantiate(Storage.Instance.go_controller_arrow, new Vector3(0f, -10000f, 0f), Quaternion.identity) as GameObject;
        }

        if (actualOkButton != null)
        {
            controllerArrow.gameObject.SetActive(ControlManager.IsControllerConnected);
            if (manualParent == null)
            {
                controllerArrow.transform.parent = actualOkButton.transform;
            }
            else
            {
                // A manual parent also becomes the focused button; if it has no UIButton, focus
                // becomes null. actualCursorPosition is left unchanged.
                controllerArrow.transform.parent = manualParent;
                actualOkButton = manualParent.GetComponent<UIButton>();
            }
            controllerArrow.transform.localScale = Vector3.one;
            controllerArrow.transform.localPosition = new Vector3(0f, -20f, -10f);
        }
        else
        {
            controllerArrow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handles one controller key for this layer. Input is ignored unless the layer is active, on
    /// top and ControlManager.ControlManagerUpdateInput is set. The last line clears that flag, so
    /// once one layer has handled a press, other subscribers called later for the same event return
    /// early.
    /// </summary>
    protected void OnButtonPressed(ControlManager.eControlButton controlButton)
    {
        if (!this.gameObject.activeInHierarchy || !IsTopLayer() || !ControlManager.ControlManagerUpdateInput)
        {
            return;
        }

        switch (controlButton)
        {
            case ControlManager.eControlButton.LEFT:
                // Each direction case follows the same steps. It drops the highlight from the
                // current button and searches in that direction. On a hit it moves focus,
                // highlights the new button, and moves the cursor origin and the arrow; with no
                // hit the current button is highlighted again. Disabled buttons can take focus but
                // are never set to OVER.
                if (ControlManager.IsControllerConnected)
                {
                    if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.DISABLED)
                    {
                        actualOkButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    }

                    UIButton newbutton = GetNextLeftButton();
                    if (newbutton != null)
                    {
                        actualOkButton = newbutton;
                        if (actualOkButton.controlState != UIButton.CONTROL_STATE.DISABLED)
                        {
                            actualOkButton.SetControlState(UIButton.CONTROL_STATE.OVER);
                        }
                        actualCursorPosition = newbutton.transform.position;
                        UpdateControlArrow();
                    }
                    else if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.DISABLED)
                    {
                        actualOkButton.SetControlState(UIButton.CONTROL_STATE.OVER);
                    }
                }
                break;
            case ControlManager.eControlButton.RIGHT:
                if (ControlManager.IsControllerConnected)
                {
                    if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.DISABLED)
                    {
                        actualOkButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    }

                    UIButton newbutton = GetNextRightButton();
                    if (newbutton != null)
                    {
                        actualOkButton = newbutton;
                        if (actualOkButton.controlState != UIButton.CONTROL_STATE.DISABLED)
                        {
                            actualOkButton.SetControlState(UIButton.CONTROL_STATE.OVER);
                        }
                        actualCursorPosition = newbutton.transform.position;
                        UpdateControlArrow();
                    }
                    else if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.DISABLED)
                    {
                        actualOkButton.SetControlState(UIButton.CONTROL_STATE.OVER);
                    }
                }
                break;
            case ControlManager.eControlButton.UP:
                if (ControlManager.IsControllerConnected)
                {
                    if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.DISABLED)
                    {
                        actualOkButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    }

                    UIButton newbutton = GetNextUpButton();
                    if (newbutton != null)
                    {
                        actualOkButton = newbutton;
                        if (actualOkButton.controlState != UIButton.CONTROL_STATE.DISABLED)
                        {
                            actualOkButton.SetControlState(UIButton.CONTROL_STATE.OVER);
                        }
                        actualCursorPosition = newbutton.transform.position;
                        UpdateControlArrow();
                    }
                    else if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.DISABLED)
                    {
                        actualOkButton.SetControlState(UIButton.CONTROL_STATE.OVER);
                    }
                }
                break;
            case ControlManager.eControlButton.DOWN:
                if (ControlManager.IsControllerConnected)
                {
                    if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.DISABLED)
                    {
                        actualOkButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    }

                    UIButton newbutton = GetNextDownButton();
                    if (newbutton != null)
                    {
                        actualOkButton = newbutton;
                        if (actualOkButton.controlState != UIButton.CONTROL_STATE.DISABLED)
                        {
                            actualOkButton.SetControlState(UIButton.CONTROL_STATE.OVER);
                        }
                        actualCursorPosition = newbutton.transform.position;
                        UpdateControlArrow();
                    }
                    else if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.DISABLED)
                    {
                        actualOkButton.SetControlState(UIButton.CONTROL_STATE.OVER);
                    }
                }
                break;
            case ControlManager.eControlButton.OK:
                if (ControlManager.IsControllerConnected)
                {
                    if (actualOkButton != null && IsTopLayer())
                    {
                        // The OK key becomes a synthetic RELEASE on the focused button.
                        // IsReleaseEnabled is forced true so input delegates that check it, such
                        // as the popups' OK handlers, act on it.
                        POINTER_INFO p = new POINTER_INFO();
                        p.targetObj = actualOkButton;
                        p.evt = POINTER_INFO.INPUT_EVENT.RELEASE;
                        actualOkButton.IsReleaseEnabled = true;
                        actualOkButton.OnInput(p);
                    }

                    UpdateControlArrow();
                }
                break;
            case ControlManager.eControlButton.BACK:
			case ControlManager.eControlButton.BACK2:
                // Back needs a handler, top position and a finished cooldown. Firing restarts the
                // one-second cooldown before the handler runs, so further presses inside that
                // second are dropped.
                if (_onBack != null && IsTopLayer() && exittimeout <= 0f)
                {
					if(!canexit)
					{
						// Returning here skips the final line, leaving ControlManagerUpdateInput
						// set.
						return;
					}				
					
					exittimeout = 1f;
                    _onBack();
					Debug.Log("Back pressed "+Time.unscaledTime+" "+exittimeout);
                    UpdateControlArrow();
                }
                break;

            case ControlManager.eControlButton.PAUSE:
                // Pause follows the same rules as back, using _onPause.
                if (_onPause != null && IsTopLayer() && exittimeout <= 0f)
                {
					if(!canexit)
					{
						return;
					}					
					
					exittimeout = 1f;
                    _onPause();
					Debug.Log("pause pressed "+Time.unscaledTime+" "+exittimeout);
                    UpdateControlArrow();
                }

                break;
        }
        ControlManager.ControlManagerUpdateInput = false;
    }

    protected void OnControllerConnected(bool connected)
    {
        // UpdateControlArrow may create the arrow; its visibility is then set from the new
        // connection state.
        UpdateControlArrow();
        if (controllerArrow != null)
        {
            controllerArrow.gameObject.SetActive(connected);
        }
    }
}
