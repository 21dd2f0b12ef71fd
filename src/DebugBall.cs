using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Developer Debug mode for testing tweaking the variables in Ball
public class DebugBall : MonoBehaviour 
{
    /// <summary>
    /// Names of child objects looked up under this object; renaming one in the hierarchy breaks
    /// DebugSetup.
    /// </summary>
    private const string PREFAB_DEBUG       = "Ball Debug";

    private const string TOGGLE_DEBUG_CANVAS    = "Toggle Debug Canvas";
    private const string TOGGLE_DEBUG           = "Toggle Debug";

    private const string AUTO_BAT               = "Batter Hit";
    private const string PITCH_TYPES            = "Pitch Types";

    private const string SWIPE_SIMULATOR        = "Swipe Simulator";
    private const string LAST_SWIPE_INFO        = "Last Swipe Info";
    private const string SWIPE_INFO             = "Values";
    private const string SIM_SWIPE_INFO         = "Simulated Swipe Info";

    // Ball logic
    private static DebugBall    m_instance;
    
    // <Add Ball Debug to Hierarchy> <DEBUG-DEVELOPER-TOOL-FOR-BALL-VARIABLES-ONLY>
    private Transform           debug_ballBehaviour;
    
    // Swipe Simulator
    private Transform           debug_transSwipeSimulator;  // Swipe Simulator trans

    // Boost Mod
    private Transform           debug_transBoostModSettings;

    private Transform           debug_transSimSwipeInfo;
    private Transform           debug_transBoostInfo;
    
    // Pitch Type
    private Transform           debug_transPitchType;
    private PitchType           debug_pitchType;

    // Batter
    private Transform           debug_transBatter;

    // Toggles
    private Toggle              debug_toggleDebug;
    private Toggle              debug_autoBatToggle;        // Flag for using swipe simulator or actual swipe
    private Toggle              debug_boostModToggle;       // Flag for using boost modifications
    private Toggle              debug_autoWin;              // Flag for using boost modifications for auto winning

    // Debug Text Info
    private Text                debug_txtPrvSwipeInfo;      // Last Swipe Info

    // Debug Normal
    private Vector2             debug_vNormal   = Vector2.zero;          // Simulated Swipe Info
    // Debug Contact Point
    private Vector2             debug_vContact  = Vector2.zero;          // Simulated Swipe Info
    // Debug SwipeVel
    private Vector2             debug_vSwipeVel = Vector2.zero; // Simulated Swipe Info
    
    // Debug Last Normal
    private Vector2             debug_vLastNormal   = Vector2.zero;          // Simulated Swipe Info
    // Debug Last Contact Point
    private Vector2             debug_vLastContact  = Vector2.zero;          // Simulated Swipe Info
    // Debug Last SwipeVel
    private Vector2             debug_vLastSwipeVel = Vector2.zero; // Simulated Swipe Info

    /// <summary>
    /// Keeps the debug toggle's state so that it can be restored when the game is paused again.
    /// </summary>
    private bool                m_bToggleDebugIsOn;         // For remembering debug switch's isOn before the game is paused

    // Debug Swipe Simulator
    private List<Toggle>        debug_listTogglePitchType   = new List<Toggle>();         // Swipe Simulator        
    
    private List<InputField>    debug_listInputFieldSwipeInfo   = new List<InputField>(); 
    private List<InputField>    debug_listInputFieldBoostInfo   = new List<InputField>(); 

    // Debug Swipe Modifications
    private float               debug_fSwipePower = 0.5f;    // How much to modify power when either power is increased or decreased
    /// <summary>
    /// Set through UpdateAndValidateInput as a fraction from 0 to 1, for example 25 in the field
    /// becomes 0.25.
    /// </summary>
    private float               debug_fSwipeAccuracy;       // Supplies random value between negate(accuracy) to (accuracy) to add to x value of direction
    /// <summary>
    /// Overwritten from the Scale field, where 100 means 1.0.
    /// </summary>
    private float               debug_fSwipeScale = 1.0f;
    private InputField          debug_infieldSwipePower;
    private InputField          debug_infieldSwipeAccuracy;
    private InputField          debug_infieldSwipeScale;

    // ------------------------------------
    // ------------------------------------
    // ------------------------------------

    public static DebugBall Instance
    {
        get
        {
            return m_instance;
        }
    }

    public bool EnableCustomPitch
    {
        get;
        set;
    }

    public bool EnableAutoBat
    {
        get;
        set;
    }

    public bool EnableBoostMod
    {
        get;
        set;
    }

    public PitchType SelectedPitch
    {
        get
        {
            return debug_pitchType;
        }
    }

    public bool IsAutoWinEnable
    {
        get;
        set;
    }

    // ------------------------------------
    // ------------------------------------
    // ------------------------------------

    // Used for registering the corresponding screen [GamePlayStartUp(0), GamePlayShoot(10), GameBat(40)] for toggling off when paused
    void OnEnable()
    {
        InGameEventListener.updateGameState += UpdateGameState;
    }

    void OnDisable()
    {
        InGameEventListener.updateGameState -= UpdateGameState;
    }

    void OnDestroy()
    {
        m_instance = null;
    }

    /// <summary>
    /// The singleton is set before setup so that Instance is available even if the debug prefab is
    /// missing.
    /// </summary>
    void Awake () 
    {
        m_instance = this;

        debug_pitchType = PitchType.Easy;
        EnableCustomPitch = false;
        EnableAutoBat = false;
        EnableBoostMod = false;

        DebugSetup();
    }

    // Debug Function
    private void DebugSetup()
    {
        // Main debugger
        debug_ballBehaviour = transform.FindChild(PREFAB_DEBUG);
        // Without the debug prefab child, nothing else is set up and the listeners in OnEnable
        // still call UpdateGameState.
        if(debug_ballBehaviour == null) return;

        // Batter
        debug_transBatter = debug_ballBehaviour.FindChild("Batter");

        // Swipe Debugger
        debug_transSwipeSimulator       = debug_ballBehaviour.FindChild(SWIPE_SIMULATOR);
        debug_transBoostModSettings     = debug_ballBehaviour.FindChild("Boost Mod Settings");
        // These children must exist once the prefab exists, or GetComponent on null throws.
        debug_autoBatToggle             = debug_ballBehaviour.FindChild(AUTO_BAT).GetComponent<Toggle>();
        debug_boostModToggle            = debug_ballBehaviour.FindChild("Boost Mod").GetComponent<Toggle>();
        debug_transPitchType            = debug_ballBehaviour.FindChild(PITCH_TYPES);
        debug_autoWin                   = debug_ballBehaviour.FindChild("Toggle AutoWin").GetComponent<Toggle>();

        // NOTE: Fetched from the children of <SWIPE_SIMULATOR>
        debug_transSimSwipeInfo         = debug_transSwipeSimulator.FindChild(SIM_SWIPE_INFO);
        debug_txtPrvSwipeInfo           = debug_transSwipeSimulator.FindChild(LAST_SWIPE_INFO).FindChild(SWIPE_INFO).GetComponent<Text>();

        debug_transBoostInfo            = debug_transBoostModSettings.FindChild("Boost Mod Info");

        // Assign listeners
        debug_autoBatToggle.onValueChanged.AddListener(ToggleAutoBat);
        debug_boostModToggle.onValueChanged.AddListener(ToggleBoostMod);

        // Toggle Debugger
        debug_toggleDebug = transform.FindChild(TOGGLE_DEBUG_CANVAS).transform.FindChild(TOGGLE_DEBUG).GetComponent<Toggle>();
        debug_toggleDebug.onValueChanged.AddListener(ToggleDebug);
                    
        // Assign Toggle to use auto swipe
        debug_autoWin.onValueChanged.AddListener(EnableAutoWin);

        // Assign Toggle Group Listener
        Toggle[] listTogglePitchTypes = debug_transPitchType.GetComponentsInChildren<Toggle>();
        // The order of these toggles fixes the PitchType index used in UpdatePitchType.
        foreach(Toggle pToggle in listTogglePitchTypes)
            {
                pToggle.onValueChanged.AddListener(UpdatePitchType);
                debug_listTogglePitchType.Add(pToggle);
            }

        //////////////////////////
        // Add Simulated Inputs //
        string[] listInputfields = { "Velocity", "Contact Pt", "Direction" };
        // Walked in reverse, so the fields end up in the order Direction, Contact Pt, Velocity;
        // the indexes 0 to 5 used elsewhere assume two fields in each group.
        for(int i = listInputfields.Length - 1; i >= 0; --i)
        {   
            InputField[] listInfield = debug_transSimSwipeInfo.FindChild(listInputfields[i]).GetComponentsInChildren<InputField>();
            foreach(InputField pInfield in listInfield)
            {
                pInfield.onValueChange.AddListener(UpdateSwipeSimulator);
                debug_listInputFieldSwipeInfo.Add(pInfield);
            }
        }

        //////////////////////////
        // Add Boost Modifier   //
        InputField[] listPowerBoostInfield = debug_transBoostInfo.FindChild("Power").GetComponentsInChildren<InputField>();
        if(listPowerBoostInfield.Length > 0)
        {
            debug_infieldSwipePower = listPowerBoostInfield[0];
            // "50" sets the power to 0.5, matching the field's default.
            debug_infieldSwipePower.text = "50";
            debug_infieldSwipePower.onValueChange.AddListener(UpdateSwipePower);
        }

        InputField[] listAccuracyBoostInfield = debug_transBoostInfo.FindChild("Accuracy").GetComponentsInChildren<InputField>();
        if(listAccuracyBoostInfield.Length > 0)
        {
            debug_infieldSwipeAccuracy = listAccuracyBoostInfield[0];
            debug_infieldSwipeAccuracy.text = "0";
            debug_infieldSwipeAccuracy.onValueChange.AddListener(UpdateSwipeAccuracy);
        }

        
        InputField[] listScaleBoostInfield = debug_transBoostInfo.FindChild("Scale").GetComponentsInChildren<InputField>();
        if(listScaleBoostInfield.Length > 0)
        {
            debug_infieldSwipeScale = listScaleBoostInfield[0];
            // "100" sets the scale to 1.0, matching the field's default.
            debug_infieldSwipeScale.text = "100";
            debug_infieldSwipeScale.onValueChange.AddListener(UpdateSwipeScale);
        }

        // Auto fills the Swipe Simulator's Info with last swipe if within GamePlayShoot
        debug_transSimSwipeInfo.GetComponentInChildren<Button>().onClick.AddListener(AutoFillSimulatedSwipeInfo);

        // Setup deactivation
        debug_toggleDebug.gameObject.SetActive(false);
        // All panels start hidden and are shown only through the debug toggle while paused.
        debug_transSwipeSimulator.gameObject.SetActive(false);
        debug_transBoostModSettings.gameObject.SetActive(false);
        debug_transPitchType.gameObject.SetActive(false);
        debug_autoWin.gameObject.SetActive(false);
    }

    // ------------------------------------ // Menu State
    private void ToggleDebug(bool p_bool)
    {
        // ON
        if(p_bool)
        {
            // Panels reopen only if their feature toggle is on.
            debug_transSwipeSimulator.gameObject.SetActive(debug_autoBatToggle.isOn);
            debug_transBoostModSettings.gameObject.SetActive(debug_boostModToggle.isOn);
            debug_transPitchType.gameObject.SetActive(true);
            debug_autoWin.gameObject.SetActive(true);
        }  
        else
        {
            debug_transSwipeSimulator.gameObject.SetActive(false);
            debug_transBoostModSettings.gameObject.SetActive(false);
            debug_transPitchType.gameObject.SetActive(false);
            debug_autoWin.gameObject.SetActive(false);
        }
    }

    private void ToggleBoostMod(bool p_bool)
    {
        EnableBoostMod = p_bool;
    }

    private void ToggleAutoBat(bool p_bool)
    {
        EnableAutoBat = p_bool;
        
        // Turning off
        if(!p_bool) 
            return;

        /// Update Last Swipe Info
        string chData = ":  ( " + debug_vLastNormal.x.ToString("0.0") + " , " + debug_vLastNormal.y.ToString("0.0") + " )\n";
        chData += ":  ( " + debug_vLastContact.x.ToString("0.0") + " , " + debug_vLastContact.y.ToString("0.0") + " )\n";
        chData += ":  ( " + debug_vLastSwipeVel.x.ToString("0.0") + " , " + debug_vLastSwipeVel.y.ToString("0.0") + " )";
        
        debug_txtPrvSwipeInfo.text = chData;
    }
    
    /// <summary>
    /// Sets the custom pitch type.
    /// </summary>
    private void UpdatePitchType(bool p_bool)
    {
        // The first toggle that is on decides: indexes 0 to 4 choose that PitchType and any later
        // one turns the custom pitch off.
        int iIndex = 0;
        foreach(Toggle pToggle in debug_listTogglePitchType)
        {
            if(pToggle.isOn)
            {
                // A pitch type is selected
                if(iIndex < 5)  // Total types of pitch minus NULL
                {
                    EnableCustomPitch = true;
                    debug_pitchType = (PitchType)iIndex;
                } 
                else            // Custom pitch disabled
                    EnableCustomPitch = false;

                break;
            }
            ++iIndex;
        }
    }

    private void EnableAutoWin(bool p_bool)
    {
        IsAutoWinEnable = p_bool;   // Autowin on or off
    }

    /// <summary>
    /// Fills all the simulated swipe info with last requested values
    /// </summary>
    private void AutoFillSimulatedSwipeInfo()
    {
        // These indexes assume the field order from DebugSetup; text changes also fire
        // UpdateSwipeSimulator.
        debug_listInputFieldSwipeInfo[0].text = debug_vLastNormal.x.ToString("0.0");
        debug_listInputFieldSwipeInfo[1].text = debug_vLastNormal.y.ToString("0.0");
        
        debug_listInputFieldSwipeInfo[2].text = debug_vLastContact.x.ToString("0.0");
        debug_listInputFieldSwipeInfo[3].text = debug_vLastContact.y.ToString("0.0");
        
        debug_listInputFieldSwipeInfo[4].text = debug_vLastSwipeVel.x.ToString("0.0");
        debug_listInputFieldSwipeInfo[5].text = debug_vLastSwipeVel.y.ToString("0.0");

        debug_vNormal   = debug_vLastNormal;        // Normal
        debug_vContact  = debug_vLastContact;       // Contact     
        debug_vSwipeVel = debug_vLastSwipeVel;      // SwipeVel
        
        // Calibrate batter's position to where the swipe intersected
        Vector3 vPos = debug_transBatter.position;
        // Only x follows the contact point; the batter's y and z stay the same.
        vPos.x = debug_vContact.x;
        debug_transBatter.position = vPos;
    }

    /// <summary>
    /// Updates the swipe simulator
    /// </summary>
    private void UpdateSwipeSimulator(string p_string)
    {
        // Variable for validating input field values
        float fUpdateVar;

        // Normals
        if(float.TryParse(debug_listInputFieldSwipeInfo[0].text, out fUpdateVar))
            debug_vNormal.x = (float)System.Math.Round(fUpdateVar, 1);

        // Unparsable fields keep their previous value.
        if(float.TryParse(debug_listInputFieldSwipeInfo[1].text, out fUpdateVar))
            debug_vNormal.y = (float)System.Math.Round(fUpdateVar, 1);       
     
        // Contact
        if(float.TryParse(debug_listInputFieldSwipeInfo[2].text, out fUpdateVar))
        {
            debug_vContact.x = (float)System.Math.Round(fUpdateVar, 1);       

            // The batter moves to the screen centre in world space, with x taken from the contact
            // point.
            Vector3 vPos = Utilities.GetWorldPointFromViewport(0.5f, 0.5f, 0.0f);
            vPos.x = debug_vContact.x;
            debug_transBatter.position = vPos;
        }
       
        if(float.TryParse(debug_listInputFieldSwipeInfo[3].text, out fUpdateVar))
            debug_vContact.y = (float)System.Math.Round(fUpdateVar, 1);       

        // SwipeVel
        if(float.TryParse(debug_listInputFieldSwipeInfo[4].text, out fUpdateVar))
            debug_vSwipeVel.x = (float)System.Math.Round(fUpdateVar, 1);       
        if(float.TryParse(debug_listInputFieldSwipeInfo[5].text, out fUpdateVar))
            debug_vSwipeVel.y = (float)System.Math.Round(fUpdateVar, 1);       
    }

    /// <summary>
    /// Clamps the field to 0..100, writes the clamped text back, and outputs a fraction. For
    /// example 150 becomes 100 and 1.0, and text that does not parse gives 0.
    /// </summary>
    private void UpdateAndValidateInput(InputField p_infield, out float p_outVar, string p_string)
    {
        // Variable for validating input field values
        float fUpdateVar;

        if(float.TryParse(p_infield.text, out fUpdateVar))
        {
            float fValidVar = (float)System.Math.Round(fUpdateVar, 5);     

            if(fValidVar > 100.0f)
            {
                fValidVar = 100.0f;
                p_infield.text = "100";
            }
            else if(fValidVar < 0.0f)
            {
                fValidVar = 0.0f;
                p_infield.text = "0";
            }

            p_outVar = fValidVar / 100.0f;
        }
        else
            p_outVar = 0.0f;
    }

    private void UpdateSwipePower(string p_string)
    {
        UpdateAndValidateInput(debug_infieldSwipePower, out debug_fSwipePower, p_string);
    }

    private void UpdateSwipeAccuracy(string p_string)
    {
        UpdateAndValidateInput(debug_infieldSwipeAccuracy, out debug_fSwipeAccuracy, p_string);
    }

    private void UpdateSwipeScale(string p_string)
    {
        // Variable for validating input field values
        float fUpdateVar;

        // Scale has no upper limit
        if(float.TryParse(debug_infieldSwipeScale.text, out fUpdateVar))
        {
            // There is no upper clamp, so 250 gives a scale of 2.5; negatives become 0 and text
            // that does not parse gives 0.
            float fValidVar = (float)System.Math.Round(fUpdateVar, 5);

            if(fValidVar < 0.0f)
            {
                fValidVar = 0.0f;
                debug_infieldSwipeScale.text = "0";
            }

            debug_fSwipeScale = fValidVar / 100.0f;
        }
        else
            debug_fSwipeScale = 0.0f;
    }

    public float GetSwipePower()
    {
        return debug_fSwipePower;
    }

    public float GetSwipeAccuracy()
    {
        return debug_fSwipeAccuracy;
    }

    public float GetSwipeScale()
    {
        return debug_fSwipeScale;
    }

    // When the gamestate updates, toggle on or off the DEBUG toggle in the main Canvas accordingly
    private void UpdateGameState(int p_gameState)
    {
        if(debug_toggleDebug == null) return;

        // Paused
        if(InGameEventListener.Instance.IsPaused)
        {
            // The debug toggle appears only while paused, restored to its last state.
            debug_toggleDebug.gameObject.SetActive(true);
            debug_toggleDebug.isOn = m_bToggleDebugIsOn;
        }
        else            // Shown when appropriate (GamePlayShoot)
        {
            // Its state is saved and it is switched off on resume, which also hides the panels
            // through ToggleDebug.
            m_bToggleDebugIsOn = debug_toggleDebug.isOn;
            debug_toggleDebug.isOn = false;
            debug_toggleDebug.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called by SwipeLineController, in place of the actual swipe, when auto bat is on
    /// </summary>
    public void DidHitSwipeLine()
    {
        // Modify vel
        Vector2 vNew = debug_vSwipeVel;
        // With the boost mod, power and scale multiply the velocity. For example a power of 0.5
        // and a scale of 2 leave it unchanged.
        if(EnableBoostMod)
            vNew = vNew * GetSwipePower() * GetSwipeScale();   // Apply modifer by power

        Ball.Instance.DidHitSwipeLine(debug_vNormal, debug_vContact, vNew);   
    }

    /// <summary>
    /// Saves the last swipe info, called when a swipe has hit the line
    /// </summary>
    public void SaveLastSwipeInfo(Vector2 p_vLastNormal, Vector2 p_vLastContact, Vector2 p_vLastSwipeVel)
    {
        debug_vLastNormal = p_vLastNormal;             // Swipe debug Normal            
        debug_vLastContact = p_vLastContact;           // Swipe debug Contact
        debug_vLastSwipeVel = p_vLastSwipeVel;         // Swipe debug SwipeVel
    }

    public void OnResetGame()
    {
        InGameEventListener.Instance.ResetGame();
    }
}
