/*
 * Singleton hub for input events. Senders call the Trigger methods, and subscribers attach to the
 * matching delegate fields; a call is skipped when nobody is subscribed. It also converts between
 * screen pixels and canvas reference units using the first CanvasScaler found in the scene.
 */
using UnityEngine;

public class InputManager : SinglentonMonoBehaviour<InputManager>
{    
    public delegate void JumpInputEvent(JumpEventParams input);

    public JumpInputEvent OnJumpInputEvent;

    public delegate void RunStartInputEvent(RunStartEventParams runStartInputParams);
    public delegate void RunJumpInputEvent(JumpEventParams input);

    public RunStartInputEvent OnRunStartInputEvent;    
    public RunJumpInputEvent OnRunJumpInputEvent;

    private UnityEngine.UI.CanvasScaler _defaultCanvasScaler;
    private Vector2 _canvasToScreenModifier;

    private UnityEngine.UI.CanvasScaler defaultCanvasScaler
    {
        get
        {
            // The scaler is looked up once, and the modifier is computed with it from the screen
            // size at that moment, so later resolution changes are not reflected.
            if(_defaultCanvasScaler == null)
            {
                _defaultCanvasScaler = FindObjectOfType<UnityEngine.UI.CanvasScaler>();
                // Reference resolution divided by screen size: a 1920×1080 reference on a 960×540
                // screen gives (2, 2).
                _canvasToScreenModifier = new Vector2(defaultCanvasScaler.referenceResolution.x / Screen.width, defaultCanvasScaler.referenceResolution.y / Screen.height);
            }
            return _defaultCanvasScaler;
        }
    }
    
    private Vector2 canvasToScreenModifier
    {
        get
        {
            if(_defaultCanvasScaler == null)
            {
                // Touches the property only to run its lazy setup, which fills
                // _canvasToScreenModifier.
                defaultCanvasScaler.GetComponent<Transform>();
            }
            return _canvasToScreenModifier;
        }
    }
    

    public bool PointerIsOverUIElement()
    {
        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
    }

    public void TriggerRunJumpInputEvent(JumpEventParams runJumpInput)
    {
        if(OnRunJumpInputEvent != null)
        {
            OnRunJumpInputEvent(runJumpInput);
        }
    }

    public void TriggerRunStartInputEvent(RunStartEventParams runStartInputParams)
    {
        if(OnRunStartInputEvent != null)
        {
            OnRunStartInputEvent(runStartInputParams);
        }
    }
    
    public void TriggerJumpInputEvent(JumpEventParams jumpInput)
    {
        if(OnJumpInputEvent != null)
        {
            OnJumpInputEvent(jumpInput);            
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public Vector2 GetCanvasPositionFromScreenPosition(Vector2 screenPos)
    {
        Vector2 sPos = screenPos;
        // With modifier (2, 2), screen point (100, 50) becomes canvas point (200, 100);
        // GetScreenPositionFromCanvasPosition divides to reverse this.
        return new Vector2(sPos.x * canvasToScreenModifier.x, sPos.y * canvasToScreenModifier.y);
    }

    public Vector2 GetScreenPositionFromCanvasPosition(Vector2 canvasPosition)
    {
        Vector2 cPos = canvasPosition;
        return new Vector2(cPos.x / canvasToScreenModifier.x, cPos.y / canvasToScreenModifier.y);
    } 
}
