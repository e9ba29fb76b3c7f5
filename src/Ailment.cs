/*
 * Wraps one numbered status effect on a Car. The constructor picks a SpecifiedAilment subclass by
 * number, links it back through its parent field and runs its Init. The public hooks then forward
 * each event to that object. The owner must set unit and a nonzero effectDuration before
 * OnAddAilment, because Update counts the duration down by each delta and asks the unit to remove
 * the ailment once it reaches zero. OnProvoked also removes the ailment after provokeTimes calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ailment
{
    #region Local var	
    SpecifiedAilment ailmentScript;
    /// <summary>
    /// Defaults to 1; some subclasses set it to 1 again in their Init.
    /// </summary>
    int numberOfStacks = 1;
    public string imagePath;

    #endregion

    #region Properties
    public Car unit;
    /// <summary>
    /// Subclasses read these values by index. The speed boost, speed reduction, throttle reduction
    /// and spin dodge effects read index 0, so it must be filled before OnAddAilment or Update runs
    /// for those numbers.
    /// </summary>
    List<float> powerParameters = new List<float>();
    List<Car> unitParameters = new List<Car>();
    int provokeTimes = 900;
    public int ailmentNumber;
    /// <summary>
    /// IsNegativeAilment checks membership by linear search, so the order of this list does not
    /// matter.
    /// </summary>
    private int[] negativeAilments = { 1, 2, 3, 9, 10, 17, 18, 19, 23, 30, 31, 104 };
    #endregion

    #region local var
    string ailmentName;
    string description;
    float effectDuration;
    int currentStacks;
    int contagiousTimes = 0;
    bool isProvokeAilment;
    Car _attacker;
    #endregion

    #region Constructor 
    public Ailment(int number)
    {
        Attacker = null;
        ailmentNumber = number;

        SetAilment();
    }

    public Ailment(int number, Car attacker)
    {

        Attacker = attacker;
        ailmentNumber = number;

        SetAilment();
    }

    #endregion

    #region Accessor

    public string AilmentName
    {
        get { return ailmentName; }
        set { ailmentName = value; }
    }
    public string Description
    {
        get { return description; }
        set { description = value; }
    }
    public float EffectDuration
    {
        get { return effectDuration; }
        set { effectDuration = value; }
    }
    public int NumberOfStacks
    {
        get { return numberOfStacks; }
        set { numberOfStacks = value; }
    }
    public int CurrentOfStacks
    {
        get { return currentStacks; }
        set { currentStacks = value; }
    }
    public List<float> PowerParameters
    {
        get { return powerParameters; }
        set { powerParameters = value; }
    }
    public List<Car> UnitParameters
    {
        get { return unitParameters; }
        set { unitParameters = value; }
    }
    public int ContagiousTimes
    {
        get { return contagiousTimes; }
        set { contagiousTimes = value; }
    }
    public int ProvokeTime
    {
        get { return provokeTimes; }
        set { provokeTimes = value; }
    }
    public bool IsProvokeAilment
    {
        get { return isProvokeAilment; }
        set { isProvokeAilment = value; }
    }
    public Car Attacker
    {
        get { return _attacker; }
        set { _attacker = value; }
    }



    public bool IsNegativeAilment()
    {
        // IndexOf returns -1 when the number is absent, so any index of 0 or above means the
        // number is listed.
        if (System.Array.IndexOf(negativeAilments, ailmentNumber) >= 0)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region Methods

    public void SetAilment()
    {
        // Numbers 1 to 11 map to their own subclasses. Any other number gets the base class, whose
        // hooks do nothing, and only number 0 skips the error log.
        switch (ailmentNumber)
        {
            case 1:
                ailmentScript = new SpinAilment();
                break;
            case 2:
                ailmentScript = new BurnAilment();
                break;
            case 3:
                ailmentScript = new ParalysisAilment();
                break;
            case 4:
                ailmentScript = new FreezeAilment();
                break;
            case 5:
                ailmentScript = new SpeedBoostAilment();
                break;
            case 6:
                ailmentScript = new SpeedReductionAilment();
                break;
            case 7:
                ailmentScript = new ThrottleReductionAilment();
                break;
            case 8:
                ailmentScript = new ControlLockAilment();
                break;
            case 9:
                ailmentScript = new SpinDodgeAilment();
                break;
            case 10:
                ailmentScript = new PlaceholderAilment();
                break;
            case 11:
                ailmentScript = new SpinResetAilment();
                break;
            default:
                {
                    ailmentScript = new SpecifiedAilment();
                    if (ailmentNumber != 0)
                    {
                        Debug.LogError("Set ailment number or this is dummy" + ailmentNumber);
                    }
                }
                break;
        }
        // parent must be set before Init, because several subclass Init methods write to
        // parent.NumberOfStacks.
        ailmentScript.parent = this;
        ailmentScript.Init();

    }

    public void Update(float _deltaTime)
    {
        ailmentScript.Update(_deltaTime);
        // Example: with effectDuration 2 and frames of 0.5, the fourth Update brings it to 0 and
        // triggers removal. The subclass Update still runs on that frame before the check.
        effectDuration -= _deltaTime;

        if (effectDuration <= 0f)
        {
            unit.RemoveAilment(this);
        }

    }

    public void OnAddAilment()
    {
        // Only exactly zero is reported. A negative duration passes here, and the first Update
        // then removes the ailment.
        if (effectDuration == 0)
        {
            Debug.LogError("Ailment need an effect duration");
        }
        ailmentScript.OnAddAilment();
    }

    public void OnRemoveAilment()
    {
        ailmentScript.OnRemoveAilment();
    }

    public void OnProvoked()
    {
        ailmentScript.OnProvoked();
        // Counts down from 900 by default. The subclass hook runs before the decrement, so the
        // final provoke still reaches it.
        provokeTimes--;
        if (provokeTimes <= 0)
        {
            unit.RemoveAilment(this);
        }
    }

    public void OnDying()
    {
        ailmentScript.OnDying();
    }

    public void OnDodge()
    {
        ailmentScript.OnDodge();
    }
    #endregion
}
